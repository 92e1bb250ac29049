/*
 * Checks the map: full generation, hex-grid geometry, terrain chosen from climate, and the overlay
 * masks. Generation runs on a fresh Map wired to a world. Each other test alters a small world's
 * grids and reads the result.
 */
using System.Collections.Generic;
using Assets.Code;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        [Fact]
        public void generationGivesEverySocietyACourtWithDemesnesAndTerritory()
        {
            World w = Play.smallWorld(30, 20);
            // A separate Map needs its world, size and society count set, and its generators
            // loaded, before gen runs.
            Map m = new Map();
            m.world = w;
            m.sizeX = 30;
            m.sizeY = 20;
            m.param_nSocieties = 3;
            m.loadGenerators();
            m.gen();
            int societies = 0;
            foreach (SocialGroup g in m.societies)
            {
                if (!(g is Society))
                {
                    continue;
                }
                Society soc = (Society)g;
                societies++;
                Assert.NotNull(soc.top);
                Assert.NotNull(soc.profile);
                Assert.Same(soc.capital, soc.top.demense);
                // Each unranked slot is listed among the residents of the settlement it belongs
                // to.
                foreach (Slot s in soc.nonRanked)
                {
                    Assert.Contains(s, s.belongsTo.residents);
                }
                // The count is of all social groups, not only Society ones.
                if (m.societies.Count > 1)
                {
                    Assert.NotEmpty(soc.neighbours);
                }
            }
            Assert.True(societies > 0);
            foreach (Settlement s in m.settlements)
            {
                // A settlement without a lord slot must still sit on owned land. Every city's
                // neighbours must be territory or sea.
                if (s.lordSlot != null)
                {
                    Assert.Same(s, s.lordSlot.demense);
                }
                else
                {
                    Assert.NotNull(s.hex.owner);
                }
                if (s is City)
                {
                    foreach (Hex h in m.getNeighbours(s.hex))
                    {
                        Assert.True(h.territoryOf != null || h.terrain == Hex.terrainType.SEA);
                    }
                }
            }
        }

        [Fact]
        public void neighboursFollowTheOffsetRowsAndRotationMatchesTheEdgePairing()
        {
            Map m = Play.smallWorld(6, 6).map;
            Hex even = m.grid[2, 2];
            Hex odd = m.grid[2, 3];
            // Even rows such as y 2 reach up-right to (3,1) but not up-left to (1,1). Odd rows
            // reach left, as (1,2) and (1,4), and not (3,4). Corners have three neighbours.
            Assert.Equal(6, m.getNeighbours(even).Count);
            Assert.Contains(m.grid[2, 1], m.getNeighbours(even));
            Assert.Contains(m.grid[3, 1], m.getNeighbours(even));
            Assert.DoesNotContain(m.grid[1, 1], m.getNeighbours(even));
            Assert.Contains(m.grid[1, 2], m.getNeighbours(odd));
            Assert.Contains(m.grid[1, 4], m.getNeighbours(odd));
            Assert.DoesNotContain(m.grid[3, 4], m.getNeighbours(odd));
            Assert.Equal(3, m.getNeighbours(m.grid[0, 0]).Count);
            Assert.Equal(3, m.getNeighbours(m.grid[5, 5]).Count);

            // Each of the six offsets, with lower picking the row below, is rotation i from h,
            // rotation (i+3)%6 back, and distance 1.
            int[] addX = { 0, -1, -1, 0, 1, 1 };
            bool[] lower = { false, false, true, true, true, false };
            foreach (Hex h in new[] { even, odd })
            {
                for (int i = 0; i < 6; i++)
                {
                    Hex n = m.getNeighbourRelative(h, addX[i], lower[i]);
                    Assert.Equal(i, m.getRotation(h, n));
                    Assert.Equal((i + 3) % 6, m.getRotation(n, h));
                    Assert.Equal(1, m.getDist(h, n));
                }
            }
            // Non-adjacent hexes give rotation -1. Distance is 5 both along row 0 to x 5 and from
            // (0,0) to (2,5).
            Assert.Equal(-1, m.getRotation(even, m.grid[5, 5]));
            Assert.Equal(5, m.getDist(m.grid[0, 0], m.grid[5, 0]));
            Assert.Equal(5, m.getDist(m.grid[0, 0], m.grid[2, 5]));
            Assert.Equal(8, m.getArea(-1, -1, 3, 5).Count);
        }

        [Fact]
        public void terrainFollowsClimateAndTheSeaStaysSea()
        {
            Map m = Play.smallWorld(2, 1).map;
            // Sets the climate of hex (0,0), reruns setTerrain there and returns the terrain it
            // chose.
            Hex.terrainType at(float t, float h)
            {
                m.tempMap[0, 0] = t;
                m.humidityMap[0, 0] = h;
                m.setTerrain(0, 0);
                return m.grid[0, 0].terrain;
            }
            Assert.Equal(Hex.terrainType.SNOW, at(0.1f, 0.5f));
            Assert.Equal(Hex.terrainType.DESERT, at(0.9f, 0.1f));
            Assert.Equal(Hex.terrainType.GRASS, at(0.5f, 0.5f));
            Assert.Equal(Hex.terrainType.SWAMP, at(0.8f, 0.8f));
            Assert.Equal(Hex.terrainType.DRY, at(0.4f, 0.1f));
            // With landmass off, a grass climate still gives sea.
            m.landmass[0, 0] = false;
            Assert.Equal(Hex.terrainType.SEA, at(0.5f, 0.5f));
        }

        [Fact]
        public void eachOverlayLightsItsOwnHexesInItsOwnColour()
        {
            World w = Play.smallWorld(12, 6);
            Society soc = Play.society(w, 1, 1);
            Map m = w.map;
            MapMaskManager masker = m.masker;
            Hex inside = m.grid[1, 2];
            Hex outside = m.grid[10, 5];
            // No mask is set yet, so nothing is lit.
            Assert.False(masker.applyMask(inside));
            masker.setMask(MapMaskManager.maskType.NATION);
            Assert.True(masker.applyMask(inside));
            Assert.False(masker.applyMask(outside));
            // Only the red channel is compared with the society colour.
            Assert.Equal(soc.color.r, masker.getColor(inside).r);
            masker.setMask(MapMaskManager.maskType.DEMENSE);
            Assert.Equal(inside.territoryOf.territoryColor, masker.getColor(inside));
            masker.setMask(MapMaskManager.maskType.DEATH);
            Assert.False(masker.applyMask(inside));
            // The death overlay lights a hex only when its last combat death is today, and then in
            // red at alpha 0.8.
            inside.lastCombatDeath = m.day;
            Assert.True(masker.applyMask(inside));
            Assert.Equal(new Color(1f, 0f, 0f, 0.8f), masker.getColor(inside));
        }
    }
}

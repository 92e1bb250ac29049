/*
 * Runs the random crises of each turn. turnTick counts any ongoing war or any settlement with a
 * disease as a crisis already underway. Only when neither holds does it roll a 5% chance of
 * seeding a disease, and it checks for a new Soc_Barb camp every turn either way. Camp placement
 * and disease seeding both pick uniformly with a running counter, so each eligible hex or capital
 * is equally likely without building a candidate list. The class keeps no state between turns
 * beyond its world, map and ui references and its two parameters.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
    public class CrisisManager
    {
        public World world;
        public Map map;
        public UIMaster ui;

        /// <summary>
        /// Cap on Soc_Dark societies: once 3 or more exist, no spawn roll is made.
        /// </summary>
        public int param_nBarbs = 3;
        /// <summary>
        /// Per-turn chance of placing a camp while under the cap; at 0.04 that is about one camp
        /// every 25 turns.
        /// </summary>
        public double param_pSpawnBarbs = 0.04;

        public CrisisManager(World world, Map map, UIMaster ui)
        {
            this.world = world;
            this.map = map;
            this.ui = ui;
        }

        public void turnTick()
        {
            bool crisisUnderway = false;
            if (world.globalDiplomacy.wars.Count > 0)
                crisisUnderway = true;

            foreach (Settlement s in world.map.settlements)
            {
                if (s.diseases.Count == 0)
                    continue;
                crisisUnderway = true;
            }

            // A new disease only appears in quiet times, so crises do not stack; with no war and
            // no sickness the chance is 0.05 per turn.
            if (crisisUnderway == false && Eleven.random.NextDouble() < 0.05)
            {
                createDisease();
            }

            checkSpawnBarbs();
        }

        public void checkSpawnBarbs()
        {
            int count = 0;
            foreach (SocialGroup sg in world.societies)
            {
                if (sg is Soc_Dark)
                    count++;
            }
            if (count < param_nBarbs)
            {
                if (Eleven.random.NextDouble() < param_pSpawnBarbs)
                {
                    placeBarbCamp();
                }
            }
        }

        public void placeBarbCamp()
        {
            int counter = 0;
            Hex chosen = null;
            for (int x = 0; x < map.sizeX; x++)
            {
                for (int y = 0; y < map.sizeY; y++)
                {
                    // A camp hex must be land, unowned and empty, with no settlement on any
                    // neighbouring hex.
                    if (map.landmass[x, y] == false)
                        continue;
                    if (map.grid[x, y].owner != null)
                        continue;
                    if (map.grid[x, y].settlement != null)
                        continue;
                    List<Hex> nList = map.getNeighbours(map.grid[x, y]);
                    bool noSettlements = true;
                    foreach (Hex h in nList)
                    {
                        if (h.settlement != null)
                            noSettlements = false;
                    }
                    if (noSettlements == false)
                        continue;

                    // The k-th candidate replaces the current pick with chance 1/k, which leaves
                    // every candidate equal odds. With three candidates, the third wins 1/3 and
                    // the second survives with 1/2 × 2/3 = 1/3.
                    counter++;
                    if (Eleven.random.Next(counter) == 0)
                        chosen = map.grid[x, y];
                }
            }

            // No hex passed the filters, so no society or nest is created.
            if (chosen == null)
                return;

            Soc_Barb soc = new Soc_Barb(map);
            world.societies.Add(soc);
            Loc_WormNest nest = new Loc_WormNest(chosen, soc);
            chosen.settlement = nest;
            map.settlements.Add(nest);
            // Territory is recomputed after the nest is registered, so the new settlement claims
            // land.
            map.assignTerritory();
        }

        public void createDisease()
        {
            Settlement target = null;
            int counter = 0;
            // Only Society instances whose capital carries no disease are candidates, and one is
            // picked with the same 1/counter scheme as camp placement.
            foreach (SocialGroup sg in world.societies)
            {
                Society s = sg as Society;
                if (s == null || s.capital == null || s.capital.diseases.Count > 0)
                    continue;
                counter++;
                if (Eleven.random.Next(counter) == 0)
                    target = s.capital;
            }
            if (target == null)
                return;

            int n = Eleven.random.Next(Disease.allDiseases.Count);
            Disease d = Disease.allDiseases[n];

            // A capital immune to the rolled disease is left alone; there is no reroll, so that
            // turn passes with no outbreak.
            if (target.immunities.Contains(d) == false && target.diseases.Contains(d)==false)
            {
                target.diseases.Add(d);
                // The popup is only built when graphics are on, so runs without graphics skip the
                // UI work.
                if(world.graphicsOn)
                {
                    String s = "DISEASE APPEARS";
                    s += "\n" + d.getName() + " has arrived in " + target.name + "!";
                    s += "\n" + d.getDesc();

                    PopupNews widget = world.prefabStore.getNews(s);
                    ui.addBlocker(widget.gameObject);
                }
            }
        }
    }
}

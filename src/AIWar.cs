/*
 * Each turn, for a society at war, points every one of its military armies at the nearest
 * settlement held by any group it fights, counting already pillaged settlements as farther away.
 * When no enemy settlement is left, setBackToPeace sends all its military armies home. The AI only
 * sets moveTarget; the armies walk toward it on their own turns.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// A society's war leadership: at war its armies march on the nearest settlement of the
    /// enemy, or home when the enemy holds none; at peace they go home.
    /// </summary>
    public class AIWar
    {
        public World world;
        public Society society;

        public AIWar(World world, Society society)
        {
            this.world = world;
            this.society = society;
        }

        public void turnTick()
        {
            List<War> wars = world.globalDiplomacy.getWarsForSociety(society);
            if (wars.Count == 0)
            {
                return;
            }
            HashSet<SocialGroup> enemies = new HashSet<SocialGroup>();
            foreach (War war in wars)
            {
                // The other side of each war is taken: if the society is among the attackers its
                // enemies are the victims, otherwise the attackers.
                enemies.UnionWith(war.attackers.Contains(society) ? war.victims : war.attackers);
            }
            foreach (Army army in society.map.armies)
            {
                if (army.society != society || !army.isMilitary())
                {
                    continue;
                }
                Settlement best = null;
                int bestDist = int.MaxValue;
                foreach (Settlement s in society.map.settlements)
                {
                    if (!enemies.Contains(s.socialGroup))
                    {
                        continue;
                    }
                    int d = society.map.getDist(army.hex, s.hex);
                    if (s.pillageTimer > 0)
                    {
                        // A pillaged settlement counts sizeX steps farther, so an unpillaged one
                        // wins unless it is that much more distant: with sizeX 48, a pillaged
                        // target 3 steps off scores 51 and loses to an unpillaged one 20 steps
                        // off.
                        d += society.map.sizeX;
                    }
                    if (d < bestDist)
                    {
                        bestDist = d;
                        best = s;
                    }
                }
                if (best == null)
                {
                    // The enemy set is the same for every army, so no target for one army means
                    // none for all; the home orders go out once and the loop ends.
                    setBackToPeace();
                    return;
                }
                army.moveTarget = best.hex;
            }
        }

        public void setBackToPeace()
        {
            foreach (Army army in society.map.armies)
            {
                if (army.society == society && army.isMilitary())
                {
                    army.moveTarget = army.homeSettlement == null ? null : army.homeSettlement.hex;
                }
            }
        }
    }
}

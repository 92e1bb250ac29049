/*
 * Drives barbarian armies. turnTick rebuilds the list of settlements the society holds, and
 * performAction gives one army one step: toward prey within param_huntRange, back toward the first
 * listed camp once it is farther than the society's camp spread, or at random.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// Worms hunt the nearest hostile army or settlement near them and otherwise crawl about
    /// their nests.
    /// </summary>
    public class AI_Barb : AIi_Tactical
    {
        public World world;
        public Map map;
        public Soc_Barb soc;
        public int param_huntRange = 6;
        public List<Settlement> camps = new List<Settlement>();

        public AI_Barb(World world, Map map, Soc_Barb soc)
        {
            this.world = world;
            this.map = map;
            this.soc = soc;
        }

        public void turnTick()
        {
            // The list is rebuilt from scratch, so settlements no longer held drop out;
            // performAction works from whatever list the last call built.
            camps.Clear();
            foreach (Settlement s in map.settlements)
            {
                if (s.socialGroup == soc)
                {
                    camps.Add(s);
                }
            }
        }

        public void performAction(Army army)
        {
            Hex prey = army.findPrey(param_huntRange);
            if (prey != null)
            {
                army.moveTowards(prey);
            }
            else if (camps.Count > 0 && map.getDist(army.hex, camps[0].hex) > soc.param_campSpread)
            {
                army.moveTowards(camps[0].hex);
            }
            else
            {
                army.wander();
            }
        }
    }
}

/*
 * Runs a hostile group that spreads camps and sends out armies. Each turn it drops dead or empty
 * armies from its own list. It then spawns a 50-manpower army at a random camp when under its cap
 * and past the spawn cooldown, tries to build one new camp, and lets its AI act. The group is gone
 * once no settlement on the map belongs to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Soc_Barb : SocialGroup
    {
        public AI_Barb ai;

        public List<Army_Army> armies = new List<Army_Army>();

        /// <summary>
        /// The first two values are the largest per-axis offset of a new camp from an existing one
        /// and the minimum distance a new camp must keep from every camp.
        /// </summary>
        public int param_campSpread = 4;
        public int param_campSpreadMin = 2;
        public int param_maxArmiesPerCamp = 2;

        /// <summary>
        /// Spawning needs more than 20 days since the last spawn, and building more than 40 since
        /// the last successful build.
        /// </summary>
        public int param_timeBetweenSpawns = 20;
        public int param_timeBetweenBuilds = 40;
        /// <summary>
        /// Both start at 0, so if the map starts at day 0, nothing spawns before day 21 or builds
        /// before day 41.
        /// </summary>
        private int lastBuild;
        private int lastSpawn;

        public Soc_Barb(Map map) : base(map)
        {
            ai = new AI_Barb(map.world, map, this);

            // The red channel varies between 0.1 and 0.3 per group.
            float randCol = (float)(Eleven.random.NextDouble() * 0.2);

            this.color = new Color(0.1f + randCol, 0, 0);
        }

        public override string getName()
        {
            return "Worm Nest";
        }

        public override bool isGone()
        {
            foreach (Settlement s in map.settlements)
            {
                if (s.socialGroup == this)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool hostileTo(SocialGroup other)
        {
            if (other == this)
                return false;
            return true;
        }

        public override void turnTick()
        {
            // Iterates over a copy so that dead armies can be removed from the live list.
            List<Army_Army> del = new List<Army_Army>();
            del.AddRange(armies);
            foreach (Army_Army army in del)
            {
                if (army.dead || army.manpower == 0)
                {
                    armies.Remove(army);
                    continue;
                }
            }

            List<Settlement> camps = new List<Settlement>();
            int count = 0;
            foreach (Settlement settlement in map.settlements)
            {
                if (settlement.socialGroup == this)
                {
                    camps.Add(settlement);
                    count++;
                }
            }
            // Two armies per camp, so three camps allow six. With no camps the cap is 0, so the
            // random camp pick below never sees an empty list.
            int maxArmies = count * param_maxArmiesPerCamp;

            if (armies.Count < maxArmies && map.day - lastSpawn > param_timeBetweenSpawns)
            {
                lastSpawn = map.day;
                int dex = Eleven.random.Next(camps.Count);
                Army_Army army = new Army_Army(map.world, map, camps[dex].hex, this);
                army.manpower = 50;
                map.armies.Add(army);
                armies.Add(army);
                // The army joins both the map and this group's list, and that list is what the cap
                // counts.
                army.tactialAI = ai;

                army.name = "Worm";
            }

            buildCamp();

            ai.turnTick();
        }

        public void buildCamp()
        {
            List<Settlement> camps = new List<Settlement>();
            foreach(Settlement settlement in map.settlements)
            {
                if(settlement.socialGroup == this)
                {
                    camps.Add(settlement);
                }
            }

            // lastBuild moves only on a successful build, so after the cooldown a site is tried
            // every turn until one works.
            if(camps.Count > 0 && map.day - lastBuild > param_timeBetweenBuilds)
            {
                int dex = Eleven.random.Next(camps.Count);
                Settlement other = camps[dex];
                // With the default spread, Next(8) - 4 gives an offset from -4 to 3.
                int chX = Eleven.random.Next(param_campSpread * 2) - param_campSpread;
                int chY = Eleven.random.Next(param_campSpread * 2) - param_campSpread;

                int cbX = other.hex.x + chX;
                int cbY = other.hex.y + chY;
                if(!map.canGet(cbX, cbY))
                {
                    return;
                }

                bool tooClose = false;
                foreach(Settlement s in camps)
                {
                    float dist = map.getDist(s.hex, map.grid[cbX, cbY]);
                    // The flag is set if any camp is closer than param_campSpreadMin, and only a
                    // spot at least that far from every camp can be built on.
                    if (dist < param_campSpreadMin)
                        tooClose = true;
                }

                if(!tooClose && map.canGet(cbX, cbY))
                {
                    // The site must also already belong to this group and hold no settlement.
                    if (map.grid[cbX, cbY].owner == this)
                    {
                        if (map.grid[cbX, cbY].settlement == null)
                        {
                            Loc_WormNest nest = new Loc_WormNest(map.grid[cbX, cbY], this);
                            map.settlements.Add(nest);

                            lastBuild = map.day;
                        }
                    }
                }
            }
        }
    }
}

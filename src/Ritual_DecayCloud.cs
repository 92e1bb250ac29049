/*
 * Spreads decay clouds around the site of a recent battle. The cast runs four random walks of four
 * steps each, all starting at the target. It places a Cloud_Decay on the start and on each visited
 * hex that has no cloud yet. At most 17 hexes gain a cloud, and overlapping walks give fewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Ritual_DecayCloud : Ritual
    {

        public Ritual_DecayCloud()
        {
        }

        public override bool applicable(Hex hex)
        {
            // Only hexes with a combat death in the last 7 days qualify: one 6 days ago passes,
            // one 7 days ago does not.
            return (hex.map.day - hex.lastCombatDeath) < 7;
        }

        public override float requiredShadow()
        {
            return 0;
        }

        public override void cast(RitualSource source, Hex target)
        {
            //Spawn 4 clouds
            for (int i = 0; i < 4; i++)
            {
                // Each walk restarts from the target, so clouds stay within four steps of it, and
                // an existing cloud is never replaced.
                Hex spawn = target;

                //Set cloud on the center at least once
                if (spawn.cloud == null)
                {
                    spawn.cloud = new Cloud_Decay(spawn);
                }

                //Attempt to set 4 neighbours, may or may not overlap
                for (int j = 0; j < 4; j++)
                {
                    List<Hex> neigh = spawn.map.getNeighbours(spawn);
                    int rand = Eleven.random.Next(neigh.Count);
                    spawn = neigh[rand];
                    if (spawn.cloud == null)
                    {
                        spawn.cloud = new Cloud_Decay(spawn);
                    }
                }
            }
        }

        public override bool requireTarget()
        {
            return true;
        }

        public override void turnTick()
        {
        }


        public override string getName()
        {
            return "Cloud of Decay";
        }

        public override string getDesc()
        {
            return "Targets the site of a recent battle. Unleashes a cloud of decay which damages cities and armies.";
        }

        public override int getTime()
        {
            return 5;
        }
    }
}

/*
 * Keeps a small population of wandering traders. Each turn it counts traders without a home
 * settlement. If they number below a tenth of the cities, it spawns one more at a city with open
 * gates. The group is white, untargettable and never gone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Soc_Neutrals : SocialGroup
    {
        public float param_wanderingTradersPerCity = 0.1f;

        public Soc_Neutrals(Map map) : base(map)
        {
            this.color = UnityEngine.Color.white;
            untargettable = true;
        }
        
        public override string getName()
        {
            return "Traders";
        }

        public override bool isGone()
        {
            return false;
        }

        public override void turnTick()
        {
            int wanderingTraders = 0;
            foreach(Army army in map.armies)
            {
                if(army is Army_Trader)
                {
                    Army_Trader trader = (Army_Trader)army;

                    if(trader.homeSettlement == null)
                    {
                        wanderingTraders++;
                    }
                }
            }

            float wanderingTraderLimit = 0;
            foreach(Settlement settlement in map.settlements)
            {
                if(settlement is City)
                {
                    wanderingTraderLimit++;
                }
            }

            // With 25 cities the limit is 2.5, so spawning continues while there are 0, 1 or 2
            // wanderers. At most one trader is added per turn.
            if(wanderingTraders < wanderingTraderLimit * param_wanderingTradersPerCity)
            {
                int randomizer = 0;
                Settlement spawn = null;

                foreach(Settlement settlement in map.settlements)
                {
                    if(settlement is City)
                    {
                        City city = (City)settlement;
                        if (city.policy_closedGates)
                        {
                            continue;
                        }
                        else
                        {
                            // Reservoir sampling: the k-th open city replaces the pick with chance
                            // 1/k, so each open city is equally likely. If every city has closed
                            // gates, nothing spawns.
                            randomizer++;
                            if(Eleven.random.Next(randomizer) == 0)
                            {
                                spawn = settlement;
                            }
                        }
                    }
                }

                if(spawn != null)
                {
                    Army_Trader trader = new Army_Trader(map.world, map, spawn.hex, this);
                    // A null home is what makes this trader count as wandering in the tally above.
                    trader.homeSettlement = null;
                    map.armies.Add(trader);
                }
            }
        }
    }
}

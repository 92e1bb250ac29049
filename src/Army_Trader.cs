namespace Assets.Code
{
    /// <summary>
    /// A caravan. A city's trader goes between its city and its trading target for nCyclesLeft
    /// round trips, then idles at home; a wandering trader goes from city to city.
    /// </summary>
    public class Army_Trader : Army
    {
        public static int param_nCyclesToDo = 5;

        public City parentCity;
        public Settlement tradingTarget;
        public int nCyclesLeft;
        public bool outbound = true;

        public Army_Trader(World world, Map map, Hex hex, SocialGroup society) : base(world, map, hex, society)
        {
            manpower = 5;
        }

        public override void turnTick()
        {
            base.turnTick();
            if (tradingTarget != null && !map.settlements.Contains(tradingTarget))
            {
                tradingTarget = null;
            }

            if (parentCity == null)
            {
                if (tradingTarget == null || tradingTarget.hex == hex)
                {
                    tradingTarget = null;
                    int seen = 0;
                    foreach (Settlement s in map.settlements)
                    {
                        if (s is City && s.hex != hex && !s.policy_closedGates)
                        {
                            seen++;
                            if (Eleven.random.Next(seen) == 0)
                            {
                                tradingTarget = s;
                            }
                        }
                    }
                }
                arriveOrMove(tradingTarget);
                return;
            }

            if (tradingTarget == null)
            {
                moveTowards(parentCity.hex);
                return;
            }
            if (arriveOrMove(outbound ? tradingTarget : parentCity))
            {
                if (!outbound)
                {
                    nCyclesLeft--;
                    if (nCyclesLeft <= 0)
                    {
                        tradingTarget = null;
                    }
                }
                outbound = !outbound;
            }
        }

        /// <summary>
        /// Steps towards the destination; true on the turn it is reached and the trader arrives.
        /// </summary>
        public bool arriveOrMove(Settlement dest)
        {
            if (dest == null)
            {
                return false;
            }
            moveTowards(dest.hex);
            if (hex != dest.hex)
            {
                return false;
            }
            dest.traderArrives(this);
            return true;
        }
    }
}

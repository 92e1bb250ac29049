namespace Assets.Code
{
    /// <summary>
    /// Refugees walk to the nearest unpillaged city of their old society (of anyone's, once it
    /// has none), which takes their people in.
    /// </summary>
    public class AI_Refugee : AIi_Tactical
    {
        /// <summary>
        /// Refugees keep no shared state between turns.
        /// </summary>
        public void turnTick()
        {
        }

        public void performAction(Army army)
        {
            SocialGroup origin = ((Army_Refugee)army).origin;
            City best = null;
            int bestDist = int.MaxValue;
            foreach (Settlement s in army.map.settlements)
            {
                if (!(s is City) || s.pillageTimer > 0)
                {
                    continue;
                }
                int d = army.map.getDist(army.hex, s.hex);
                if (s.socialGroup != origin)
                {
                    d += army.map.sizeX * army.map.sizeY;
                }
                if (d < bestDist)
                {
                    bestDist = d;
                    best = (City)s;
                }
            }
            if (best == null)
            {
                return;
            }
            army.moveTowards(best.hex);
            if (army.hex == best.hex)
            {
                best.population += army.population;
                army.population = 0;
                army.die();
            }
        }
    }
}

namespace Assets.Code
{
    /// <summary>
    /// Darklings hunt the nearest hostile army or settlement in reach and otherwise roam.
    /// </summary>
    public class AI_Dark : AIi_Tactical
    {
        public World world;
        public Map map;
        public Soc_Dark soc;
        public int param_huntRange = 10;

        public AI_Dark(World world, Map map, Soc_Dark soc)
        {
            this.world = world;
            this.map = map;
            this.soc = soc;
        }

        /// <summary>
        /// Darklings keep no shared state between turns.
        /// </summary>
        public void turnTick()
        {
        }

        public void performAction(Army army)
        {
            Hex prey = army.findPrey(param_huntRange);
            if (prey != null)
            {
                army.moveTowards(prey);
            }
            else
            {
                army.wander();
            }
        }
    }
}

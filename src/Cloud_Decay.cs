namespace Assets.Code
{
    /// <summary>
    /// A cloud of decay: each turn it wastes the armies under it and the people of the city there.
    /// </summary>
    public class Cloud_Decay : Cloud
    {
        public static int param_time = 10;
        public float param_armyDamage = 0.1f;
        public float param_popDamage = 0.05f;

        public Cloud_Decay(Hex hex) : base(hex, param_time)
        {
        }

        public override void turnTick()
        {
            base.turnTick();
            foreach (Army a in hex.map.armies.ToArray())
            {
                if (a.hex == hex)
                {
                    a.manpower *= 1 - param_armyDamage;
                    if (a.manpower < 1)
                    {
                        a.die();
                    }
                }
            }
            if (hex.settlement is City)
            {
                ((City)hex.settlement).population *= 1 - param_popDamage;
            }
        }
    }
}

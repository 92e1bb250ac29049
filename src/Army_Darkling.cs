namespace Assets.Code
{
    /// <summary>
    /// A raider spawned by a dark tower, led by the Dark's AI.
    /// </summary>
    public class Army_Darkling : Army
    {
        public float param_manpower = 30f;

        public Army_Darkling(World world, Map map, Hex hex, Soc_Dark society) : base(world, map, hex, society)
        {
            manpower = param_manpower;
        }

        public override bool isMilitary()
        {
            return true;
        }

        public override void turnTick()
        {
            base.turnTick();
            ((Soc_Dark)society).ai.performAction(this);
        }
    }
}

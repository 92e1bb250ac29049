namespace Assets.Code
{
    /// <summary>
    /// A fighting army: a city's host, marched by its society's AIWar, or a worm led by its
    /// tactical AI.
    /// </summary>
    public class Army_Army : Army
    {
        public string name = "Army";
        public AIi_Tactical tactialAI;

        public Army_Army(World world, Map map, Hex hex, SocialGroup society) : base(world, map, hex, society)
        {
        }

        public override bool isMilitary()
        {
            return true;
        }

        public override void turnTick()
        {
            base.turnTick();
            if (tactialAI != null)
            {
                tactialAI.performAction(this);
            }
            else
            {
                moveTowards(moveTarget);
            }
        }
    }
}

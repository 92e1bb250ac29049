namespace Assets.Code
{
    /// <summary>
    /// People fleeing a pillaged city, carrying their population to another city of their old
    /// society.
    /// </summary>
    public class Army_Refugee : Army
    {
        public SocialGroup origin;

        public Army_Refugee(World world, Map map, Hex hex, Soc_Refugees society, SocialGroup origin) : base(world, map, hex, society)
        {
            this.origin = origin;
            manpower = 1;
        }

        public override void turnTick()
        {
            base.turnTick();
            ((Soc_Refugees)society).ai.performAction(this);
        }
    }
}

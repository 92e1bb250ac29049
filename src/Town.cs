namespace Assets.Code
{
    /// <summary>
    /// A small lordless settlement that belongs to whoever owns its hex.
    /// </summary>
    public class Town : Settlement
    {
        public float population;

        public Town(Hex hex, SocialGroup owner) : base(hex, owner)
        {
            cityDefence = 1;
            name = TextStore.getCityName();
        }
    }
}

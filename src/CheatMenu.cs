namespace Assets.Code
{
    /// <summary>
    /// The debug cheat: while on, everyone loves the enthralled.
    /// </summary>
    public class CheatMenu
    {
        public static bool love;

        public static void toggle()
        {
            love = !love;
            World.Log("Cheat love " + (love ? "on" : "off"));
        }
    }
}

namespace Assets.Code
{
    /// <summary>
    /// Strange lights over a hex.
    /// </summary>
    public class Cloud_Lights : Cloud
    {
        public static int param_time = 5;

        public Cloud_Lights(Hex hex) : base(hex, param_time)
        {
        }
    }
}

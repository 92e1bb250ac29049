namespace Assets.Code
{
    /// <summary>
    /// The miasma over a plague-struck hex.
    /// </summary>
    public class Cloud_Plague : Cloud
    {
        public static int param_time = 5;

        public Cloud_Plague(Hex hex) : base(hex, param_time)
        {
        }
    }
}

namespace Assets.Code
{
    /// <summary>
    /// Something hanging over a hex; it passes when its time runs out.
    /// </summary>
    public abstract class Cloud
    {
        public Hex hex;
        public int timeLeft;

        public Cloud(Hex hex, int time)
        {
            this.hex = hex;
            timeLeft = time;
        }

        public virtual void turnTick()
        {
            timeLeft--;
        }
    }
}

namespace Assets.Code
{
    /// <summary>
    /// One person's feeling towards another, kept within -100 to 100.
    /// </summary>
    public class RelObj
    {
        public float liking;

        public void changeLiking(float delta)
        {
            liking += delta;
            if (liking > 100f)
            {
                liking = 100f;
            }
            if (liking < -100f)
            {
                liking = -100f;
            }
        }
    }
}

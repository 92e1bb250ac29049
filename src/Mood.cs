/*
 * Holds war, fear and peace mood values attached to one City.
 */
using Assets.Code;

namespace Assets.Code
{
    public class Mood
    {
        public City city;

        public float mood_war;
        public float mood_fear;
        public float mood_peace;

        public Mood(City city)
        {
            this.city = city;
        }

    }
}

/*
 * Cools the entire world slightly: every hex's temperature is pulled toward 0 by a fixed
 * weighting, and its terrain is recomputed. No target is required, though the passed hex still
 * supplies the map, and the ritual requires 0.3 shadow.
 */
namespace Assets.Code
{
    public class Ritual_Winterfall : Ritual
    {
        public Ritual_Winterfall()
        {
        }

        public override bool applicable(Hex hex)
        {
            return true;
        }

        public override float requiredShadow()
        {
            return 0.3f;
        }

        public override void cast(RitualSource source, Hex target)
        {
            for(int x = 0; x < target.map.sizeX; x++)
            {
                for (int y = 0; y < target.map.sizeY; y++)
                {
                    Hex other = target.map.grid[x, y];

                    float tempCurrent = other.map.tempMap[other.x, other.y];

                    float temp = 0f;
                    float distStrength = 1f;
                    float normStrength = 0.2f;

                    // Weights 1 and 0.2 with a goal of 0 reduce this to t / 1.2, so 0.6 becomes
                    // 0.5. Repeated casts shrink the value geometrically without reaching 0.
                    float tempNew = ((tempCurrent * distStrength) + (temp * normStrength)) / (distStrength + normStrength);

                    other.map.tempMap[other.x, other.y] = tempNew;
                    other.map.setTerrain(other.x, other.y);
                }
            }
        }

        public override bool requireTarget()
        {
            return false;
        }

        public override void turnTick()
        {
        }



        public override string getName()
        {
            return "Winterfall";
        }

        public override string getDesc()
        {
            return "Slightly reduce the temperature of the entire world.";
        }

        public override int getTime()
        {
            return 21;
        }
    }
}

/*
 * Shifts the whole world hotter and drier. Every hex on the map has its temperature pulled toward
 * 1 and its humidity toward 0 by a fixed weighting, with terrain recomputed after each change. No
 * target is required, but the passed hex still supplies the map, and the ritual requires 0.4
 * shadow.
 */
namespace Assets.Code
{
    public class Ritual_CruelSummer : Ritual
    {

        public Ritual_CruelSummer()
        {
        }

        public override bool applicable(Hex hex)
        {
            return true;
        }

        public override float requiredShadow()
        {
            return 0.4f;
        }

        public override void cast(RitualSource source, Hex target)
        {
            for (int x = 0; x < target.map.sizeX; x++)
            {
                for (int y = 0; y < target.map.sizeY; y++)
                {
                    Hex other = target.map.grid[x, y];

                    float tempCurrent = other.map.tempMap[other.x, other.y];

                    float temp = 1f;
                    float distStrength = 1f;
                    float normStrength = 0.2f;

                    // Weights 1 and 0.2 make this (t + 0.2) / 1.2, so a temperature of 0.4 becomes
                    // 0.5. Repeated casts approach 1 without reaching it.
                    float tempNew = ((tempCurrent * distStrength) + (temp * normStrength)) / (distStrength + normStrength);

                    other.map.tempMap[other.x, other.y] = tempNew;
                    other.map.setTerrain(other.x, other.y);



                    tempCurrent = other.map.humidityMap[other.x, other.y];

                    temp = 0f;
                    distStrength = 1f;
                    normStrength = 0.2f;

                    // With a goal of 0 this reduces to h / 1.2, so a humidity of 0.6 becomes 0.5.
                    tempNew = ((tempCurrent * distStrength) + (temp * normStrength)) / (distStrength + normStrength);

                    other.map.humidityMap[other.x, other.y] = tempNew;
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
            return "Cruel Summer";
        }

        public override string getDesc()
        {
            return "Slightly increases the temperature and decreases the humidity across the entire world.";
        }

        public override int getTime()
        {
            return 21;
        }
    }
}

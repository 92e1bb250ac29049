/*
 * Cools an area around a target hex. Each hex in the square around it has its temperature reduced
 * and its terrain recomputed. The drop is largest at the centre and zero at the farthest hex, and
 * humidity is left as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Ritual_Frost : Ritual
    {
        int range = 3;
        public Ritual_Frost()
        {
        }


        public override bool applicable(Hex hex)
        {
            return true;
        }

        public override float requiredShadow()
        {
            return 0;
        }

        public override void cast(RitualSource source, Hex target)
        {
            // The area is the same square around the target used by the other area rituals.
            List<Hex> area = target.map.getArea(target.x - range, target.y - range, range * 2 + 1, range * 2 + 1);

            // Largest squared distance in the area, used to turn each hex's distance into a 0..1
            // ratio.
            double maxDist = 0;

            foreach (Hex hex in area)
            {
                double dist = target.map.getSqrGeoDist(target, hex);
                if (dist > maxDist)
                {
                    maxDist = dist;
                }
            }

            // An area with no hex apart from the target gives a zero maximum, so the ritual logs
            // and stops instead of dividing by it.
            if (maxDist == 0)
            {
                World.Log("Ritual failed to find area");
                return;
            }

            foreach (Hex hex in area)
            {
                double dist = target.map.getSqrGeoDist(target, hex);

                float distRatio = (float)(dist / maxDist);

                float tempCurrent = hex.map.tempMap[hex.x, hex.y];
                float temp = hex.map.tempMap[hex.x, hex.y] * distRatio;

                float distStrength = 0.5f;
                float normStrength = 1f;

                // With temp = current * ratio, this works out to current * (0.5 + ratio) / 1.5. At
                // the centre (ratio 0) the value falls to a third, so 0.9 becomes 0.3. Ratio 0.5
                // gives 0.9 * 1 / 1.5 = 0.6, and the edge (ratio 1) keeps 0.9.
                float tempNew = ((tempCurrent * distStrength) +(temp * normStrength)) / (distStrength + normStrength);

                hex.map.tempMap[hex.x, hex.y] = tempNew;
                hex.map.setTerrain(hex.x, hex.y);
            }
        }

        public override void turnTick()
        {
        }

        public override bool requireTarget()
        {
            return true;
        }

        public override string getName()
        {
            return "Frost";
        }

        public override string getDesc()
        {
            return "Permanently reduce the temperature of an area " + range + " hexes in diameter.";
        }

        public override int getTime()
        {
            return 5;
        }
    }
}

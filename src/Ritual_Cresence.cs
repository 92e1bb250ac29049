/*
 * Reworks the climate around a chosen hex. Every hex in a square around the target has its
 * temperature and humidity blended toward 0.5, and its terrain is then recomputed. The pull is
 * strongest at the centre and fades to nothing at the farthest hex. It accepts any hex, costs no
 * shadow and needs a target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Ritual_Cresence : Ritual
    {
        /// <summary>
        /// Half-width of the affected square in hexes; it also appears in the description text.
        /// </summary>
        int range = 3;

        public Ritual_Cresence()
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

        public override bool requireTarget()
        {
            return true;
        }

        public override void cast(RitualSource source, Hex target)
        {
            // A square of side range*2+1 centred on the target, reaching range hexes past it on
            // each axis.
            List<Hex> area = target.map.getArea(target.x - range, target.y - range, range * 2 + 1, range * 2 + 1);

            // Largest squared distance from the target within the area, used to scale each hex's
            // distance into a 0..1 ratio.
            double maxDist = 0;

            foreach (Hex hex in area)
            {
                double dist = target.map.getSqrGeoDist(target, hex);
                if (dist > maxDist)
                {
                    maxDist = dist;
                }
            }

            // Zero means the area held only the target or nothing, so there is nothing to scale by
            // and the ritual stops.
            if (maxDist == 0)
            {
                World.Log("Ritual failed to find area");
                return;
            }

            foreach (Hex hex in area)
            {
                double dist = target.map.getSqrGeoDist(target, hex);

                float distRatio = (float)(dist / maxDist);

                //Inverse the ratios, so that center is 1, edge is 0.
                float distStrength = 1f;
                float normStrength = 1f - distRatio;


                //Heat
                float tempCurrent = hex.map.tempMap[hex.x, hex.y];
                float temp = 0.5f;
                // A weighted mean of the current value (weight 1) and 0.5 (weight 1 - ratio). At
                // the centre 0.9 becomes (0.9 + 0.5) / 2 = 0.7. At ratio 0.5 it becomes (0.9 +
                // 0.25) / 1.5, about 0.77. At the edge it is unchanged.
                float tempNew = ((tempCurrent * distStrength) + (temp * normStrength)) / (distStrength + normStrength);
                hex.map.tempMap[hex.x, hex.y] = tempNew;

                //Humidity
                tempCurrent = hex.map.humidityMap[hex.x, hex.y];
                temp = 0.5f;
                tempNew = ((tempCurrent * distStrength) + (temp * normStrength)) / (distStrength + normStrength);
                hex.map.humidityMap[hex.x, hex.y] = tempNew;

                // Terrain is refreshed once per hex, after both of its climate values have been
                // written.
                hex.map.setTerrain(hex.x, hex.y);
            }
        }

        public override void turnTick()
        {
        }


        public override string getName()
        {
            return "Cresence";
        }

        public override string getDesc()
        {
            return "Improve the climate of an area " + range + " hexes in radius, increasing the ferility of farms.";
        }

        public override int getTime()
        {
            return 5;
        }
    }
}

/*
 * A farm settlement that each turn adds food to the nearest City owned by its own social group. It
 * picks a new city whenever it has none or its current city now belongs to another group. Output
 * rises the closer the hex's humidity and temperature are to the middle value, and drops while the
 * farm is pillaged.
 */
using System;

namespace Assets.Code
{
public class Loc_Farm : Settlement
{

    public float foodPerTurn = 0;
    public City targetCity;

    public Loc_Farm(Hex hex, SocialGroup owner) : base(hex, owner)
    {
        cityDefence = 3;
        exertTerritory = false;
        name = "Farm";
    }

    public override void turnTick()
    {
        base.turnTick();

        updatefood();
    }

    public void updatefood()
    {
        // The search reruns only when there is no city, or when the farm and its city have
        // different owners.
        if (targetCity == null || socialGroup != targetCity.socialGroup)
        {
            double mindist = -1;
            City bestCity = null;
            foreach (Settlement s in hex.map.settlements)
            {
                if (s.socialGroup != socialGroup)
                {
                    continue;
                }
                if (s is City)
                {
                    // Squared distance is enough to compare; a mindist of -1 marks that no city
                    // has been found yet.
                    double d = hex.map.getSqrGeoDist(hex, s.hex);
                    if (mindist == -1 || d < mindist)
                    {
                        mindist = d;
                        bestCity = (City) s;
                    }
                }
            }

            targetCity = bestCity;
        }

        // With no City of its own group on the map, the farm produces nothing this turn.
        if (targetCity == null)
        {
            return;
        }

        // Example: humidity 0.7 and temperature 0.4 differ from 0.5 by 0.2 and 0.1. The larger,
        // 0.2, gives x = 0.6 and 60 food. A deviation of 0.5 would give x = 0, which the floor
        // raises to 0.1, or 10 food.
        float humAboutMed = Math.Abs(0.5f - hex.map.humidityMap[hex.x,hex.y]);
        float tempAboutMed = Math.Abs(0.5f - hex.map.tempMap[hex.x, hex.y]);

        float ab = Math.Max(humAboutMed, tempAboutMed);

        float x = 0.5f - ab;
        x *= 2;
        if (x < 0.1f)
        {
            x = 0.1f;
        }

        // While pillageTimer runs, output falls to 30%, so the 60 in the example above becomes 18.
        if (pillageTimer > 0)
        {
            x *= 0.3f;
        }

        foodPerTurn = 100*x;

        targetCity.foodReceived += foodPerTurn;
    }

    /// <summary>
    /// Pillaging has no effect here; the farm feels it only through pillageTimer in updatefood.
    /// </summary>
    public override void bePillaged(Army army)
    {
    }
}
}

/*
 * A settlement that keeps at most one darkling army alive. Each turn it forgets an army that is
 * dead or gone from the map's list, then builds charge while it has none. When charge passes the
 * threshold, it spawns a new army on its own hex. Pillaging takes the tower off the map.
 */
using System;
using UnityEngine;

namespace Assets.Code
{
public class Loc_DarkTower : Settlement
    {

    public float population;
    public int charge;
    public Army_Darkling army;
    public int param_requiredSpawnCharge = 24;
    public Loc_DarkTower(Hex hex, SocialGroup owner) : base(hex, owner)
    {
        this.shadow = 1;
        this.cityDefence = 10;
        this.exertTerritory = true;
        name = "Dark Tower";
    }

    public override void turnTick()
    {
        base.turnTick();
        if (army != null)
        {
            // An army counts as lost if it is flagged dead or is no longer in the map's army list.
            if (army.dead || !hex.map.armies.Contains(army))
            {
                army = null;
            }
        }

        if (army == null)
        {
            charge++;
            // Because the test is strictly greater, the default of 24 spawns an army on the 25th
            // turn without one. Charge then resets to 0.
            if (charge > param_requiredSpawnCharge)
            {
                charge = 0;
                // The owning group is cast to Soc_Dark for the new army.
                army = new Army_Darkling(hex.map.world, hex.map, hex, (Soc_Dark)socialGroup);
                hex.map.armies.Add(army);
            }
        }
    }

    public override void bePillaged(Army army)
    {
        shadow = 1;

        if (hex.map.world.graphicsOn)
        {
            PopupNews popup = hex.map.world.prefabStore.getNews("Dark tower lost");
            hex.map.world.ui.addBlocker(popup.gameObject);
        }

        // Clearing the hex and removing the tower from the map's list takes it out of play.
        hex.settlement = null;
        hex.map.settlements.Remove(this);
    }
}
}

/*
 * Enshadows the traders standing in a city's hex once several checks pass. The settlement must be
 * a City with an enthralled lord, optionally in the society's top slot, and there must be eligible
 * traders and enough mana. One cost_enshadow is charged for the whole batch, and every outcome,
 * success included, ends in tell, which opens a news popup and closes this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// What the dark power can do at a hex: enshadow the traders at a city whose lord is enthralled,
    /// so that they carry the shadow to the cities they visit.
    /// </summary>
    public class PopupHexActions : PopupActions
    {
        public Hex hex;

        public void enshadow()
        {
            Overmind overmind = world.overmind;
            Settlement city = hex.settlement;
            if (!(city is City) || city.lordSlot == null || city.lordSlot.person == null || !city.lordSlot.person.enthralled)
            {
                tell("Traders can only be enshadowed at a city whose lord is enthralled.");
                return;
            }
            if (overmind.opt_tradeEnshadowRequiresKing && city.lordSlot != city.lordSlot.soc.top)
            {
                tell("Only a city ruled by an enthralled monarch can enshadow its trade.");
                return;
            }
            List<Army> traders = new List<Army>();
            foreach (Army a in hex.map.armies)
            {
                // Traders are taken in map.armies order until the nTriesTraderEnshadow cap is
                // reached: with a cap of 3 and five eligible traders, only the first three are
                // marked.
                if (a is Army_Trader && a.hex == hex && !a.enshadowed && (overmind.opt_canEnshadowForeignTrade || a.society == city.socialGroup) && traders.Count < overmind.nTriesTraderEnshadow)
                {
                    traders.Add(a);
                }
            }
            if (traders.Count == 0)
            {
                tell("There are no traders here to enshadow.");
                return;
            }
            // Power is checked only once traders were found, so an empty hex reports that first
            // and costs nothing.
            if (overmind.mana < overmind.cost_enshadow)
            {
                tell("Not enough power: enshadowing costs " + (int)overmind.cost_enshadow + ".");
                return;
            }
            overmind.expendPower(overmind.cost_enshadow);
            foreach (Army a in traders)
            {
                a.enshadowed = true;
            }
            tell(traders.Count + " traders at " + city.name + " now carry the shadow.");
        }
    }
}

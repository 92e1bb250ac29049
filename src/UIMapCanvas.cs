/*
 * Writes the world-map sidebar from the model. setToHex builds the whole description of the
 * selected hex as one string and shows the world-action button; setToEmpty clears the text and
 * hides that button. setTopRight shows the day and the world shadow. checkData is the refresh
 * step: it redraws the current selection and the top-right text, and gives every ongoing ritual
 * that has no indicator a new one in the ritual list. An indicator removes itself once its ritual
 * leaves the overmind's list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// The world map's sidebar: the selected hex in detail, the day, power and world shadow, the
    /// rituals being cast, and the world-map buttons.
    /// </summary>
    public class UIMapCanvas : MonoBehaviour
    {
        public World world;
        public Text textMana;
        public Text title;
        public Text body;
        public Text topRight;
        public Button buttonWorldAction;
        public Button buttonFindAgent;
        public GameObject ritualList;

        public void setToHex(Hex hex)
        {
            title.text = hex.getName();
            string txt = "Terrain: " + hex.terrain;
            Settlement s = hex.settlement;
            if (s != null)
            {
                // The kind label is the settlement's class name with "Loc_" removed, so a class
                // named Loc_X shows as X and a class without the prefix shows its full name.
                txt += "\n" + s.GetType().Name.Replace("Loc_", "") + ": " + s.name;
                if (s.lordSlot != null && s.lordSlot.person != null)
                {
                    txt += "\nLord: " + s.lordSlot.person.getRankAndName() + (s.lordSlot.person.enthralled ? " (enthralled)" : "");
                }
                // City and Town each declare their own population field, so each is cast
                // separately; other settlement kinds show no population line.
                if (s is City)
                {
                    txt += "\nPopulation: " + (int)((City)s).population;
                }
                else if (s is Town)
                {
                    txt += "\nPopulation: " + (int)((Town)s).population;
                }
                // Shadow, and purity below, are stored as fractions and shown as truncated
                // percentages: 0.456 becomes (int)45.6 = 45%.
                txt += "\nShadow: " + (int)(100 * s.shadow) + "%";
                if (s.pillageTimer > 0)
                {
                    txt += "\nPillaged (" + s.pillageTimer + " days)";
                }
                foreach (Disease d in s.diseases)
                {
                    txt += "\nDisease: " + d.getName();
                }
            }
            if (hex.owner != null)
            {
                txt += "\nOwner: " + hex.owner.getName();
            }
            // Territory is listed only when it belongs to a settlement other than the one standing
            // on this hex, so a settlement's own hex does not name it twice.
            if (hex.territoryOf != null && hex.territoryOf != s)
            {
                txt += "\nTerritory of " + hex.territoryOf.name;
            }
            txt += "\nPurity: " + (int)(100 * hex.purity) + "%";
            if (hex.cloud != null)
            {
                txt += "\nCloud: " + hex.cloud.GetType().Name.Replace("Cloud_", "");
            }
            // The loop scans every army on the map and lists only those standing on this hex, each
            // on one line with its diseases appended.
            foreach (Army a in hex.map.armies)
            {
                if (a.hex == hex)
                {
                    txt += "\nArmy: " + a.GetType().Name.Replace("Army_", "") + " of " + a.society.getName() + ", " + (int)a.manpower + " strong" + (a.enshadowed ? ", enshadowed" : "");
                    foreach (Disease d in a.diseases)
                    {
                        txt += ", " + d.getName();
                    }
                }
            }
            body.text = txt;
            buttonWorldAction.gameObject.SetActive(true);
        }

        public void setToEmpty()
        {
            title.text = string.Empty;
            body.text = "Select a hex";
            buttonWorldAction.gameObject.SetActive(false);
        }

        public void setTopRight(World world)
        {
            topRight.text = "Day " + world.map.day + "\nWorld shadow: " + (int)(100 * world.data_pShadow) + "%";
        }

        /// <summary>
        /// Redraws from the model, and lists every ritual being cast.
        /// </summary>
        public void checkData()
        {
            // Before a map exists there is nothing to describe, so the refresh stops here and
            // creates no ritual indicators either.
            if (world.map == null)
            {
                return;
            }
            if (world.graphicalMap.selectedHex != null)
            {
                setToHex(world.graphicalMap.selectedHex);
            }
            setTopRight(world);
            foreach (OngoingRitual r in world.overmind.rituals)
            {
                // An indicator is stored on its ritual, so repeated refreshes do not add
                // duplicates. It is parented under ritualList and added to ritualIndicators, and
                // the indicator takes itself out of that list when its ritual ends.
                if (r.indicator == null)
                {
                    r.indicator = world.prefabStore.getRitualIndicator(r);
                    r.indicator.transform.SetParent(ritualList.transform);
                    world.graphicalMap.ritualIndicators.Add(r.indicator);
                }
            }
        }
    }
}

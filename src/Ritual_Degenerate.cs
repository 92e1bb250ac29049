/*
 * Starts plague in the settlement whose territory holds the ritual's own hex, then shows a
 * blocking news popup naming the disease and the settlement. The target hex is used only to reach
 * the world's prefab store and UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Ritual_Degenerate : Ritual
    {
        public Ritual_Degenerate()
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
            // If the source hex lies in no settlement's territory, the ritual has no effect and no
            // popup appears.
            if (source.getHex().territoryOf != null)
            {
                Disease disease = Disease.plague;
                // diseases is a HashSet, so plague already present is not added twice, though the
                // popup still appears.
                source.getHex().territoryOf.diseases.Add(disease);

                string text = "DISEASE APPEARS";
                text += "\n" + disease.getName() + " has arrived in " + source.getHex().territoryOf.name + "!";
                text += "\n" + disease.getDesc();

                PopupNews popup = target.map.world.prefabStore.getNews(text);
                target.map.world.ui.addBlocker(popup.gameObject);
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
            return "Degenerate";
        }

        public override string getDesc()
        {
            return "Starts a highly contagious disease in this ritual's city.";
        }

        public override int getTime()
        {
            return 7;
        }
    }
}

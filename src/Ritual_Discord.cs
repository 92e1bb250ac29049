/*
 * Introduces the discord disease into the settlement whose territory contains the ritual source's
 * hex. It announces the disease with a blocking news popup built from the disease's name and
 * description. The target hex serves only to reach the world's prefab store and UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Ritual_Discord : Ritual
    {
        public Ritual_Discord()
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
            // A source hex outside every territory makes the cast do nothing, popup included.
            if(source.getHex().territoryOf != null)
            {
                Disease disease = Disease.discord;
                // Adding to the HashSet is idempotent, so a settlement already carrying discord
                // keeps one entry while the popup is shown again.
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
            return "Discord";
        }

        public override string getDesc()
        {
            return "Starts a disease which causes anger and hostility in all those it infects.";
        }

        public override int getTime()
        {
            return 7;
        }
    }
}

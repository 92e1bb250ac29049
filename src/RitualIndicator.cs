using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// A ritual being cast, listed in the sidebar with the days it has left; it goes once the
    /// ritual is cast.
    /// </summary>
    public class RitualIndicator : MonoBehaviour
    {
        public OngoingRitual ritual;
        public Image image;
        public Text words;
        public World world;

        public void Update()
        {
            if (!world.overmind.rituals.Contains(ritual))
            {
                world.graphicalMap.ritualIndicators.Remove(this);
                Destroy(gameObject);
                return;
            }
            words.text = ritual.ritual.getName() + " on " + ritual.target.getName() + ": " + ritual.timeRemaining + " days";
        }
    }
}

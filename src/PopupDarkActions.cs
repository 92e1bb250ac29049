using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// The darkest acts: make a person detonate, at a price that grows with their standing.
    /// </summary>
    public class PopupDarkActions : MonoBehaviour
    {
        public Person person;
        public World world;
        public Text words;

        public void detonate()
        {
            float cost = world.overmind.getCostExplode(person);
            if (world.overmind.mana < cost)
            {
                PopupNews news = world.prefabStore.getNews("Cannot detonate " + person.personName + ": it costs " + (int)cost + " power.");
                world.ui.addBlocker(news.gameObject);
                dismiss();
                return;
            }
            world.overmind.expendPower(cost);
            person.die("They burst apart in a storm of shadow.");
            dismiss();
        }

        public void dismiss()
        {
            world.ui.removeBlocker(gameObject);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// What the dark power can do to one person: enthrall them, watch them, or raise their
    /// reputation with their own money.
    /// </summary>
    public class PopupPersonActions : MonoBehaviour
    {
        public Person person;
        public World world;
        public Text words;
        public float param_repRaise = 2f;

        public void enthrall()
        {
            Overmind overmind = world.overmind;
            float cost = overmind.cost_enthrall;
            if (person.enthralled)
            {
                refuse(person.getRankAndName() + " is already enthralled.");
                return;
            }
            if (overmind.mana < cost)
            {
                refuse("Cannot enthrall: it costs " + (int)cost + " power.");
                return;
            }
            overmind.expendPower(cost, person);
            person.enthralled = true;
            dismiss();
        }

        public void watch()
        {
            world.overmind.addWatched(person);
            dismiss();
        }

        public void raiseReputation()
        {
            int cost = person.getCostOfRepRaise();
            if (!person.enthralled)
            {
                refuse("Only an enthralled person's wealth can be spent on their reputation.");
                return;
            }
            if (person.cash < cost)
            {
                refuse("Cannot raise reputation: it costs " + cost + " gold, and " + person.personName + " has " + person.cash + ".");
                return;
            }
            person.cash -= cost;
            person.reputation += param_repRaise;
            dismiss();
        }

        public void refuse(string why)
        {
            PopupNews news = world.prefabStore.getNews(why);
            world.ui.addBlocker(news.gameObject);
        }

        public void dismiss()
        {
            world.ui.removeBlocker(gameObject);
        }
    }
}

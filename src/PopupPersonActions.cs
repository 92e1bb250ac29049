/*
 * Enthrall spends the dark power's mana, raiseReputation spends the enthralled person's own gold,
 * and watch is free. The two paid actions check their conditions in order and report the first
 * that fails through tell; on success they change the person and close without news.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// What the dark power can do to one person: enthrall them, watch them, or raise their
    /// reputation with their own money.
    /// </summary>
    public class PopupPersonActions : PopupActions
    {
        public Person person;
        /// <summary>
        /// This is a flat reputation gain per purchase, whatever the gold cost.
        /// </summary>
        public float param_repRaise = 2f;

        public void enthrall()
        {
            Overmind overmind = world.overmind;
            float cost = overmind.cost_enthrall;
            if (person.enthralled)
            {
                tell(person.getRankAndName() + " is already enthralled.");
                return;
            }
            if (overmind.mana < cost)
            {
                tell("Cannot enthrall: it costs " + (int)cost + " power.");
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
                tell("Only an enthralled person's wealth can be spent on their reputation.");
                return;
            }
            // Cash equal to the cost is enough: with a cost of 30 and cash of 30, cash drops to 0
            // and reputation rises by param_repRaise.
            if (person.cash < cost)
            {
                tell("Cannot raise reputation: it costs " + cost + " gold, and " + person.personName + " has " + person.cash + ".");
                return;
            }
            person.cash -= cost;
            person.reputation += param_repRaise;
            dismiss();
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// The darkest acts: make a person detonate, at a price that grows with their standing.
    /// </summary>
    public class PopupDarkActions : PopupActions
    {
        public Person person;

        public void detonate()
        {
            float cost = world.overmind.getCostExplode(person);
            if (world.overmind.mana < cost)
            {
                tell("Cannot detonate " + person.personName + ": it costs " + (int)cost + " power.");
                return;
            }
            world.overmind.expendPower(cost);
            person.die("They burst apart in a storm of shadow.");
            dismiss();
        }
    }
}

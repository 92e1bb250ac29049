/*
 * Weakens the people of a targeted city. It collects the lord and every occupied resident slot and
 * scales each person's reputation. Each person then gains the trait returned by
 * Trait.getNegativeTrait, unless they already hold it or one of their traits excludes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Ritual_Degrade : Ritual
    {

        public Ritual_Degrade()
        {

        }

        public override bool applicable(Hex hex)
        {
            return hex.settlement != null && hex.settlement is City;
        }

        public override float requiredShadow()
        {
            return 0;
        }

        public override bool requireTarget()
        {
            return true;
        }

        public override void cast(RitualSource source, Hex target)
        {
            // Repeats the applicable check, because the code below casts target.settlement to
            // City.
            if(target.settlement == null || !(target.settlement is City))
            {
                return;
            }

            City city = (City)target.settlement;

            // The lord and residents are gathered first so that one loop handles them all; empty
            // slots are skipped.
            List<Person> people = new List<Person>();
            if(city.lordSlot != null && city.lordSlot.person != null)
            {
                people.Add(city.lordSlot.person);
            }
            foreach(Slot slot in city.residents)
            {
                if(slot.person != null)
                {
                    people.Add(slot.person);
                }
            }

            foreach(Person person in people)
            {
                //Change up the reputation
                if (person.reputation > 0)
                {
                    person.reputation *= 0.75f;
                }
                else
                {
                    person.reputation *= 1.5f;
                }

                //Make them incompetent
                Trait negable = Trait.getNegativeTrait();
                // A person who already holds the trait skips the exclusivity check, but the
                // reputation change above has already been applied.
                if (person.traits.Contains(negable))
                    continue;
                bool exclusive = false;
                // The trait is withheld if any trait the person already has lists it in its
                // exclusiveSet.
                foreach (Trait oTrait in person.traits)
                {
                    if (oTrait.exclusiveSet.Contains(negable))
                    {
                        exclusive = true;
                    }
                }
                if (!exclusive)
                {
                    person.traits.Add(negable);
                }
            }
        }

        public override void turnTick()
        {
        }


        public override string getName()
        {
            return "Degrade";
        }

        public override string getDesc()
        {
            return "Causes the inhabitants (lord and entourage) of a given city to lose social talent somewhat, reducing their  reputation and abilities.";
        }

        public override int getTime()
        {
            return 7;
        }
    }
}

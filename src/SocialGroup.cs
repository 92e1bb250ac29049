/*
 * Base for every faction. It holds the group's map, colour, shadow and neighbour set, and declares
 * the naming, turn and lifetime calls that subclasses must supply. By default a group is hostile
 * to no one and never watched, and its war and attack hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public abstract class SocialGroup
    {
        public HashSet<SocialGroup> neighbours = new HashSet<SocialGroup>();
        public Color color;

        public Map map;

        public float shadow;
        public bool untargettable;

        public SocialGroup(Map map)
        {
            this.map = map;
        }

        public abstract string getName();

        public virtual bool hostileTo(SocialGroup other)
        {
            return false;
        }

        public virtual bool isWatched()
        {
            return false;
        }

        public abstract bool isGone();

        public abstract void turnTick();

        public virtual void attackedBy(SocialGroup other)
        {

        }

        public virtual void winWar(War war)
        {

        }

        public virtual void loseWar(War war)
        {

        }

        public virtual void endWar(War war)
        {

        }

        /// <summary>
        /// Military manpower summed over all armies belonging to this society
        /// </summary>
        public float getTotalMilitaryStrength()
        {
            float strength = 0;
            foreach (Army army in map.armies)
            {
                // Dead armies are excluded, and a live army with zero manpower adds nothing.
                if (army.society == this && !army.dead)
                {
                    strength += army.manpower;
                }
            }
            return strength;
        }
    }
}

/*
 * Represents the dark faction: black, with shadow fixed at 1 and reset to 1 every turn, and
 * hostile to every group but itself. It counts as gone only when no army and no settlement on the
 * map belongs to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Soc_Dark : SocialGroup
    {
        public AI_Dark ai;

        public Soc_Dark(Map map) : base(map)
        {
            this.color = new Color(0, 0, 0);
            shadow = 1;
            ai = new AI_Dark(map.world, map, this);
        }
        
        public override string getName()
        {
            return "The Dark";
        }

        public override bool isGone()
        {
            foreach(Army army in map.armies)
            {
                if(army.society == this)
                {
                    return false;
                }
            }
            foreach(Settlement s in map.settlements)
            {
                if(s.socialGroup == this)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool hostileTo(SocialGroup other)
        {
            if (other == this)
                return false;
            return true;
        }

        public override void turnTick()
        {
            // Re-asserts full shadow each turn, overriding any change made elsewhere.
            shadow = 1;
        }
    }
}

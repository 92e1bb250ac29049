/*
 * A minimal group for refugees: grey, untargettable, never gone, and idle on its turn. Its
 * AI_Refugee is created along with the group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Soc_Refugees : SocialGroup
    {
        public AI_Refugee ai = new AI_Refugee();
        
        public Soc_Refugees(Map map) : base(map)
        {
            this.color = new Color(0.5f, 0.5f, 0.5f);
            untargettable = true;
        }

        public override string getName()
        {
            return "Refugees";
        }

        public override bool isGone()
        {
            return false;
        }

        public override void turnTick()
        {
        }
    }
}

/*
 * Pairs a War record of attacking and victim groups with a UI indicator. The indicator shows the
 * first attacker's and first victim's colours and destroys its own game object once global
 * diplomacy no longer lists its war.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class War
    {
        public WarIndicator indicator;
        public List<SocialGroup> attackers = new List<SocialGroup>();
        public List<SocialGroup> victims = new List<SocialGroup>();
    }

    public class WarIndicator : MonoBehaviour
    {
        public Image left;
        public Image right;

        public GlobalDiplomacy diplomacy;

        public War war;
        /// <summary>
        /// Reads element 0 of both lists, so each must hold at least one group.
        /// </summary>
        public void setTo(War war)
        {
            right.color = war.victims[0].color;
            left.color = war.attackers[0].color;
        }

        /// <summary>
        /// Checked every frame, so the indicator is removed on the first frame after the war leaves
        /// diplomacy.wars.
        /// </summary>
        public void Update()
        {
            if (!diplomacy.wars.Contains(war))
            {
                Destroy(gameObject);
            }
        }
    }
}

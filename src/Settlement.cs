/*
 * Holds the base state and per-turn upkeep of a map settlement. Each turn, turnTick adopts the hex
 * owner when there is no lord slot, mirrors the lord's enthralled flag, advances diseases and
 * immunities, drifts shadow toward the lord or the owning group, and counts the pillage timer
 * down. Subclasses may override turnTick, traderArrives and bePillaged; the base versions of the
 * last two do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public abstract class Settlement
    {
        public SocialGroup socialGroup;
        public Hex hex;
        public string name;

        public Slot lordSlot;
        public float cityDefence;
        public int pillageTimer = 0;
        public bool policy_closedGates;
        public float shadow;
        public bool enthralled;

        public HashSet<Hex> territory = new HashSet<Hex>();
        public bool exertTerritory;
        public Color territoryColor;

        public HashSet<Disease> diseases = new HashSet<Disease>();
        public HashSet<Disease> immunities = new HashSet<Disease>();
        /// <summary>
        /// Per-turn chance that each immunity is lost; at 0.001 an immunity lasts about a thousand
        /// turns on average.
        /// </summary>
        public double param_pImmunityLoss = 0.001;

        /// <summary>
        /// Amount by which shadow moves toward its goal each turn.
        /// </summary>
        public float param_enshadowPerTurn = 0.03f;

        public List<Settlement> roadLinks = new List<Settlement>();

        public List<Slot> residents = new List<Slot>();

        public int lastBeseiged = -10;
        
        public Settlement(Hex hex, SocialGroup owner)
        {
            // Fails at once, because the constructor writes back to hex.settlement and builds the
            // default name from the hex coordinates.
            if(hex == null)
            {
                throw new Exception("No hex assigned to settlement");
            }

            this.hex = hex;
            hex.settlement = this;
            this.socialGroup = owner;
            this.name = "Settlement " + hex.x + "," + hex.y;
            // Random translucent colour (alpha 0.5) for drawing the territory.
            territoryColor = new Color(
                (float)Eleven.random.NextDouble(),
                (float)Eleven.random.NextDouble(),
                (float)Eleven.random.NextDouble(),
                0.5f);
        }

        public virtual void turnTick()
        {
            followHex();

            enthralled = false;
            if (lordSlot != null && lordSlot.person != null)
                enthralled = lordSlot.person.enthralled;

            processDiseases();

            checkEnshadow();

            if (pillageTimer > 0)
                pillageTimer--;
        }

        public void followHex()
        {
            // Only a settlement without a lord slot changes sides, and only when its hex has an
            // owner different from the current group.
            if(lordSlot == null && hex.owner != null && hex.owner != socialGroup)
            {
                socialGroup = hex.owner;
            }
        }

        public void processDiseases()
        {
            List<Disease> curedList = new List<Disease>();
            foreach (Disease dis in diseases)
            {
                if(lordSlot != null && lordSlot.person != null)
                {
                    dis.turnTickPerson(lordSlot.person);
                }
                // Residents are ticked only in cities; other settlements tick just their lord.
                if(this is City)
                {
                    foreach(Slot slot in residents)
                    {
                        if(slot.person != null)
                            dis.turnTickPerson(slot.person);
                    }
                }
                bool cured = dis.turnTickCity(this);

                // Cured diseases are removed after the loop, since the HashSet cannot change while
                // it is being enumerated. A cured disease becomes an immunity at once.
                if (cured)
                {
                    curedList.Add(dis);
                    immunities.Add(dis);   
                }
            }

            foreach (Disease dis in curedList)
            {
                diseases.Remove(dis);
            }
            curedList.Clear();

            // Immunities gained this turn are included, so one can be lost on the same turn it is
            // gained.
            foreach (Disease dis in immunities)
            {
                if (Eleven.random.NextDouble() < param_pImmunityLoss)
                {
                    curedList.Add(dis);   
                }
            }
            foreach(Disease dis in curedList)
            {
                immunities.Remove(dis);
            }
        }

        public virtual void traderArrives(Army_Trader trader)
        {
        }

        public bool watched()
        {
            if (lordSlot == null)
                return false;
            if (lordSlot.person == null)
                return false;
            // True exactly when the lord's person is enthralled, the same value turnTick copies
            // into enthralled.
            return lordSlot.person.enthralled;
        }

        public void checkEnshadow()
        {
            // Without a lord person, shadow steps 0.03 toward the owning group's shadow, so
            // socialGroup must be set here.
            if(lordSlot == null || lordSlot.person == null)
            {
                if(shadow < socialGroup.shadow)
                {
                    shadow += param_enshadowPerTurn;
                }
                else if(shadow > socialGroup.shadow)
                {
                    shadow -= param_enshadowPerTurn;
                }
            }
            else
            {
                // Within one step of the lord's shadow, the settlement's shadow snaps to it;
                // otherwise it moves one step. A lord at 0.8 and a settlement at 0.5 give 0.53,
                // while 0.79 and 0.8 give 0.8.
                if(Math.Abs(lordSlot.person.shadow - shadow) < param_enshadowPerTurn)
                {
                    shadow = lordSlot.person.shadow;
                }
                else if(lordSlot.person.shadow > shadow)
                {
                    shadow += param_enshadowPerTurn;
                }
                else
                {
                    shadow -= param_enshadowPerTurn;
                }
            }

            // Both branches end with shadow clamped to 0..1.
            if (shadow > 1)
                shadow = 1;
            if (shadow < 0)
                shadow = 0;
        }

        public virtual void bePillaged(Army pillager)
        {
        }
    }
}

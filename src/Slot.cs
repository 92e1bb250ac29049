/*
 * A node in a society's hierarchy of positions. Each slot has a master and a list of subs, may
 * hold a person, and may be lord of one settlement (demense) or a resident of another (belongsTo).
 * Each turn a slot validates the subtree below it, recomputes income from the person's traits,
 * ticks the person and resets its base reputation from rank. The other methods walk this graph to
 * find ranks, peers, reachable slots and commanded manpower. deleteSelf unhooks a slot from its
 * master and its settlements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Code
{
    public class Slot
    {
        public Person person;

        public Slot master;

        /// <summary>
        /// Random identifier, used here only by ToString.
        /// </summary>
        public int RID = Eleven.random.Next();

        public List<Slot> subs = new List<Slot>();

        public Society soc;

        public int rank;

        public GraphicalSlot outer;

        public string slotTitle = "NoTitleSet";
        public string slotTitleF = "NoTitleSet";

        public Settlement demense;

        public Settlement belongsTo;

        public float baseIncome;
        /// <summary>
        /// Whole-number income, recomputed from baseIncome each turn.
        /// </summary>
        public int currentIncome;

        public float baseReputation;

        public Slot(Society society)
        {
            soc = society;
        }

        public void turnTick()
        {
            checkGraphIntegrity();

            float computedIncome = baseIncome;
            if(person != null)
            {
                foreach(Trait trait in person.traits)
                {
                    // Trait multipliers are applied in turn and the result is truncated, so base
                    // 10 with 1.2 and 0.5 gives 6. With no person the income is just the base.
                    computedIncome *= trait.efficiencyMult;
                }
            }
            
            currentIncome = (int)computedIncome;

            
            if (person != null)
            {
                person.turnTick();
            }

            // Rank -1 is what deleteSelf leaves behind and gets a flat 4. Otherwise rank 0 gives 8
            // and rank 2 gives 16.
            if(rank == -1)
            {
                baseReputation = 4;
            }
            else
            {
                baseReputation = (2 + rank) * 4;
            }
        }

        /// <summary>
        /// Covers only the subtree below this slot and throws on the first broken link.
        /// </summary>
        public void checkGraphIntegrity()
        {
            HashSet<Slot> seen = new HashSet<Slot>();
            seen.Add(this);
            recurGraphIntegrity(seen, this);
        }

        private void recurGraphIntegrity(HashSet<Slot> seen, Slot slot)
        {
            // Every direct sub is checked before descending, so a slot reached twice anywhere in
            // the subtree, through a cycle or a repeated entry, is caught as already seen.
            foreach(Slot sub in slot.subs)
            {
                if(sub == slot)
                {
                    throw new Exception();
                }
                // Each sub must point back to this parent as its master.
                if(sub.master != slot)
                {
                    throw new Exception("Was null " + (sub.master == null));
                }
                if(seen.Contains(sub))
                {
                    // Before failing, this logs how many times the repeated slot appears in this
                    // parent's subs.
                    World.Log("Master " + sub.master + " vs slot " + slot);
                    int count = 0;
                    for (int i = 0; i < slot.subs.Count; i++)
                    {
                        if(slot.subs[i] == sub)
                        {
                            count++;
                        }
                    }
                    World.Log("Sightings " + count);
                    throw new Exception();
                }
                // Subs must belong to the same society as their master.
                if(sub.soc != slot.soc)
                {
                    throw new Exception();
                }
                seen.Add(sub);
            }

            foreach (Slot sub in slot.subs)
            {
                recurGraphIntegrity(seen, sub);
            }
        }

        public void recurSetSubRanks()
        {
            foreach (Slot sub in subs)
            {
                // Each level below gets one less rank, floored at 0: a rank-3 slot gives 2, 1, 0,
                // 0 down four levels.
                if (rank > 0)
                {
                    sub.rank = rank - 1;
                }
                else
                {
                    sub.rank = 0;
                }
                sub.recurSetSubRanks();
            }
        }

        public List<Slot> getPeersIncludingSelf()
        {
            List<Slot> slots = new List<Slot>();

            // A slot without a master is its own only peer. Otherwise the peers are the master's
            // subs, which include this slot.
            if (master == null)
            {
                slots.Add(this);
                return slots;
            }

            foreach (Slot slot in master.subs)
            {
                slots.Add(slot);
            }

            return slots;
        }


        public List<Slot> getSocialCircle()
        {
            List<Slot> slots = new List<Slot>();

            // Master, siblings other than this slot, and direct subs come first. The demense, or
            // else belongsTo, then adds its lord when that is not this slot, plus all its
            // residents. Nothing is deduplicated, so a slot linked two ways is listed twice.
            if (master != null)
            {
                slots.Add(master);
                slots.AddRange(master.subs);
                slots.Remove(this);
            }
            slots.AddRange(subs);

            Settlement settle = null;
            //Add the demense
            if (demense != null)
            {
                settle = demense;
            }
            else if (belongsTo != null)
            {
                settle = belongsTo;
            }
            if (settle != null)
            {
                if (settle.lordSlot != null && settle.lordSlot != this)
                {
                    slots.Add(settle.lordSlot);
                }
                foreach (Slot s in settle.residents)
                {
                    slots.Add(s);
                }
            }

            return slots;
        }

        /// <summary>
        /// Get the amount of military manpower this slot has under their command.
        /// </summary>
        public float getMilitaryManpowerUnder()
        {
            return militaryRecur(this);
        }

        private float militaryRecur(Slot slot)
        {
            float manpower = 0;

            // An army counts toward a slot only when its home is the settlement that slot lords,
            // and each sub's total is added recursively. The army list for every level comes from
            // this slot's society's world map.
            if(slot.demense != null)
            {
                //Add the manpower of any army homed to this spot
                foreach(Army army in soc.world.map.armies)
                {
                    if(army.homeSettlement == slot.demense)
                    {
                        manpower += army.manpower;
                    }
                }
            }

            //Recur over subs
            foreach(Slot sub in slot.subs)
            {
                manpower += militaryRecur(sub);
            }

            return manpower;
        }

        public int computeRankDepthFromSubs()
        {
            // Height of the subtree: 0 with no subs, else one more than the deepest sub. A slot
            // whose only sub has one sub gives 2.
            if (subs.Count == 0)
            {
                return 0;
            }
            else
            {
                int maxRank = 0;

                foreach (Slot sub in subs)
                {
                    int rank = sub.computeRankDepthFromSubs();
                    if (rank > maxRank)
                    {
                        maxRank = rank;
                    }
                }

                return maxRank + 1;
            }
        }

        public bool isAccessible(Slot other)
        {
            // Reachable slots are the master, direct subs, residents of the demense, residents and
            // lord of belongsTo, and siblings under the same master.
            if (other == master)
                return true;
            if (subs.Contains(other))
                return true;
            if (demense != null && demense.residents.Contains(other))
                return true;
            if (belongsTo != null)
            {
                if (belongsTo.residents.Contains(other))
                    return true;
                if(belongsTo.lordSlot == other)
                    return true;
            }
            if (master != null && master.subs.Contains(other))
                return true;

            return false;
        }

        public void deleteSelf()
        {
            // Rank -1 marks the slot as deleted.
            rank = -1;
            if (master != null)
            {
                // Detaches the slot from the tree and releases its lordship. belongsTo itself is
                // kept; only this slot's entry in its residents is removed.
                master.subs.Remove(this);
            }
            master = null;
            subs.Clear();

            if (demense != null)
            {
                demense.lordSlot = null;
                demense = null;
            }
            if(belongsTo != null)
            {
                belongsTo.residents.Remove(this);
            }
        }


        public override string ToString()
        {
            return "SlotRID" + RID;
        }
    }
}

using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// A personal quality: it scales a person's income and reputation, shifts how they like others
    /// and how others like them, and sways their votes.
    /// </summary>
    public class Trait
    {
        public static List<Trait> allTraits = new List<Trait>();

        public string name;
        public float efficiencyMult = 1f;
        /// <summary>
        /// Added to the liking of everyone who looks at a holder of this trait.
        /// </summary>
        public float likingOther;
        /// <summary>
        /// The holder's liking for others, per rank of the other's slot.
        /// </summary>
        public float likingPerRank;
        public float policy_closeGates;
        /// <summary>
        /// Against and for war spending, or null for no opinion.
        /// </summary>
        public float[] policy_warSpendingValues;
        public HashSet<Trait> exclusiveSet = new HashSet<Trait>();

        public Trait(string name)
        {
            this.name = name;
        }

        public float getLiking(Person other)
        {
            if (other.slot.rank < 0)
            {
                return 0;
            }
            return likingPerRank * other.slot.rank;
        }

        public static void load()
        {
            allTraits.Clear();
            Trait charming = add(new Trait("Charming") { likingOther = 15 });
            Trait repulsive = add(new Trait("Repulsive") { likingOther = -15 });
            Trait competent = add(new Trait("Competent") { efficiencyMult = 1.25f });
            Trait incompetent = add(new Trait("Incompetent") { efficiencyMult = 0.75f });
            Trait lazy = add(new Trait("Lazy") { efficiencyMult = 0.85f });
            Trait snob = add(new Trait("Snob") { likingPerRank = 8 });
            Trait paranoid = add(new Trait("Paranoid") { policy_closeGates = 40 });
            Trait mercantile = add(new Trait("Mercantile") { policy_closeGates = -40 });
            Trait warlike = add(new Trait("Warlike") { policy_warSpendingValues = new float[] { 0f, 0.4f } });
            Trait peaceful = add(new Trait("Peaceful") { policy_warSpendingValues = new float[] { 0.4f, 0f } });
            exclusive(charming, repulsive);
            exclusive(competent, incompetent);
            exclusive(competent, lazy);
            exclusive(paranoid, mercantile);
            exclusive(warlike, peaceful);
        }

        static Trait add(Trait t)
        {
            allTraits.Add(t);
            return t;
        }

        static void exclusive(Trait a, Trait b)
        {
            a.exclusiveSet.Add(b);
            b.exclusiveSet.Add(a);
        }

        /// <summary>
        /// A random trait that is neither held nor excluded by a held one; null when none is left.
        /// </summary>
        public static Trait getRandom(List<Trait> held)
        {
            List<Trait> options = new List<Trait>();
            foreach (Trait t in allTraits)
            {
                bool ok = !held.Contains(t);
                foreach (Trait h in held)
                {
                    if (h.exclusiveSet.Contains(t))
                    {
                        ok = false;
                    }
                }
                if (ok)
                {
                    options.Add(t);
                }
            }
            if (options.Count == 0)
            {
                return null;
            }
            return options[Eleven.random.Next(options.Count)];
        }

        /// <summary>
        /// A random trait that lowers efficiency.
        /// </summary>
        public static Trait getNegativeTrait()
        {
            List<Trait> options = allTraits.FindAll(t => t.efficiencyMult < 1f);
            return options[Eleven.random.Next(options.Count)];
        }
    }
}

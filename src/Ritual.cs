/*
 * Declares the rituals the game offers, each as one shared instance of a subclass, and the
 * abstract contract each ritual fills in: whether it fits a hex, the shadow it needs, whether it
 * takes a target, how it is cast and ticked each turn, and its name, description and casting time
 * in days.
 */
namespace Assets.Code
{
    /// <summary>
    /// A dark working cast from a ritual source onto a hex after getTime() days.
    /// </summary>
    public abstract class Ritual
    {
        /// <summary>
        /// Static fields are created once, when the class is first initialised, so whatever a
        /// subclass stores on itself is shared by every use of that ritual.
        /// </summary>
        public static Ritual frost = new Ritual_Frost();
        public static Ritual cresence = new Ritual_Cresence();
        public static Ritual winterfall = new Ritual_Winterfall();
        public static Ritual cruelSummer = new Ritual_CruelSummer();
        public static Ritual degrade = new Ritual_Degrade();
        public static Ritual cloudOfDecay = new Ritual_DecayCloud();
        public static Ritual degenerate = new Ritual_Degenerate();
        public static Ritual discord = new Ritual_Discord();

        public abstract bool applicable(Hex hex);
        public abstract float requiredShadow();
        public abstract bool requireTarget();
        public abstract void cast(RitualSource source, Hex target);
        public abstract void turnTick();
        public abstract string getName();
        public abstract string getDesc();
        public abstract int getTime();
    }
}

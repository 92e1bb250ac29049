/*
 * Holds one ritual being cast: the ritual, target hex, source and image, with a countdown that
 * starts at the ritual's getTime().
 */
using UnityEngine;

namespace Assets.Code {
	/*
	 * A ritual is currently being cast.
	 */
	public class OngoingRitual {

		public Ritual ritual;
		public Hex target;
		public RitualSource source;
		public int timeRemaining;
		public RitualIndicator indicator;
		public Sprite image;

		public OngoingRitual(Ritual ritual, Hex target, RitualSource source, Sprite img) {
			this.timeRemaining = ritual.getTime();
			this.image = img;
			this.target = target;
			this.source = source;
			this.ritual = ritual;
		}

	}
}

using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code {
	/*
	 * A global character, you, the evil force, are tracking.
	 */	
	public class Overmind {

		public Person watched;
		public float mana = 7f; //The resource you expend to release rituals.
		public bool daySpent; //At least one mana spent today.
		public float shadowSpread_peer; //How quickly you corrupt those around you, weighted by their affection.
		public float shadowSpread_masterSub = 0.01f; //How quickly you automatically corrupt your masters and subordinates.
		public float markedShadowPerTurn = 0.005f; //How quickly enthralled people gain shadow.
		public float evidenceMult = 1f; //How quickly people gain knowledge of you spending mana.
		
		//Costs
		public float cost_befriend = 3f; //Apply ally to someone.
		public float cost_impassion = 7f; //Apply lover to someone.
		public float cost_malign = 7f; //Apply enemy to someone.
		public float cost_calm = 7f; //Remove all feelings from them.
		public float cost_shareViews = 2f; //Make these people like each other more.
		public float cost_empty = 2f; //Remove feeling between these people.

		public bool opt_tradeEnshadowRequiresKing = false;
		public float basecost_enthrall = 14f; //Multiplied by the number of enthralled characters.

		public float cost_lure = 3f;

		public float costinter_alterVote = 25f; //Shift all votes from c2 to c1.
		public float costinter_alterShiftBlame = 25f; //This person suspects 1 more person.

		public float cost_enshadow = 7f; //Spreading the Power
		public float cost_enslaveSoc = 21f;
		public bool opt_canEnshadowForeignTrade = true;
		public int nTriesTraderEnshadow = 3;

		public float cost_spawn = 7f;
		public float cost_explodeMin = 21f; //Minimum cost of making a person detonate.

		public World world;

		public int param_maxRituals = 3;
		public List<OngoingRitual> rituals = new List<OngoingRitual>();

		/// <summary>
		/// Ascending fractions of world shadow, parallel to checkpointWords. checkpointReached is
		/// sized from this array in the constructor.
		/// </summary>
		private float[] checkpoints = new float[]{0.1f, 0.25f, 0.5f, 1f};
		private string[] checkpointWords = new string[]{"The shadows begin to swirl. The world darkens.", "Darkness lingers in the corners of rooms, and seems to only flow out reluctantly when candles are lit.", "Twilight falls. The darkness has now reached dominion over the light.", "The night has now fallen, the last bastions of light are no more."};
		private bool[] checkpointReached;

		public int lureRange = 4;

		public float victoryShadow = 0.75f;
		public bool hasWon;

		public Overmind(World world) {
			this.world = world;
			checkpointReached = new bool[checkpoints.Length];
		}

		public void turnTick() {
			mana++;
			daySpent = false;

			// Each checkpoint fires once. A large jump in shadow can fire several popups in one
			// turn.
			for (int i = 0; i < checkpoints.Length; i++) {
				if (checkpointReached[i]) {
					continue;
				}
				if (world.data_pShadow >= checkpoints[i]) {
					checkpointReached[i] = true;

					string message = "NIGHT CONTINUES TO FALL\n";
					message += checkpointWords[i];
					// Truncated, not rounded: 0.257 shows "25 %".
					message += "\nShadow: " + (int)(100f*world.data_pShadow) + " %";
					PopupNews news = world.prefabStore.getNews(message);
					world.ui.addBlocker(news.gameObject);
				}
			}

			//Win the game from a high shadow.
			if (!hasWon && world.data_pShadow > victoryShadow) {
				this.victory();
			}

			// Iterate a copy, because finished rituals are removed from this.rituals inside the
			// loop, and changing the enumerated list would throw.
			List<OngoingRitual> finishing = new List<OngoingRitual>();
			finishing.AddRange(this.rituals);

			foreach (OngoingRitual r in finishing) {
				// Decremented before the check, so a ritual with time 1 casts on the first tick
				// after it starts.
				r.timeRemaining--;
				if (r.timeRemaining <= 0) {
					this.rituals.Remove(r);
					r.ritual.cast(r.source, r.target);

					string message = "RITUAL FINISHED CASTING";
					message += "\n" + r.ritual.getName() + " has finished casting on " + r.target.getName();
					PopupNews news = world.prefabStore.getNews(message);
					world.ui.addBlocker(news.gameObject);
				}
			}
		}

		public void victory() {
			hasWon = true;

			string message = "VICTORY\n";
			message += "\nThe night has fallen.";
			message += "\nDarkness now dominates the world. Whatever few bastions of light remain are simply stars against a night sky, cold and isolated. The next age of the world will be one of darkness. Humanity will  wane, leaving the stage for other creatures.";

			PopupMessage popup = world.prefabStore.popupMessage(world.imageStore.im_blue, world.textStore.lookup("VICTORY"), message);
			popup.nextState = UIMaster.StateValue.STATE_BACKGROUND;

			PopupPlayback popback = world.prefabStore.getPlayback(world, world.map);
			world.ui.addBlocker(popback.gameObject);
		}

		public void addWatched(Person person) {
			this.watched = person;
		}

		public void expendPower(float amount, Person target) {

			// Evidence rises by amount/100 scaled by evidenceMult. For example, a cost of 7 at
			// multiplier 1 adds 0.07.
			target.evidence += amount*evidenceMult/100f;

			this.expendPower(amount);
		}

		public void expendPower(float amount) {
			mana -= amount;
			daySpent = true;
		}

		public float cost_enthrall {
			get {
				// Rises with the current enthralled count: with 2 enthralled it is 28, and with
				// none it is 0.
				return this.basecost_enthrall * world.getAllEnthralled().Count;
			}
		}

		//Checks required resources.
		public bool cheat_alwaysCast = false;
		/// <summary>
		/// Checks run in order. The first failure shows one popup and returns false. The cheat flag
		/// skips all of them.
		/// </summary>
		public bool checkCanCast(Ritual r, RitualSource source) {
			if (cheat_alwaysCast) {
				return true;
			}
			if (source.getHex().territoryOf == null || source.getHex().territoryOf.lordSlot == null || source.getHex().territoryOf.lordSlot.person == null || !source.getHex().territoryOf.lordSlot.person.enthralled) {
				string message = "Cannot cast: The ritual source must be within the borders of a city belonging to an enthralled character.";
				PopupNews news = world.prefabStore.getNews(message);
				world.ui.addBlocker(news.gameObject);
				return false;
			}
			if (this.rituals.Count >= this.param_maxRituals) {
				string message = "Cannot cast: Can only cast " + this.param_maxRituals + " rituals at one time.";
				PopupNews news = world.prefabStore.getNews(message);
				world.ui.addBlocker(news.gameObject);
				return false;
			}
			foreach (OngoingRitual r2 in rituals) {
				if (r2.ritual == r) {
					string message = "Cannot cast: Already casting this ritual";
					PopupNews news = world.prefabStore.getNews(message);
					world.ui.addBlocker(news.gameObject);
					return false;
				}
				if (r2.source == source) {
					string message = "Cannot cast: Already using this ritual source";
					PopupNews news = world.prefabStore.getNews(message);
					world.ui.addBlocker(news.gameObject);
					return false;
				}
			}
			// Shadow at the hex is taken as 1 - purity. Purity 0.4 allows rituals requiring up to
			// 0.6.
			if (r.requiredShadow() > 1f-source.getHex().purity) {
				string message = "Cannot cast: Insufficient shadow at ritual source.";
				PopupNews news = world.prefabStore.getNews(message);
				world.ui.addBlocker(news.gameObject);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Negative support counts as zero, then it is raised to the 0.75 power and floored at
		/// cost_explodeMin. Support 100 gives about 31.6. Support 16 gives 8, raised to 21.
		/// </summary>
		public float getCostExplode(Person p) {
			float lost = p.getSocialSupport();
			if (lost < 0f) {
				lost = 0f;
			}

			lost = (float)System.Math.Pow(lost, 0.75);

			if (lost < this.cost_explodeMin) {
				lost = this.cost_explodeMin;
			}
			return lost;
		}
	}
}

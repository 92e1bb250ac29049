/*
 * Models one character's feelings, reputation, traits, politics, shadow, evidence and suspicion,
 * advanced once per turn by turnTick. turnTick decays likings, moves reputation and evidence
 * toward their targets, spreads shadow down from masters and lords and out to liking peers, adds
 * income, caches support values, then runs trait and politics drift and suspicion. getLiking
 * merges stored feeling, traits and political agreement into a value clamped to ±100. The support
 * methods weight that liking by each contact's reputation. die empties the slot and removes the
 * person's graphic.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code {
	/*
	 * Individual info. People can inhabit slots.
	 */
	public class Person {

		/// <summary>
		/// Each construction pre-increments this, so the first person gets ID 1.
		/// </summary>
		public static int idCount;
		public int ID;

		public GraphicalPerson outer;
		public string personName = "Name of Person";

		/// <summary>
		/// Filled lazily by getRel and one-directional: this person's stored feeling toward each
		/// other person.
		/// </summary>
		public Dictionary<Person, RelObj> relations = new Dictionary<Person, RelObj>();
		public float reputation = 5; //Moves towards the slot's base reputation, scaled by traits.
		public Slot slot;
		public List<Trait> traits = new List<Trait>();
		/// <summary>
		/// Field initializers run before the constructor body, so the name chosen there already
		/// sees this value.
		/// </summary>
		public bool isMale = Eleven.random.Next(2) == 0;

		public World world;

		public int[] layerSettings;

		public bool dead = false;
		public int cash = 0;
		public bool enthralled = false;
		public float shadow = 0;
		public float evidence = 0;
		public HashSet<Person> suspects = new HashSet<Person>();
		public float suspicion = 0; //Chance of someone suspecting something.
		/// <summary>
		/// Uniform in [0,1): a per-turn chance that processSuspicion makes a check even at zero
		/// suspicion.
		/// </summary>
		public float personal_suspiciousness = (float)Eleven.random.NextDouble();
		/// <summary>
		/// These three are cached each turnTick from the matching get methods.
		/// </summary>
		public float socialSupport;
		public float peerSupport;
		public float underlingSupport;

		/// <summary>
		/// Last demense seen by turnTick, compared each turn to detect a change of city.
		/// </summary>
		public Settlement prevDemense;

		/// <summary>
		/// One stance per policy index below; the constructor and the clamp in checkShuffleTraits
		/// keep each within [-1,1].
		/// </summary>
		public float[] politics = new float[3];

		public float param_repChange = 0.3f; //How fast reputation moves towards its base value.
		public float param_repDecay = 0.97f;
		public float param_relDecay = 0.333f; //Likings fade to zero.
		public float param_pInfectionSpread = 0.02f;
		public float param_pTraitChange;
		public float param_evidenceChange = 0.01f;
		public float param_evidenceChangeDecay;
		public float param_evidenceThreshold = 0.2f; //The evidence a target must exceed to be suspected at all.
		
		public float param_pPoliticsChange = 0.0004f; //How often politics changes.
		public float param_pPoliticsChangeAmount = 20; //How much politics can change on that occurrence.

		/// <summary>
		/// Indices into politics and the three name arrays.
		/// </summary>
		public static int policy_military = 0;
		public static int policy_isolation = 1;
		public static int policy_monarchism = 2;

		public static string[] politicNames = new string[]{"Militarism", "Isolationism", "Monarchism"};
		public static string[] politicPositives = new string[]{"Militarist", "Isolationist", "Monarchist"};
		public static string[] politicNegatives = new string[]{"Pacifist", "Xenophile", "Republican"};

		public Person(Slot slot) {
			this.ID = ++idCount;
			this.personName = "Person id " + this.ID;
			this.personName = TextStore.namePerson(this.isMale);
			this.slot = slot;

			// A uniform value in [-1,1) times another uniform draw clusters stances near zero,
			// e.g. 0.6 × 0.5 gives 0.3.
			for (int i = 0; i < this.politics.Length; i++) {
				this.politics[i] = (float)(Eleven.random.NextDouble()*2f - 1f);
				this.politics[i] *= (float)(Eleven.random.NextDouble());
			}
		}

		public void turnTick() {

			// Each nonzero liking moves param_relDecay toward zero and snaps to zero once within
			// one step, e.g. 0.5 → 0.167 → 0 with the default 0.333.
			foreach (RelObj rel in this.relations.Values) {
				if (rel.liking == 0f) {
					continue;
				}
				if (Mathf.Abs(rel.liking) <= this.param_relDecay) {
					rel.liking = 0f;
				} else if (rel.liking > 0f) {
					rel.liking -= param_relDecay;
				} else {
					rel.liking += param_relDecay;
				}
			}

			// The target is the slot's base multiplied by each trait's efficiencyMult, e.g. base
			// 10 with traits 1.2 and 0.5 gives 6.
			float baseRep = slot.baseReputation;
			foreach (Trait t in traits) {
				baseRep *= t.efficiencyMult;
			}

			// Reputation moves by param_repChange and snaps once within one step, so it lands on
			// the target without overshooting.
			if (Mathf.Abs(reputation-baseRep) < param_repChange) {
				reputation = baseRep;
			} else if (reputation < baseRep) {
				reputation += param_repChange;
			} else if (reputation > baseRep) {
				reputation -= param_repChange;
			}

			// Non-enthralled people drift toward zero evidence, and enthralled ones toward 1 -
			// sqrt(1 - shadow), e.g. shadow 0.75 gives 1 - 0.5 = 0.5.
			float maxEvi = 0f;
			if (this.enthralled) {
				maxEvi = 1f - this.shadow;
				maxEvi = Mathf.Sqrt(maxEvi);
				maxEvi = 1f - maxEvi;

			}
			if (this.evidence < maxEvi) {
				this.evidence += this.param_evidenceChange;
			} else if (this.evidence > maxEvi) {
				this.evidence -= this.param_evidenceChangeDecay;
			}

			if (this.enthralled) {
				this.shadow += this.world.overmind.markedShadowPerTurn;

				if (this.shadow > 1f) {
					this.shadow = 1f;
				}
			}

			// The master check and the settlement-lord check are independent, so a person darker
			// than both gains shadowSpread_masterSub twice in one turn, capped at 1.
			if (this.slot.master != null && this.slot.master.person != null && this.shadow < this.slot.master.person.shadow) {
				this.shadow += this.world.overmind.shadowSpread_masterSub;

				if (this.shadow > 1f) {
					this.shadow = 1f;
				}

				if (this.slot.outer != null) {
					this.slot.outer.checkData(); //Had issues, not painting all sub shadows.
				}
			}

			if (this.slot.belongsTo != null && this.slot.belongsTo.lordSlot != null && this.slot.belongsTo.lordSlot.person != null && this.shadow < this.slot.belongsTo.lordSlot.person.shadow) {
				this.shadow += this.world.overmind.shadowSpread_masterSub;

				if (this.shadow > 1f) {
					this.shadow = 1f;
				}

				if (this.slot.outer != null) {
					this.slot.outer.checkData(); //Had issues, not painting all sub shadows.
				}
			}

			// Shadow flows out only to lighter people, scaled by how much they like this person:
			// liking 50 with shadowSpread_peer 0.1 adds 0.05. Anyone with negative liking is
			// skipped.
			List<Slot> circle = this.slot.getSocialCircle();
			foreach (Slot s in circle) {
				if (s.person == null) {
					continue;
				}
				float factor = s.person.getLiking(this);
				if (factor < 0f) {
					continue;
				}
				factor /= 100f;

				if (s.person.shadow < this.shadow) {
					s.person.shadow += this.world.overmind.shadowSpread_peer*factor;

					if (s.person.shadow > 1f) {
						s.person.shadow = 1f;
					}

					if (s.outer != null) {
						s.outer.checkData(); //Had issues, not painting all sub shadows.
					}
				}
			}

			this.cash += this.slot.currentIncome;

			// Computed after this turn's reputation update, so the cached support uses the new
			// reputation.
			this.socialSupport = this.getSocialSupport();
			this.peerSupport = this.getPeerSupport();
			this.underlingSupport = this.getUnderlingSupport();

			this.checkShuffleTraits();
			this.processSuspicion();

			// Comparing with prevDemense reports each move once; the popup needs graphics on, a
			// watched person and a non-null demense.
			if (this.slot.demense != this.prevDemense) {
				this.prevDemense = this.slot.demense;
				if (this.world.graphicsOn && this.world.isWatched(this) && this.slot.demense != null) {
					string message = this.getRankAndName() + " has changed cities. They currently reside in " + this.slot.demense.name + ". Enthralled lords may switch place of residence from the world map, swapping with any lord under their command.";
					PopupNews news = this.world.prefabStore.getNews(message);
					this.world.ui.addBlocker(news.gameObject);
				}
			}
		}

		/// <summary>
		/// Enthralled people never suspect and have suspicion reset. Otherwise two independent
		/// draws decide whether a check runs, and one random slot is taken from the settlement
		/// residents, its lord and the master, where duplicates weigh the pick.
		/// </summary>
		public void processSuspicion() {
			if (this.enthralled) {
				this.suspicion = 0f;
				return;
			}

			if (Eleven.random.NextDouble() < this.personal_suspiciousness || Eleven.random.NextDouble() < this.suspicion) {
				List<Slot> options = new List<Slot>();
				if (this.slot.belongsTo != null) {
					options.AddRange(this.slot.belongsTo.residents); //Suspect fellow settlement inhabitants.
					if (this.slot.belongsTo.lordSlot != null) {
						options.Add(this.slot.belongsTo.lordSlot);//Suspect the leader.
					}
				}
				if (this.slot.master != null) {
					options.Add(this.slot.master); //Suspect the master.
				}
				if (options.Count == 0) {
					return; //Nobody to suspect.
				}
				int rand = Eleven.random.Next(options.Count);

				if (options[rand].person == null) {
					return;
				}
				Person target = options[rand].person;
				
				//If the subject has enough evidence, our suspicion may rise.
				double inertia = Eleven.random.NextDouble();
				// One inertia draw gates both steps, so higher evidence makes each likelier.
				// Suspicion rises by 0.1 only above param_evidenceThreshold, and the cap makes it
				// exactly 1 for the == test below.
				if (this.suspicion < 1f && inertia < target.evidence && target.evidence > this.param_evidenceThreshold) {
					this.suspicion += 0.1f;

					if (this.suspicion > 1f) {
						this.suspicion = 1f;
					}

					this.world.map.checkpointer.suspicionRises(this, target);
				}

				//Once we're fully suspicious, we lock onto a single point of blame and stick with it. It is still random which one we'll seize.
				if (this.suspects.Count == 0 && this.suspicion == 1f && inertia < target.evidence) {
					this.suspects.Add(target);
					this.world.map.checkpointer.suspectAssigned(this, target);
				}

			}
		}

		//These can all get pretty expensive, but it's been running so far.
		public void checkShuffleTraits() {
			// One random stance shifts by a uniform amount in [-param, +param) and is clamped to
			// [-1,1]; with the default 20, nearly every shift lands on a bound.
			if (Eleven.random.NextDouble() < this.param_pPoliticsChange && !this.enthralled) {
				int litmus = Eleven.random.Next(this.politics.Length);
				this.politics[litmus] += (float)(Eleven.random.NextDouble()*this.param_pPoliticsChangeAmount*2f - this.param_pPoliticsChangeAmount);

				if (this.politics[litmus] > 1f) {
					this.politics[litmus] = 1f;
				} else if (this.politics[litmus] < -1f) {
					this.politics[litmus] = -1f;
				}
			}

			if (Eleven.random.NextDouble() < this.param_pTraitChange) {
				// Gaining or losing a trait is equally likely. Gains stop at the society's trait
				// cap, and losses do nothing when there are none.
				int litmus = Eleven.random.Next(2);
				if (litmus == 0) {
					if (this.traits.Count < this.slot.soc.param_nTraitsMax) {
						Trait add = Trait.getRandom(this.traits);
						this.traits.Add(add);
						if (this.world.graphicsOn && this.world.isWatched(this)) {
							PopupNews news = this.world.prefabStore.getNews(this.getRankAndName() + " has gained trait " + add.name);
							this.world.ui.addBlocker(news.gameObject);
						}
					}
				} else {
					if (this.traits.Count > 0) {
						int rand = Eleven.random.Next(this.traits.Count);
						Trait remove = this.traits[rand];
						this.traits.Remove(remove);
						if (this.world.graphicsOn && this.world.isWatched(this)) {
							PopupNews news = this.world.prefabStore.getNews(this.getRankAndName() + " has lost trait " + remove.name);
							this.world.ui.addBlocker(news.gameObject);
						}
					}
				}
			}
		}

		/// <summary>
		/// Negative reputation costs a flat 100; otherwise the cost is 5 + reputation^1.5
		/// truncated, e.g. reputation 4 gives 5 + 8 = 13.
		/// </summary>
		public int getCostOfRepRaise() {
			if (this.reputation < 0f) {
				return 100;
			}
			return (int)(5f + System.Math.Pow(this.reputation, 1.5f));
		}

		/*
		 * Support from master, fellow subordinates, own subordinates and residents.
		 */
		public float getSocialSupport() {
			// Each contact with nonnegative reputation adds their liking of this person times
			// their reputation. Own reputation × 100 is added and the sum divided by 10: one
			// contact at liking 50 and reputation 2, with own reputation 5, gives (100 + 500)/10 =
			// 60. A slot in several groups counts once per group.
			float value = 0f;

			List<Slot> contacts = new List<Slot>();

			if (this.slot.master != null) {
				contacts.Add(this.slot.master);
				contacts.AddRange(this.slot.master.subs);
				// Removes this person's own slot from the master's sub list, and the person ==
				// this check below also skips it.
				contacts.Remove(slot);
			}

			contacts.AddRange(this.slot.subs);

			if (this.slot.demense != null) {
				foreach (Slot s in this.slot.demense.residents) {
					if (s.person != null) {
						contacts.Add(s);
					}
				}
			}

			foreach (Slot s in contacts) {
				if (s.person == null) {
					continue;
				}
				if (s.person.reputation < 0f) {
					continue;
				}
				if (s.person == this) {
					continue;
				}
				value += s.person.getLiking(this)*s.person.reputation;
			}

			value += this.reputation*100f;

			return value/10f;
		}

		/*
		 * Only socializing with peers.
		 */
		public float getPeerSupport() {
			// Same sum as getSocialSupport, but only over fellow subordinates and demense
			// residents, without master or own subs.
			float value = 0f;

			List<Slot> contacts = new List<Slot>();

			if (this.slot.master != null) {
				contacts.AddRange(this.slot.master.subs);
				contacts.Remove(slot);
			}

			if (this.slot.demense != null) {
				foreach (Slot s in this.slot.demense.residents) {
					if (s.person != null) {
						contacts.Add(s);
					}
				}
			}

			foreach (Slot s in contacts) {
				if (s.person == null) {
					continue;
				}
				if (s.person.reputation < 0f) {
					continue;
				}
				if (s.person == this) {
					continue;
				}
				value += s.person.getLiking(this)*s.person.reputation;
			}

			value += this.reputation*100f;

			return value/10f;
		}

		/*
		 * Only socializing with your vassals.
		 */
		public float getUnderlingSupport() {
			// Same sum, restricted to own subordinates and demense residents.
			float value = 0f;

			List<Slot> contacts = new List<Slot>();

			contacts.AddRange(this.slot.subs);

			if (this.slot.demense != null) {
				foreach (Slot s in this.slot.demense.residents) {
					if (s.person != null) {
						contacts.Add(s);
					}
				}
			}

			foreach (Slot s in contacts) {
				if (s.person == null) {
					continue;
				}
				if (s.person.reputation < 0f) {
					continue;
				}
				if (s.person == this) {
					continue;
				}
				value += s.person.getLiking(this)*s.person.reputation;
			}

			value += this.reputation*100f;

			return value/10f;
		}

		/*
		 * Cascades through factors in defining how much a person likes another on average.
		 */
		public float getLiking(Person other) {
			// Order matters: self gives 0, then the love cheat toward an enthralled target gives
			// 100, then enthralled viewers like fellow enthralled at 100 and others at 0, and
			// suspects get -100 before any stored feeling is read.
			if (other == this) {
				return 0f;
			}
			if (other.enthralled && CheatMenu.love) {
				return 100f;
			}
			if (this.enthralled && !other.enthralled) {
				return 0f;
			}
			if (this.enthralled && other.enthralled) {
				return 100f;
			}
			if (suspects.Contains(other)) {
				return -100f;
			}

			// Otherwise the result sums stored feeling, this person's trait opinions of other,
			// other's flat likingOther, and political agreement, clamped to [-100,100].
			float value = 0f;

			// getRel stores a new relation when none exists, so reading a liking can grow
			// relations.
			value += this.getRel(other).liking;

			foreach (Trait t in this.traits) {
				value += t.getLiking(other);
			}

			foreach (Trait t in other.traits) {
				value += t.likingOther;
			}

			value += this.getLikingFromPolitics(other);

			if (value > 100f) {
				value = 100f;
			}
			if (value < -100f) {
				value = -100f;
			}
			return value;
		}

		public float getLikingFromPolitics(Person other) {
			float value = 0f;

			// Each stance adds 100 times the smaller magnitude, negated when the signs differ,
			// with zero counting as non-positive: 0.4 vs 0.8 adds 40, and 0.4 vs -0.8 adds -40.
			for (int i = 0; i < this.politics.Length; i++) {
				float mult = 100f;
				if ((this.politics[i] > 0f) != (other.politics[i] > 0f)) {
					mult = -100f;
				}
				mult *= System.Math.Min(System.Math.Abs(this.politics[i]), System.Math.Abs(other.politics[i]));

				value += mult;
			}

			if (value > 100f) {
				value = 100f;
			}
			if (value < -100f) {
				value = -100f;
			}
			return value;
		}
		
		/// <summary>
		/// A signed square root: -9 gives -3, and 0 goes through the negative branch and still
		/// yields zero.
		/// </summary>
		public float root(float v) {
			if (v > 0) {
				return Mathf.Sqrt(v);
			}
			v = -v;
			v = Mathf.Sqrt(v);
			v = -v;
			return v;
		}
		
		/*
		 * Initializes if it isn't already and returns the relation, which will be stored if initialized.
		 */
		public RelObj getRel(Person other) {
			RelObj ret = null;
			if (!this.relations.ContainsKey(other)) {
				ret = new RelObj();
				this.relations.Add(other, ret);
			}
			ret = this.relations[other];
			
			return ret;
		}

		/*
		 * Needs to be accessed from UI to give proper name display.
		 */
		public string getRankAndName() {
			// Rank -1 uses the slot's own titles; other ranks index the society's rank tables, so
			// they must lie within those arrays.
			if (this.slot.rank == -1) {
				if (this.isMale) {
					return this.slot.slotTitle + " " + this.personName;
				} else {
					return this.slot.slotTitleF + " " + this.personName;
				}
			} else {
				if (this.isMale) {
                    return this.slot.soc.profile.rankNames[this.slot.rank] + " " + this.personName;
				} else {
                    return this.slot.soc.profile.rankNamesF[this.slot.rank] + " " + this.personName;
				}
			}
		}

		public string getRank() {
			// Unlike getRankAndName, rank -1 here uses the profile's merchant titles, not the
			// slot's titles.
			if (this.slot.rank == -1) {
				if (this.isMale) {
                    return this.slot.soc.profile.merchantTitle;
				} else {
                    return this.slot.soc.profile.merchantTitleF;
				}
			} else {
				if (this.isMale) {
                    return this.slot.soc.profile.rankNames[this.slot.rank];
				} else {
                    return this.slot.soc.profile.rankNamesF[this.slot.rank];
				}
			}
		}

		/// <summary>
		/// The popup appears only for a watched person with graphics on, and cause may be null.
		/// </summary>
		public void die(string cause) {

			if (this.world.graphicsOn && this.world.isWatched(this)) {
				string message = this.getRankAndName() + " has died. ";
				if (cause != null) {
					message += cause;
				}
				this.world.prefabStore.popupMessage(this.world.imageStore.im_blue, this.world.textStore.lookup("DEATH"), message);
			}
			
			// The slot is emptied before its graphic is refreshed below, so the refresh sees no
			// person.
			this.slot.person = null;
			this.dead = true;

			if (this.outer != null) {
				GameObject.Destroy(this.outer.gameObject);
			}
			if (this.slot.outer != null) {
				this.slot.outer.checkData();
			}
		}
	}
}

/*
 * Fills the society view's side panel. Each frame, Update picks a person, the hovered slot's first
 * and then the focal slot's, and populate writes the portrait layers, flag colour, name and a
 * stats text. clear empties the text. populate caches the last person so an unchanged person is
 * not rebuilt every frame, and force overrides that cache. dailyUpdate writes a society summary to
 * topRight when UIMaster enters the focal view or ends a turn.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Code
{
	public class UIPanelFocalSlot : MonoBehaviour
	{
		public Image imLayerA;
		public Image imLayerB;
		public Image imLayerC;
		public Image flag;

		public World world;

		public Text nameBox; //display of key stats and rank?
		public Text mainText; //central display of political views and stats
		public Text topRight; // text in the top right corner, for control/status.
		public Text manaText; //display of mana
		public Text socName; // name of the society, for display

		/// <summary>
		/// Person last drawn; populate skips redraws of the same person unless forced.
		/// </summary>
		public Person lastPerson;
		
		void Start ()
		{
		}
		
		
		void Update ()
		{
			// While a dialog is open, the panel keeps whatever it last showed.
			if (world.ui.blocker != null) { 
				return; 
			}
			
			if (this.world.ui.slotMouseOver != null) {
				if (this.world.ui.slotMouseOver.inner.person != null) {
					this.populate (this.world.ui.slotMouseOver.inner.person, false);
					this.imLayerA.enabled = true;
					this.imLayerB.enabled = true;
					this.imLayerC.enabled = true;
				} else {
					this.clear ();
					this.imLayerA.enabled = false;
					this.imLayerB.enabled = false;
					this.imLayerC.enabled = false;
				}
			} else if (this.world.ui.focalSlot != null && this.world.ui.focalSlot.inner.person != null) {
				this.populate (this.world.ui.focalSlot.inner.person, false);
				this.imLayerA.enabled = true;
				this.imLayerB.enabled = true;
				this.imLayerC.enabled = true;
			} else {
				this.clear ();
				this.imLayerA.enabled = false;
				this.imLayerB.enabled = false;
				this.imLayerC.enabled = false;
			}
			
		}

		public void populate (Person p, bool force)
		{
			// A null person returns without clearing, so the previous text stays; a dead person
			// clears the panel.
			if (force == false && p == this.lastPerson) {
				return;
			}
			if (p == null) {
				return;
			}
			if (p.dead == true) {
				this.clear ();
				return;
			}
			// The focal person, used for the liking breakdown below.
			Person centre = null;
			if (this.world.ui.focalSlot != null && this.world.ui.focalSlot.inner.person != null) {
				centre = this.world.ui.focalSlot.inner.person;
			}
			this.flag.color = p.slot.soc.color;

			this.lastPerson = p;
			if (p.outer != null) {
				imLayerA.sprite = p.outer.layerA.sprite;
				imLayerB.sprite = p.outer.layerB.sprite;
				imLayerC.sprite = p.outer.layerC.sprite;
			}
			
			nameBox.text = p.getRankAndName ();
			this.socName.text = p.slot.soc.getName ();
			
			string txt = string.Empty;

			// Fractions are shown as truncated percentages: 0.456 becomes 45%.
			txt += "\nShadow: " + ( int )(100 * p.shadow) + "%";
			txt += "\nSuspicion: " + ( int )(100 * p.suspicion) + "%";
			txt += "\nEvidence: " + ( int )(100 * p.evidence) + "%";
			
			txt += "\n\nPOLITICS";
			// The sign picks the label and the size picks the strength with strict thresholds:
			// -0.6 gives "Serious" plus the negative label, while exactly 0.5 stays "Moderate".
			for (int a = 0; a < p.politics.Length; a++) {
				string strength = "Unconcerned";
				string pos = Person.politicPositives [a];
				if (p.politics [a] < 0) {
					pos = Person.politicNegatives [a];
				}
				if (Mathf.Abs (p.politics [a]) > 0.1) {
					strength = "Mild";
				}
				if (Mathf.Abs (p.politics [a]) > 0.25) {
					strength = "Moderate";
				}
				if (Mathf.Abs (p.politics [a]) > 0.5) {
					strength = "Serious";
				}
				if (Mathf.Abs (p.politics [a]) > 0.75) {
					strength = "Extreme";
				}
				if (Mathf.Abs (p.politics [a]) > 0.9) {
					strength = "Fanatic";
				}
				txt += "\n   " + strength + " " + pos;
			}
			// Raw values, times 100 and truncated.
			for (int a = 0; a < p.politics.Length; a++) {
				txt += "\n" + Person.politicNames [a] + ": " + ( int )(100 * p.politics [a]);
			}
			
			if (p.traits.Count != 0) {
				txt += "\n\nTRAITS";
				foreach (Trait trait in p.traits) {
					txt += "\n   " + trait.name;
				}
			}
			
			// The breakdown appears only when hovering someone other than the focal person.
			if (centre != null && centre != p) {
				txt += "\n\nLiking towards " + centre.personName;
				txt += "\nTotal: " + ( int )p.getLiking (centre);
				
				// Enthrallment or suspicion replaces the detailed breakdown.
				if (p.enthralled) {
					txt += "\nEnthrallment sets liking.";
				} else if (p.suspects.Contains (centre)) {
					txt += "\nSuspects darkness: -100";
				} else {
					txt += "\nPolitical: " + ( int )p.getLikingFromPolitics (centre);
					
					RelObj rel = p.getRel (centre);
					if (rel.liking != 0) {
						txt += "\nInterpersonal: " + ( int )rel.liking;
					}
					
					// Arrows mark direction: -> is this person's traits toward the focal person,
					// <- is the focal person's traits' likingOther.
					foreach (Trait trait in p.traits) {
						float liking = trait.getLiking (centre);
						if (liking != 0) {
							txt += "\n  -> " + trait.name + "  " + ( int )liking;
						}
					}
					foreach (Trait trait in centre.traits) {
						float liking = trait.likingOther;
						if (liking != 0) {
							txt += "\n  <- " + trait.name + "  " + ( int )liking;
						}
					}
				}
			}
			
			mainText.text = txt;
		}
		
		public void clear ()
		{
			nameBox.text = string.Empty;
			this.socName.text = string.Empty;
			mainText.text = string.Empty;
			lastPerson = null;
		}

		/// <summary>
		/// Shows election and vote countdowns as remaining/total, with the vote line depending on
		/// whether a vote is open.
		/// </summary>
		public void dailyUpdate (Society soc)
		{
			string txt = string.Empty;
			txt += "Day " + soc.world.map.day;
			if (soc.policy_hasElections == true) {
				txt += "\nDays till election " + soc.daysTillElection + "/" + soc.daysBetweenElections;
				txt += "\nFor rank " + soc.rankNames [soc.electionRank];
			} else {
				txt += "\nNo elections";
			}
			if (soc.currentVote != null) {
				txt += "\nDays till vote resolved: " + soc.daysTillVotingResolved + "/" + soc.daysForVoting;
			} else {
				txt += "\nDays till next vote called: " + soc.daysTillVoteCalled + "/" + soc.daysBetweenVoting;
			}
			txt += "\nShadowed characters: " + soc.data_nInfected + "/" + soc.data_nPeople;
			txt += "\nRebellion: " + ( int )(soc.insurrection * 100) + "%";			
			
			if (soc.offensiveTarget != null) {
				txt += "\nOffensive: " + soc.offensiveTarget.getName ();
			} else {
				txt += "\nOffensive: Not set";
			}
			if (soc.defensiveTarget != null) {
				txt += "\nDefensive: " + soc.defensiveTarget.getName ();
			} else {
				txt += "\nDefensive: Not set";
			}

			txt += "\nMilitary Posture: " + Society.militaryPostureNames [soc.policy_militaryPosture];

			// For each war, lists the first opponent: the first victim when this society attacks,
			// otherwise the first attacker.
			List<War> wars = soc.map.globalDiplomacy.getWarsForSociety (soc);
			if (wars.Count > 0) {
				txt += "\nOngoing wars:";
				foreach (War war in wars) {
					if (war.attackers.Contains (soc)) {
						txt += "\n  " + war.victims[0].getName();
					} else {
						txt += "\n  " + war.attackers[0].getName();
					}
				}
			}

			this.topRight.text = txt;
		}
	}
}

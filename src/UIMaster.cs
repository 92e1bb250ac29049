/*
 * Runs the game's screen modes and input. A state value decides which of the five canvases are
 * shown. Each frame, Update reads the mouse and sends clicks either to the society slot view or to
 * the world map. The b-prefixed button handlers first refuse to act while world.turnLock is set or
 * a blocker dialog is up, then switch state or open a popup. Popups go through addBlocker, which
 * keeps one dialog active and queues the rest hidden. removeBlocker destroys a dialog, promotes
 * the next one and refreshes slot data. Only the setState methods assign state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Code
{
	public class UIMaster : MonoBehaviour
	{
		/// <summary>
		/// Society shown in the slot view; bSocialView chooses it, and bCallVote falls back to the
		/// focal slot's society when it is null.
		/// </summary>
		public Society focalSociety;
		/// <summary>
		/// Slot the society view is centred on; set by clicks, bFindAgent, bSocialView and
		/// setStateSlotFocal, and read by Update to decide which buttons show.
		/// </summary>
		public GraphicalSlot focalSlot;
		/// <summary>
		/// Slot under the cursor; Update sends clicks to it, and UIPanelFocalSlot shows its person
		/// ahead of the focal slot's.
		/// </summary>
		public GraphicalSlot slotMouseOver;

		/// <summary>
		/// Assigned only by the setState methods; setStateMainMenu copies the old value into
		/// prevState first.
		/// </summary>
		public StateValue state;
		public StateValue prevState;

		public Button buttonEndTurn;
		public Button buttonMainMenu;
		public Button buttonCancelSelect;
		public Button buttonTakeAction;
		public Button buttonInterpersonal;
		public Button buttonDark;
		public Button buttonFindAgent;
		public Button buttonTakeWorldAction;
		public Button buttonSocietalView;
		public Button buttonRitualAction;
		public Button buttonCallVote;
		public Button buttonChangeCity;
		public Button buttonContinue;

		public Canvas canvasSelect;
		public Canvas canvasMajorButtons;
		public Canvas canvasMainMenu;
		public Canvas canvasFocalUI;
		public Canvas canvasWorldUI;

		public Text selectPrompt;

		public UIPanelFocalSlot uiFocalSlot;
		public UIMapCanvas hexViewSidebar;

		/// <summary>
		/// Dialogs waiting their turn, kept inactive and shown first-in first-out once blocker is
		/// clear.
		/// </summary>
		public List<GameObject> blockerQueue;
		/// <summary>
		/// The one dialog now active; while it is non-null, Update and every guarded button handler
		/// ignore input.
		/// </summary>
		public GameObject blocker;

		/// <summary>
		/// Set by setStateSelect; in STATE_SELECT_PERSON it decides which slots can be picked and
		/// accepts the pick.
		/// </summary>
		public SelectionClient selectionClient;

		public GraphicalMap map;
		public World world;

		/// <summary>
		/// Frames left before the mouse is read again; a slot click sets it to 25 so a held button
		/// does not fire every frame.
		/// </summary>
		public int clickLock = 0;

		public enum StateValue
		{
			STATE_INITIAL,
			STATE_FOCALSLOT,
			STATE_SELECT_PERSON,
			STATE_MAIN_MENU,
			STATE_WORLD,
			STATE_BACKGROUND,
		}

		/// <summary>
		/// The queue is created before the menu opens. After setStateMainMenu, state is
		/// STATE_MAIN_MENU and prevState holds the enum default STATE_INITIAL.
		/// </summary>
		void Start ()
		{
			blockerQueue = new List<GameObject> ();
			setStateMainMenu ();
			
		}

		void Update ()
		{
			bool settlementSelected, canCallVote;

			// On the menu, only the first button's label changes: "Continue" once the world has a
			// map, "New Game" before that. All input handling below is skipped.
			if (this.state == StateValue.STATE_MAIN_MENU || this.state == StateValue.STATE_INITIAL) {
				if (world.map != null) {
					this.buttonContinue.GetComponentInChildren<Text> ().text = "Continue";
				}
				else {
					this.buttonContinue.GetComponentInChildren<Text> ().text = "New Game";
				}
				return;
			}

			// fail-safe
			if (this.state == StateValue.STATE_BACKGROUND) {
				// With every canvas hidden and no dialog left, this returns to the main menu so
				// the player is not left on a blank screen.
				if (this.blocker == null) {
					this.setStateMainMenu ();
				}
				if (world.map == null) {
					return;
				}
			} 


			// Turn processing and open dialogs both stop all per-frame input and button refreshes.
			if (world.turnLock == true) {
				return;
			}
			
			if (blocker != null) { 
				return; 
			} // block out input while dialog boxes are up!
			
			// Reached only when no dialog is active, so the head of the queue is shown here.
			if (blockerQueue.Count > 0) {
				checkBlockerQueue ();
			}
			
			// Call Vote shows when the focal society's top slot, or any slot in top.subs, holds an
			// enthralled person; for example, one enthralled sub is enough.
			canCallVote = false;
			
			if (this.focalSlot != null) {
				if (focalSlot.inner.soc.top.person != null && focalSlot.inner.soc.top.person.enthralled == true) {
					canCallVote = true;
				}
				foreach (Slot slot in focalSlot.inner.soc.top.subs) {
					if (slot.person != null && slot.person.enthralled == true) {
						canCallVote = true;
					}
				}
			}
			this.buttonCallVote.gameObject.SetActive (canCallVote);
			
			// Take Action needs a person and at least 1 mana; Interpersonal needs that person to
			// be enthralled.
			this.buttonTakeAction.gameObject.SetActive (this.focalSlot != null && this.focalSlot.getPerson () != null && world.overmind.mana >= 1);
			
			this.buttonInterpersonal.gameObject.SetActive (this.focalSlot != null && this.focalSlot.getPerson () != null && this.focalSlot.getPerson ().enthralled);
			
			// Mana is truncated for display, so 3.7 shows as "Power: 3".
			this.uiFocalSlot.manaText.text = "Power: " + ( int )world.overmind.mana;
			
			{
				int mouseButton = -1;
				// While clickLock counts down, mouseButton stays -1, so no button is reported as
				// pressed. The map in STATE_WORLD is still called every frame, with -1.
				if (clickLock <= 0) {
					if (Input.GetMouseButton (0)) {
						mouseButton = 0;
					} else if (Input.GetMouseButton (1)) {
						mouseButton = 1;
					}
				} else {
					clickLock--;
				}
				
				if (this.state == StateValue.STATE_FOCALSLOT || this.state == StateValue.STATE_SELECT_PERSON) {
					// Trace: a click sets clickLock to 25; the next 25 frames each decrement it
					// and report -1, and the frame after that reads the mouse again.
					if (this.slotMouseOver != null && clickLock <= 0) {
						if (mouseButton == 0) {
							clickLock = 25;
							clickLeftSlot (this.slotMouseOver);
						}
						if (mouseButton == 1) {
							clickLock = 25;
							clickRightSlot (this.slotMouseOver);
						}
					}
					
					// Needs only mana above 0, so with 0.5 mana the dark button shows while Take
					// Action (needs 1) stays hidden.
					this.buttonDark.gameObject.SetActive (this.map.map.overmind.mana > 0 && this.focalSlot.getPerson () != null);
				} else if (this.state == StateValue.STATE_WORLD) {
					// The map gets the cursor every frame, including mouseButton -1 while
					// clickLock runs.
					this.map.mouseClick (Input.mousePosition, mouseButton);
					
					this.buttonTakeWorldAction.gameObject.SetActive (false); // already provided in side bar
					// Each button below adds its own checks on top of a selected settlement.
					settlementSelected = (this.map.selectedHex != null && this.map.selectedHex.settlement != null);
					this.buttonRitualAction.gameObject.SetActive (settlementSelected && this.map.selectedHex.settlement is RitualSource && ( (RitualSource)this.map.selectedHex.settlement).ritualPossible ());
					this.buttonSocietalView.gameObject.SetActive (settlementSelected && this.map.selectedHex.settlement.lordSlot != null);
					this.buttonChangeCity.gameObject.SetActive (settlementSelected && this.map.selectedHex.settlement.lordSlot != null && this.map.selectedHex.settlement.lordSlot.person != null && this.map.selectedHex.settlement.lordSlot.person.enthralled);
					
					// The select prompt shows while the map holds a selection client, such as the
					// one bMoveCity installs; bCancelSelect clears it.
					this.canvasSelect.enabled = (this.map.map.selectionClient != null);
					
				}
			}
			
		}

		/// <summary>
		/// The first dialog becomes active as passed in. Later ones are deactivated and queued
		/// behind it.
		/// </summary>
		public void addBlocker (GameObject block)
		{
			if (this.blocker == null) {
				this.blocker = block;
			} else {
				this.blockerQueue.Add (block);
				block.SetActive (false);
			}
		}

		/// <summary>
		/// Promotes the oldest queued dialog, but only when none is active.
		/// </summary>
		public void checkBlockerQueue ()
		{
			if (this.blocker == null && this.blockerQueue.Count > 0) {
				GameObject obj = this.blockerQueue [0];
				this.blockerQueue.RemoveAt (0);
				obj.SetActive (true);
				this.blocker = obj;
			} 
		}

		/// <summary>
		/// Destroys the dialog whether it is active or still queued; an unknown object is left
		/// alone, though the slot refresh below still runs.
		/// </summary>
		public void removeBlocker (GameObject block)
		{
			if (this.blocker == block) {
				Destroy (block);
				// With an empty queue, blocker keeps pointing at the destroyed object; Unity's
				// overloaded equality makes it compare equal to null once destruction completes,
				// which reopens input.
				if (this.blockerQueue.Count > 0) {
					GameObject obj = this.blockerQueue [0];
					this.blockerQueue.RemoveAt (0);
					obj.SetActive (true);
					this.blocker = obj;
				}
			} else if (this.blockerQueue.Contains (block)) {
				Destroy (block);
				this.blockerQueue.Remove (block);
			}

			// Refreshes the data of every slot in the focal society so the view matches the world
			// after the dialog.
			if (this.focalSlot != null) {
				checkAllSlotData (this.focalSlot);
				foreach (Slot slot in focalSlot.inner.soc.allSlots) {
					slot.outer.checkData ();
				}
			}

		}

		/// <summary>
		/// Refreshes the target's society, then makes the hovered slot focal and centres it. In
		/// focal state nothing moves if it is already focal; in select state it is always
		/// recentred.
		/// </summary>
		public void clickLeftSlot (GraphicalSlot target)
		{
			checkAllSlotData (target);
			if (this.state == StateValue.STATE_FOCALSLOT) {
				if (this.slotMouseOver != this.focalSlot) {
					this.focalSlot = this.slotMouseOver;
					this.focalSlot.centre ();
				} 
			} else if (this.state == StateValue.STATE_SELECT_PERSON) {
				this.focalSlot = this.slotMouseOver;
				this.focalSlot.centre ();
			}
		}

		/// <summary>
		/// Right-click does nothing in the focal view. In select state, a selectable slot goes to
		/// the client, and when the client reports done, the view returns to the current focal
		/// slot.
		/// </summary>
		public void clickRightSlot (GraphicalSlot target)
		{
			if (this.state == StateValue.STATE_FOCALSLOT) {
				return;
			} else if (this.state == StateValue.STATE_SELECT_PERSON) {
				
				if (this.isSelectable (target) == true) {
					bool done = this.selectionClient.select (target.inner);
					if (done == true) {
						this.setStateSlotFocal (this.focalSlot);
					}
				}
			}
		}


		public void checkAllSlotData (GraphicalSlot slot)
		{
			foreach (Slot sl in slot.inner.soc.allSlots) {
				sl.outer.checkData ();
			}
		}

		/// <summary>
		/// Throws on null. The map is purged on every call, but if the view is already focal
		/// nothing else happens. Calling it with a different slot in that state leaves focalSlot
		/// unchanged.
		/// </summary>
		public void setStateSlotFocal (GraphicalSlot slot)
		{
			if (slot == null) {
				throw new System.Exception ("No target set for focal slot");
			}

			this.map.purge ();

			if (this.state != StateValue.STATE_FOCALSLOT) {
				this.state = StateValue.STATE_FOCALSLOT; 

				this.focalSlot = slot;

				this.canvasSelect.enabled = false;
				this.canvasMajorButtons.enabled = true;
				this.canvasFocalUI.enabled = true;
				this.canvasMainMenu.enabled = false;
				this.canvasWorldUI.enabled = false;

				this.map.selector.SetActive (false);

				this.focalSlot.centre ();
				this.uiFocalSlot.dailyUpdate (this.focalSlot.inner.soc);
			} 
		}

		/// <summary>
		/// Unlike setStateSlotFocal, this always resets state. The focal canvas stays on so slots
		/// remain clickable, while the major buttons are hidden.
		/// </summary>
		public void setStateSelect (SelectionClient client)
		{
			this.map.purge ();
			this.state = StateValue.STATE_SELECT_PERSON;

			this.selectionClient = client;
			this.selectPrompt.text = client.getPrompt ();

			this.canvasSelect.enabled = true;
			this.canvasMajorButtons.enabled = false;
			this.canvasFocalUI.enabled = true;
			this.canvasMainMenu.enabled = false;
			this.canvasWorldUI.enabled = false;

			this.map.selector.SetActive (false);

			this.focalSlot.centre ();
		}

		public void setStateMainMenu ()
		{
			this.prevState = this.state;
			this.state = StateValue.STATE_MAIN_MENU;
			this.canvasMajorButtons.enabled = false;
			this.canvasSelect.enabled = false;
			this.canvasFocalUI.enabled = false;
			this.canvasMainMenu.enabled = true;
			this.canvasWorldUI.enabled = false;
			this.map.selector.SetActive (false);

			// Hides the focal society's slots so they do not draw over the menu.
			if (this.focalSlot != null) {
				foreach (GraphicalSlot slot in this.focalSlot.inner.soc.slots()) {
					slot.visible = false;
				}
			}
		}

		/// <summary>
		/// Centres on the focal slot's demense and unbinds the slots of both the focal slot's
		/// society and focalSociety before the map loads.
		/// </summary>
		public void setStateWorldMap ()
		{
			this.state = StateValue.STATE_WORLD;
			
			this.canvasFocalUI.enabled = false;
			this.canvasSelect.enabled = false;
			this.canvasMajorButtons.enabled = false;
			this.canvasMainMenu.enabled = false;
			this.canvasWorldUI.enabled = true;

			Settlement centreOn = null;

			if (this.focalSlot != null) {
				centreOn = this.focalSlot.inner.demense;
				this.focalSlot.inner.soc.unbindAllSlots ();
			}
			if (this.focalSociety != null) {
				focalSociety.unbindAllSlots ();
			}

			if (centreOn != null) {
				this.map.panTo (centreOn.hex.x, centreOn.hex.y);
				this.map.selectedHex = centreOn.hex;
			}
			
			// Loads around the map's focalX/focalY, read after panTo runs.
			this.map.loadArea (this.map.focalX, this.map.focalY);

			this.world.graphicalMap.checkArmyGraphics ();

			this.hexViewSidebar.setTopRight (this.world);
			if (this.map.selectedHex != null) {
				this.hexViewSidebar.setToHex (this.map.selectedHex);
			}
		}

		/// <summary>
		/// Hides all canvases and clears the map; Update falls back to the main menu once no dialog
		/// remains.
		/// </summary>
		public void setStateBackground ()
		{
			this.state = StateValue.STATE_BACKGROUND;
			this.canvasFocalUI.enabled = false;
			this.canvasSelect.enabled = false;
			this.canvasMajorButtons.enabled = false;
			this.canvasMainMenu.enabled = false;
			this.canvasWorldUI.enabled = false;
			this.map.selector.SetActive (false);
			this.map.purge ();
		}




		public bool isSelectable (GraphicalSlot slot)
		{
			return this.selectionClient.canSelect (slot.inner);
		}

		/// <summary>
		/// Every guarded handler starts with the same two checks: nothing while a turn is
		/// processing or a dialog is open.
		/// </summary>
		public void bMainMenu ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			this.setStateMainMenu ();
		}

		public void bCancelSelect ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			// On the world map, cancelling only drops the map's selection client. Elsewhere, the
			// slot selection is cancelled and the view returns to the focal slot, or to the
			// society's top slot when none is set.
			if (this.state == StateValue.STATE_WORLD) {
				this.map.map.selectionClient = null;
				this.map.checkAllData ();
				return;
			}
			if (this.selectionClient != null) {
				this.selectionClient.cancel ();
				this.selectionClient = null;
			}
			if (this.focalSlot != null) {
				this.setStateSlotFocal (this.focalSlot);
			} else {
				this.setStateSlotFocal (this.focalSociety.top.outer);
			}
		}

		/// <summary>
		/// Cycles through enthralled people in allSlots order. With candidates [A,B,C]: focal B
		/// goes to C, focal C wraps to A, and a focal slot that is not a candidate goes to A. With
		/// one candidate it stays put.
		/// </summary>
		public void bFindAgent ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			List<Slot> candidates = new List<Slot> ();
			foreach (Slot slot in this.focalSlot.inner.soc.allSlots) {
				if (slot.person != null && slot.person.enthralled) {
					candidates.Add (slot);
				}
			}
			// Shows a news dialog instead when nobody in the society is enthralled.
			if (candidates.Count == 0) {
				string sub = "This society has no marked individuals.";
				PopupNews news = this.world.prefabStore.getNews (sub); 
				this.addBlocker (news.gameObject);
				return;
			}
			
			int ind = 0;
			if (candidates.Contains (this.focalSlot.inner)) {
				ind = candidates.IndexOf (this.focalSlot.inner) + 1;
				if (ind >= candidates.Count) {
					ind = 0;
				}
			}
			this.focalSlot = candidates [ind].outer;
			this.focalSlot.centre ();
		}

		public void bFindAgentSociety ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			
			// Target stays null unless the selected hex's lord is enthralled.
			Person target = null;
			if (this.map.selectedHex != null && this.map.selectedHex.settlement != null && this.map.selectedHex.settlement.lordSlot != null && this.map.selectedHex.settlement.lordSlot.person != null && this.map.selectedHex.settlement.lordSlot.person.enthralled) {
				target = this.map.selectedHex.settlement.lordSlot.person;
			}

			List<Person> candidates = this.world.getAllEnthralled ();
			if (candidates.Count == 0) {
				PopupNews news = this.world.prefabStore.getNews ("No lords are currently enthralled"); 
				this.addBlocker (news.gameObject);
				return;
			}
			
			// IndexOf(null) is -1, so with no enthralled lord selected the cycle starts at index
			// 0.
			int ind = candidates.IndexOf (target);
			ind++;
			if (ind >= candidates.Count) {
				ind = 0;
			}
			Person person = candidates [ind];
			
			// The hex is chosen in order: the person's demense, then their society's capital, then
			// the current hex, and only if none is selected, grid cell [0,0].
			if (person.slot.demense != null) {
				this.map.selectedHex = person.slot.demense.hex;
			} else if (person.slot.soc.capital != null) {
				this.map.selectedHex = person.slot.soc.capital.hex;
			} else if (this.map.selectedHex == null) { // sometimes it might be okay to leave it as the current hex
				this.map.selectedHex = this.map.map.grid [0, 0];
			}
			
			this.hexViewSidebar.setToHex (this.map.selectedHex);
			this.map.panTo (this.map.selectedHex.x, this.map.selectedHex.y);
		}
		
		
		/// <summary>
		/// Opens an action popup for the focal slot's person, as do the two handlers after it.
		/// </summary>
		public void bTakeAction ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			PopupPersonActions acts = this.world.prefabStore.getPersonActions (this.focalSlot.inner.person);
			this.addBlocker (acts.gameObject);
		}
		
		
		public void bInterpersonal ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			PopupInterpersonalActions acts = this.world.prefabStore.getInterpersonalActions (this.focalSlot.inner.person);
			this.addBlocker (acts.gameObject);
		}
		
		public void bDarkActs ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			PopupDarkActions dark = this.world.prefabStore.getDarkActions (this.focalSlot.inner.person);
			this.addBlocker (dark.gameObject);
		}

		public void bEndTurn ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			
			// Advances the world a turn, then refreshes whichever view is open.
			this.world.turnTick (); 
			
			if (this.state == StateValue.STATE_FOCALSLOT) {
				if (this.focalSlot != null) {
					this.checkAllSlotData (this.focalSlot);
				}
				this.focalSlot.centre ();
				this.uiFocalSlot.dailyUpdate (this.focalSlot.inner.soc);
				// Forced so the same lastPerson is redrawn with the new turn's values.
				this.uiFocalSlot.populate (this.uiFocalSlot.lastPerson, true);
			} else if (this.state == StateValue.STATE_WORLD) {
				this.world.graphicalMap.checkArmyGraphics ();
				if (this.map.selectedHex != null) {
					this.hexViewSidebar.setToHex (this.map.selectedHex);
				}
				this.hexViewSidebar.setTopRight (this.world);
			}
		}

		public void bCallVote ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			
			// Falls back to the focal slot's society; with neither set, a news dialog reports it.
			if (this.focalSociety == null) {
				if (this.focalSlot != null) {
					this.focalSociety = this.focalSlot.inner.soc;
				} else {
					PopupNews news = this.world.prefabStore.getNews ("Some manner of error. No focal society set"); 
					this.addBlocker (news.gameObject);
					return;
				}
			}
			PopupAddVote call = this.world.prefabStore.getCallVote (this.focalSociety);
			this.addBlocker (call.gameObject);
		}

		/// <summary>
		/// Each failed check shows a news dialog. Since no dialog is open on entry, that news
		/// becomes the blocker and any vote display opened after it waits in the queue.
		/// </summary>
		public void bVoting ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			
			if (this.focalSlot.inner.soc.currentVote == null) {
				PopupNews news = this.world.prefabStore.getNews ("There is no issue currently being put to a vote."); 
				this.addBlocker (news.gameObject);
				return;
			}
			if (this.focalSlot.inner.person == null) {
				PopupNews news = this.world.prefabStore.getNews ("Currently targetted slot has no person, so cannot vote."); 
				this.addBlocker (news.gameObject);
				return;
			}
			if (this.focalSlot.inner.soc.currentVote.voters.Contains (this.focalSlot.inner.person) == false) {
				PopupNews news = this.world.prefabStore.getNews ("Currently targetted slot is not a part of this vote."); 
				this.addBlocker (news.gameObject);
				GraphicalVote gvote = this.world.prefabStore.getGraphicalVote (this.focalSlot.inner.soc.currentVote, null);
				this.addBlocker (gvote.gameObject);
				return;
			}
			if (this.focalSlot.inner.person.enthralled == false) {
				PopupNews news = this.world.prefabStore.getNews ("The targetted person is not marked, so you cannot vote through them."); 
				this.addBlocker (news.gameObject);
				GraphicalVote gvote = this.world.prefabStore.getGraphicalVote (this.focalSlot.inner.soc.currentVote, null);
				this.addBlocker (gvote.gameObject);
				return;
			}
			
			// Only the main enthralled person is passed to the vote display; for anyone else it
			// opens with no person.
			if (this.focalSlot.inner.person == this.map.map.mainEnthralled) {
				GraphicalVote gvote = this.world.prefabStore.getGraphicalVote (this.focalSlot.inner.soc.currentVote, this.focalSlot.inner.person);
				this.addBlocker (gvote.gameObject);
			} else {
				string append = "(None presently, wait a turn)";
				if (this.map.map.mainEnthralled != null) {
					append = "(" + this.map.map.mainEnthralled.getRankAndName () + ")";
				}
				PopupNews news = this.world.prefabStore.getNews ("This is not your primary enthralled character " + append + ", so they will vote based on politics, but can be asked to match the vote of your primary"); 
				this.addBlocker (news.gameObject);
				GraphicalVote gvote = this.world.prefabStore.getGraphicalVote (this.focalSlot.inner.soc.currentVote, null);
				this.addBlocker (gvote.gameObject);
			}
			
		}
		
		public void bWorldMap ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			this.setStateWorldMap ();
		}
		
		public void bSocialView ()
		{
			if (world.turnLock == true) {
				return;
			}
			if (this.blocker != null) {
				return;
			}
			// Takes the society from the selected hex's lord; otherwise it keeps focalSociety, or,
			// when that is null, uses the first Society in world.societies.
			Slot centre = null;
			if (this.world.map.outer.selectedHex != null) {
				Hex hex = this.world.map.outer.selectedHex;
				if (hex.settlement != null && hex.settlement.lordSlot != null) {
					this.focalSociety = hex.settlement.lordSlot.soc;
					centre = hex.settlement.lordSlot;
				}
			}
			if (this.focalSociety == null) {
				foreach (SocialGroup soc in this.world.societies) {
					if (soc is Society) {
						this.focalSociety = (Society )soc;
						break;
					}
				}
			}
			this.focalSociety.bindAllSlots ();
			
			// An existing focalSlot is kept; a new one prefers the selected lord's slot when it
			// belongs to the chosen society, else the top slot.
			if (this.focalSlot == null) {
				if (centre != null && centre.soc == this.focalSociety) {
					this.focalSlot = centre.outer;
				} else {
					this.focalSlot = this.focalSociety.top.outer;
				}
			}
			
			this.setStateSlotFocal (this.focalSlot);
		}
		
		/// <summary>
		/// Opens the hex action popup for the selected hex; does nothing with no hex selected.
		/// </summary>
		public void bWorldAction ()
		{
			Hex hex = this.map.selectedHex;
			if (hex == null) {
				return;
			}
			
			PopupHexActions phex = this.world.prefabStore.getHexActions (this.map.selectedHex);
			this.addBlocker (phex.gameObject);
		}
		
		/// <summary>
		/// Builds a ritual option list for the selected hex and shows it as a button stack.
		/// </summary>
		public void bRitualAction ()
		{
			MultioptionRitual mo = new MultioptionRitual ();
			mo.setTo (this.world.map.outer.selectedHex);
			PopupButtonStack pbs = this.world.prefabStore.getButtonStack (mo);
			this.addBlocker (pbs.gameObject);
		}
		
		/// <summary>
		/// Installs a map selection client that swaps the selected lord with a picked subordinate.
		/// Update then shows the select canvas while the client is set.
		/// </summary>
		public void bMoveCity ()
		{
			if (this.map.selectedHex == null || this.map.selectedHex.settlement == null || this.map.selectedHex.settlement.lordSlot == null) {
				return;
			}
			MapSelectionChangeCity change = new MapSelectionChangeCity ();
			change.alterer = this.map.selectedHex.settlement.lordSlot;
			this.selectPrompt.text = "Select subordinate to switch with";
			this.map.map.selectionClient = change;
			change.map = this.map.map;
			change.setPermissionSet (change.alterer);
			this.map.checkAllData ();
		}

	}
}

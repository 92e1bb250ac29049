/*
 * Lets a lord trade cities with a lord under them, chosen by clicking a city on the map.
 * setPermissionSet collects the allowed lords, applicable accepts only city hexes whose lord is
 * among them, and receiveResponse swaps the demense and lordSlot links, refreshes map data and
 * clears the map's selection client.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code {
	/*
	 * Changes the location of someone.
	 * Swaps their locations.
	 */
	public class MapSelectionChangeCity : MapSelectionClient {
		
		public Slot alterer;
		public HashSet<Slot> permissionSet = new HashSet<Slot>();

		public Map map;

		public void setPermissionSet(Slot master) {
			this.addToPermissionSet(master);
		}

		/// <summary>
		/// Walks the sub tree depth-first, adding every slot below master at any depth; master
		/// itself is not added.
		/// </summary>
		private void addToPermissionSet(Slot master) {
			foreach (Slot sub in master.subs) {
				permissionSet.Add(sub);
				this.addToPermissionSet(sub);
			}
		}

		/*
		 * The selected city must be held by a lord under the alterer's command.
		 */
		bool MapSelectionClient.applicable(Hex hex) {
			if (hex.settlement == null) {
				return false;
			}
			if (!(hex.settlement is City)) {
				return false;
			}
			if (hex.settlement.lordSlot == null) {
				return false;
			}
			return permissionSet.Contains(hex.settlement.lordSlot);
		}

		void MapSelectionClient.receiveResponse(Hex hex) {
			if (hex.settlement == null) {
				return;
			}
			if (!(hex.settlement  is City)) {
				return;
			}
			if (hex.settlement.lordSlot == null) {
				return;
			}
			// The alterer's old demense is saved first, because the next steps overwrite both
			// sides of the link.
			Settlement swap = alterer.demense;
			City city = (City)hex.settlement;
			Slot tempLord = city.lordSlot;
			alterer.demense = city;
			city.lordSlot = alterer;
			// If the alterer held no demense, the displaced lord ends with none and no settlement
			// is pointed back at them.
			tempLord.demense = swap;
			if (swap != null) {
				swap.lordSlot = tempLord;
			}

			map.outer.checkAllData();


			map.selectionClient = null;
		}
	}
}

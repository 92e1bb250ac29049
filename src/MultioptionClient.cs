using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code {
	/*
	 * Handles interface for generic multioption.
	 * Inserted into the ui by other calls.
	 */
	public abstract class MultioptionClient {

		/// <summary>
		/// The lists are parallel: entries at one index describe one option, and takeResponse gets
		/// that index.
		/// </summary>
		public abstract List<Sprite> images();
		public abstract List<string> words();
		public abstract List<string> costs();
		public abstract void takeResponse(int id);
	}
}

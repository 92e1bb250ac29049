/*
 * Turns the ritual source on a hex into a flat list of options for the multioption UI. setTo
 * appends one entry per image the source offers, keeping five parallel lists, and takeResponse
 * maps the chosen UI index back to that source and its local option index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code {
	/*
	 * Handles interface for choosing rituals.
	 */
	public class MultioptionRitual : MultioptionClient {

		//State variables.
		List<Sprite> imgs = new List<Sprite>();
		List<string> descs = new List<string>();
		List<string> times = new List<string>();
		List<RitualSource> sources = new List<RitualSource>();
		List<int> localIndices = new List<int>();

		public void setTo(Hex hex) {
			if (hex.settlement != null && hex.settlement is RitualSource) {
				RitualSource source = (RitualSource)hex.settlement;
				
				List<Sprite> ims = source.getImages();
				List<string> des = source.getDescs();
				List<string> tim = source.getCosts();

				// The image count drives the loop, and descs and costs are read at the same index.
				for (int i = 0; i < ims.Count; i++) {
					imgs.Add(ims[i]);
					descs.Add(des[i]);
					times.Add(tim[i]);
					sources.Add(source);
					localIndices.Add(i);
				}
			}
		}
		
		public override List<Sprite> images() {
			return imgs;
		}
		
		public override List<string> words() {
			return descs;
		}

		public override List<string> costs() {
			return times;
		}
		
		public override void takeResponse(int id) {
			sources[id].takeResponse(localIndices[id]);
		}
	}
}

/*
 * Shows or hides a person's three sprite layers each frame to match the visibility of the slot's
 * outer view.
 */
using UnityEngine;

namespace Assets.Code
{
	public class GraphicalPerson : MonoBehaviour 
	{
		public World             world;

		public SpriteRenderer    layerA;
		public SpriteRenderer    layerB;
		public SpriteRenderer    layerC;

		public Person            inner;

		// Use this for initialization
		void Start() {		
		
		}
		
		// Update is called once per frame
		void Update() 
		{
			if( layerA == null )
			{
				// If the layers were not wired up, the first three SpriteRenderers on this object
				// and its children are used; fewer than three throws.
				SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
				layerA = sprites[0];
				layerB = sprites[1];
				layerC = sprites[2];

				Debug.Log( "Flaw in default person sprite setup. Correcting" );
			}

			layerA.enabled = inner.slot.outer.visible;
			layerB.enabled = inner.slot.outer.visible;
			layerC.enabled = inner.slot.outer.visible;
		}
	}
}

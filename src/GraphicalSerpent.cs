/*
 * Draws a serpent as a chain of base-hex sprites, one per segment, placed over the hex views that
 * the segments occupy. The chain is built once, on the first Update that has a serpent set, sized
 * from serpent.length. Each later frame shows, textures, positions and rotates each piece, and
 * hides any piece whose hex has no view.
 */
using UnityEngine;


namespace Assets.Code
{
	public class GraphicalSerpent : MonoBehaviour {
		
		public Fauna_Serpent serpent;
		public bool nonGenerated = true;
		
		public PopupBaseHex[] images;
		
		public World world;
		
		public GraphicalSerpent () {
		
		}
	
		public void Update() {
			
			if( serpent == null ) return;
			
			if( nonGenerated ) 
			{
				nonGenerated = false;
				images = new PopupBaseHex[serpent.length];
				
				for( int i = 0; i < images.Length; i++ )
				{
					images[i] = world.prefabStore.getBaseHex();
					images[i].sprite.sprite = world.textureStore.unit_worm;
				}
			}
			
			for( int i = 0; i < images.Length; i++ )
			{
				if( serpent.hexes[i].getOuter() != null ) 
				{
					images[i].gameObject.SetActive( true );
				
					// Image codes outside 0 to 7 keep the previous sprite, which is initially the
					// worm sprite.
					if( serpent.images[i] > -1 && serpent.images[i] < 8 )
					{
						images[i].sprite.sprite = world.textureStore.f_snake[serpent.images[i]];
					}
					
					images[i].sprite.transform.position = serpent.hexes[i].getOuter().transform.position + new Vector3( 0.0f, 0.0f, -0.1f );
					
					// Angle codes map to 60-degree steps starting at 180: 0 is 180, 3 is 0 and 5
					// is 120; any other code keeps the last rotation.
					if( serpent.angles[i] == 0 )
						images[i].sprite.transform.localEulerAngles = new Vector3( 0, 0, 180 );
					else if( serpent.angles[i] == 1 )
						images[i].sprite.transform.localEulerAngles = new Vector3( 0, 0, 240 );
					else if( serpent.angles[i] == 2 )
						images[i].sprite.transform.localEulerAngles = new Vector3( 0, 0, 300 );
					else if( serpent.angles[i] == 3 )
						images[i].sprite.transform.localEulerAngles = new Vector3( 0, 0, 0 );
					else if( serpent.angles[i] == 4 )
						images[i].sprite.transform.localEulerAngles = new Vector3( 0, 0, 60 );
					else if( serpent.angles[i] == 5 )
						images[i].sprite.transform.localEulerAngles = new Vector3( 0, 0, 120 );
				}
				else
				{
					images[i].gameObject.SetActive( false );
				}
			}
		}
	}
}

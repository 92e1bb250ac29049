/*
 * Draws and scrolls the world map as a window of GraphicalHex sprites over the Map grid. Update
 * turns keys and screen-edge mouse positions into fractional focal coordinates. Whenever the
 * whole-cell focal point changes, loadArea builds missing sprites around it, destroys those that
 * fell outside, refreshes the rest, and the container transform then eases toward the target
 * position loc. hexSprites and loadedSprites are two views of the same loaded set and are kept in
 * step by loadArea and purge. Clicks are resolved by getHexUnderMouse, which relies on the cell
 * size measured during loadArea.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



namespace Assets.Code
{
	public class GraphicalMap : MonoBehaviour
	{
		public World              world;

		public UIMaster           ui;
		public Camera 			  outerCamera;

		public PrefabStore        prefabStore;

		/// <summary>
		/// Every loaded hex sprite, also reachable through hexSprites; used for refresh and
		/// eviction.
		/// </summary>
		public LinkedList<GraphicalHex> loadedSprites = new LinkedList<GraphicalHex>();
		/// <summary>
		/// Scratch list for eviction, since loadedSprites cannot be changed while it is being
		/// enumerated.
		/// </summary>
		public List<GraphicalHex> rems = new List<GraphicalHex>();

		public GraphicalHex[,]    hexSprites;

		public int                sizeX;
		public int                sizeY;

		/// <summary>
		/// World units between columns and between rows; odd rows shift by half a column.
		/// </summary>
		public static float       locMultX = 1.31f;
		public static float       locMultY = 1.12f;

		/// <summary>
		/// Half-size of the loaded window in cells: columns px-26 to px+25 and rows py-16 to py+15
		/// are built.
		/// </summary>
		public static int         nDrawX = 26;
		public static int         nDrawY = 16;

		/// <summary>
		/// Focal cells moved per frame while a scroll key is held, so crossing one whole cell takes
		/// five frames.
		/// </summary>
		public static float       speed = 0.2f;

		public Map map;

		public GameObject selector;
		public Hex selectedHex;

		public float scale;

		/// <summary>
		/// Fractional focal point; truncating it gives focalX and focalY.
		/// </summary>
		public float focalXMicro;
		public float focalYMicro;

		/// <summary>
		/// Screen pixels per index step, measured from two adjacent sprites in loadArea; zero until
		/// then, which disables hit testing.
		/// </summary>
		public float elementSizeX;
		public float elementSizeY;

		public int focalX;
		public int focalY;

		/// <summary>
		/// Only allocates the sprite grid; loadArea builds the sprites later.
		/// </summary>
		public void gen( World world, int x, int y )
		{
			hexSprites = new GraphicalHex[x, y];
			sizeX = x;
			sizeY = y;
		}


		public Text debugText;
		public Vector3 loc;
		public string lastClick;

		public List<RitualIndicator> ritualIndicators = new List<RitualIndicator>();

		// Use this for initialization
		void Start ()
		{
			
		}
		
		// Update is called once per frame
		void Update ()
		{
			// Input and camera easing run only in the world view state.
			if (ui.state != UIMaster.StateValue.STATE_WORLD) {
				return;
			}
			
			world.ui.hexViewSidebar.textMana.text = "Power: " + (int)world.overmind.mana;

			// Vertical scroll. With w held and focalYMicro at 3.0, the first frame gives 2.8;
			// truncation yields 2, so focalY becomes 2 and the window reloads. Upward scrolling
			// stops once focalY reaches 0, and downward once it reaches sizeY.
			if( focalY > 0 && ( Input.GetKey( "w" ) || Input.GetKey( KeyCode.UpArrow ) || Input.mousePosition.y >= Screen.height - 5 ) )
			{
				focalYMicro -= speed;
				if( (int)focalYMicro != focalY )
				{
					focalY = (int)focalYMicro;
					loadArea( focalX, focalY );
				}
				loc = new Vector3( focalXMicro * locMultX, focalYMicro * locMultY, 1 );
			}
			else if( focalY < sizeY && ( Input.GetKey( "s" ) || Input.GetKey( KeyCode.DownArrow  ) || Input.mousePosition.y == 0 ) )
			{
				focalYMicro += speed;
				if( (int)focalYMicro != focalY )
				{
					focalY = (int)focalYMicro;
					loadArea( focalX, focalY );
				}
				loc = new Vector3( focalXMicro * locMultX, focalYMicro * locMultY, 1 );
			}

			// Horizontal scroll, where "d" or right lowers the focal x. The upper limit lets focal
			// x run up to 13 columns past sizeX.
			if( focalX > 0 && ( Input.GetKey( "d" ) || Input.GetKey( KeyCode.RightArrow ) || Input.mousePosition.x >= Screen.width - 5 ) )
			{
				focalXMicro -= speed;
				if( (int)focalXMicro != focalX )
				{
					focalX = (int)focalXMicro;
					loadArea( focalX, focalY );
				}
				loc = new Vector3( focalXMicro * locMultX, focalYMicro * locMultY, 1);
			}
			else if( focalX < sizeX + nDrawX / 2 && ( Input.GetKey( "a" ) || Input.GetKey( KeyCode.LeftArrow  ) || Input.mousePosition.x == 0 ) )
			{
				focalXMicro += speed;
				if( (int)focalXMicro != focalX )
				{
					focalX = (int)focalXMicro;
					loadArea( focalX, focalY );
				}
				loc = new Vector3( focalXMicro * locMultX, focalYMicro * locMultY, 1);
			}
			else if( Input.GetKeyDown( "0" ) )
			{
				// The mask hotkeys sit in the horizontal else-if chain, so they are read only on
				// frames with no horizontal scroll. Keys 1 to 3 turn their mask on, or back to
				// NONE if it is already active; 0 clears it; every change redraws all loaded
				// hexes.
				map.masker.setMask( MapMaskManager.maskType.NONE );
				checkAllData();
			}
			else if( Input.GetKeyDown( "1" ) )
			{
				if( map.masker.mask != MapMaskManager.maskType.NATION )
				{
					map.masker.setMask( MapMaskManager.maskType.NATION );
					checkAllData();
				}
				else
				{
					map.masker.setMask( MapMaskManager.maskType.NONE );
					checkAllData();
				}
			}
			else if( Input.GetKeyDown( "2" ) )
			{
				if( map.masker.mask != MapMaskManager.maskType.DEMENSE )
				{
					map.masker.setMask( MapMaskManager.maskType.DEMENSE );
					checkAllData();
				}
				else
				{
					map.masker.setMask( MapMaskManager.maskType.NONE );
					checkAllData();
				}
			}
			else if( Input.GetKeyDown( "3" ) )
			{
				if( map.masker.mask != MapMaskManager.maskType.DEATH )
				{
					map.masker.setMask( MapMaskManager.maskType.DEATH );
					checkAllData();
				}
				else
				{
					map.masker.setMask( MapMaskManager.maskType.NONE );
					checkAllData();
				}
			}

			if ( Input.GetKeyDown( KeyCode.Backspace ) )
			{
				CheatMenu.toggle();
			}

			// Eases the container toward loc: each frame closes 15% of the gap, and once the gap
			// is 0.05 or less the rest is covered in one step.
			Vector3 d = loc - this.transform.position;

			if( d.magnitude > 0.05f )
				d *= 0.15f;

			this.transform.Translate( d );

			// The selector follows the selected hex only while that hex's sprite is loaded, and
			// sits 2 units lower on z.
			if( selectedHex != null && hexSprites[selectedHex.x, selectedHex.y] != null )
			{
				selector.SetActive  ( true );
				selector.transform.position = hexSprites[selectedHex.x, selectedHex.y].transform.position;
				selector.transform.Translate( new Vector3( 0, 0, -2 ) );
			}
			else
			{
				selector.SetActive( false );
			}
		}

		/// <summary>
		/// Static pass-through to Unity's Destroy, which removes the object at the end of the
		/// frame.
		/// </summary>
		public static void accessDestroy( GameObject obj )
		{
			Destroy( obj );
		}

		public void mouseClick( Vector3 mousePos, int mouseButton )
		{
			// Clicks over a UI element that holds the selection are left to the UI.
			if ( EventSystem.current.IsPointerOverGameObject() && EventSystem.current.currentSelectedGameObject != null)
			{
				return;
			}

			GraphicalHex nearest = getHexUnderMouse( mousePos );

			if( nearest != null )
			{
				lastClick = "" + nearest.x + "," + nearest.y;
			}

			// A button value of -1 only records lastClick. Any other value selects the hex or
			// answers the client with it, and a click on empty space clears the selection.
			if( mouseButton != -1 )
			{
				if( nearest != null )
				{
					// A right click on a hex that the waiting selection client accepts is
					// answered with the hex instead of selecting it.
					if( map.selectionClient != null && mouseButton == 1 && map.selectionClient.applicable( nearest.hex ) )
					{
						map.selectionClient.receiveResponse( nearest.hex );
						checkAllData();
					}
					else
					{
						ui.hexViewSidebar.setToHex( nearest.hex );

						// The sidebar's focal society follows the clicked settlement only when its
						// group is a Society; otherwise the previous one stays.
						if( nearest.hex.settlement != null 
						    && nearest.hex.settlement.socialGroup != null 
							&& nearest.hex.settlement.socialGroup is Society )
						{
							ui.focalSociety = (Society)nearest.hex.settlement.socialGroup;
						}

						selectedHex = nearest.hex;
					}
				}
				else
				{
					ui.hexViewSidebar.setToEmpty();
					selectedHex = null;
				}
			}
		}

		/// <summary>
		/// Maps a screen position to the nearest loaded hex sprite, or null.
		/// </summary>
		public GraphicalHex getHexUnderMouse( Vector3 mousePos )
		{
			if( elementSizeX == 0 || elementSizeY == 0 ) return null;

			float x = mousePos.x;
			float y = mousePos.y;

			// Estimate the cell: take the pixel offset from screen centre, divide by the screen
			// step per index, add the focal point, then add 0.5 so truncation rounds positive
			// values. The estimate ignores the odd-row shift, so the search below compares true
			// distances.
			x -= Screen.width  / 2;
			y -= Screen.height / 2;

			x /= elementSizeX;
			y /= elementSizeY;

			x += focalXMicro;
			y += focalYMicro;

			x += 0.5f;
			y += 0.5f;

			int cellX = (int)x;
			int cellY = (int)y;

			int modX = 0;
			int modY = 0;

			float dist = 0;

			GraphicalHex nearest = null;
			float smallestDist = 1000000.0f;

			// Tries offsets -3 to 2 on each axis, skipping off-grid and unloaded cells, and keeps
			// the sprite whose projected centre lies nearest the mouse in pixels.
			for( int i = -3; i < 3; i++ )
			{
				modX = cellX + i;
				if( modX < 0 || modX >= sizeX ) continue;

				for( int j = -3; j < 3; j++ )
				{
					modY = cellY + j;
					if( modY < 0 || modY >= sizeY ) continue;

					if( hexSprites[modX, modY] == null ) continue;

					dist = (mousePos - outerCamera.WorldToScreenPoint( hexSprites[modX, modY].transform.position )).magnitude;

					if( dist < smallestDist )
					{
						smallestDist = dist;
						nearest = hexSprites[modX, modY];
					}
				}
			}

			return nearest;
		}

		/// <summary>
		/// Jumps the focal point to a cell and loads the area around it; the container then eases
		/// there over the following frames.
		/// </summary>
		public void panTo( int x, int y )
		{
			focalX = x;
			focalXMicro = x;
			focalY = y;
			focalYMicro = y;

			loadArea( x, y );

			loc = new Vector3( focalXMicro * locMultX, focalYMicro * locMultY, 1 );
		}

		/// <summary>
		/// Builds missing sprites in the window around (px, py), evicts loaded sprites outside it,
		/// refreshes the rest, then updates the army views.
		/// </summary>
		public void loadArea( int px, int py )
		{
			int x;
			int y;
			for( int i = -nDrawX; i < nDrawX; i++ )
			{
				x = px + i;
				if( x < 0 || x >= sizeX ) continue;

				for( int j = -nDrawY; j < nDrawY; j++ )
				{
					y = py + j;
					if( y < 0 || y >= sizeY ) continue;

					if( hexSprites[x, y] == null )
					{
						hexSprites[x, y] = prefabStore.getHex( map.grid[x, y] );
						hexSprites[x, y].x = x;
						hexSprites[x, y].y = y;
						hexSprites[x, y].transform.parent = this.transform;

						// Odd rows shift half a column: cell (3,1) sits at (-3.275, -1.12), while
						// (3,0) sits at (-3.93, 0).
						if( y % 2 == 0 )
						{
							hexSprites[x, y].transform.localPosition = new Vector3( -locMultX * x,             -locMultY * y, 0 );
						}
						else
						{
							hexSprites[x, y].transform.localPosition = new Vector3( -locMultX * x + 0.5f * locMultX, -locMultY * y, 0 );
						}

						loadedSprites.AddLast( hexSprites[x, y] );

						// Cell size is remeasured from each new sprite whose left and upper index
						// neighbours are loaded. The x step uses the same row, so the odd-row
						// shift does not skew it.
						if( x > 1 && y > 1 )
						if( hexSprites[x - 1, y] != null && hexSprites[x, y - 1] != null )
						{
							elementSizeX = outerCamera.WorldToScreenPoint( hexSprites[x,     y].transform.position ).x;
							elementSizeX -= outerCamera.WorldToScreenPoint( hexSprites[x - 1, y].transform.position ).x;

							elementSizeY = outerCamera.WorldToScreenPoint( hexSprites[x,     y].transform.position ).y;
							elementSizeY -= outerCamera.WorldToScreenPoint( hexSprites[x, y - 1].transform.position ).y;
						}
					}
				}
			}

			// Eviction bounds are inclusive, so a sprite one column or row past the far edge of
			// the built window survives.
			int east = px + nDrawX;
			int north = py + nDrawY;
			int west = px - nDrawX;
			int south = py - nDrawY;

			rems.Clear();

			foreach( GraphicalHex go in loadedSprites )
			{
				if( go.x < west || go.y < south || go.x > east || go.y > north )
				{
					rems.Add( go );
				}
				else
				{
					// Kept sprites, including the ones just built, are redrawn from current data.
					go.checkData();
				}
			}

			foreach( GraphicalHex go in rems )
			{
				// Clearing the grid slot lets a later loadArea rebuild this cell.
				hexSprites[go.x, go.y] = null;
				loadedSprites.Remove( go );
				Destroy( go.gameObject );
			}

			checkArmyGraphics();
		}

		/// <summary>
		/// Full redraw of all loaded hexes, the army views and the sidebar, used after changes that
		/// touch many hexes, such as a mask switch.
		/// </summary>
		public void checkAllData()
		{
			foreach( GraphicalHex go in loadedSprites )
			{
				go.map = this;

				go.checkData();
			}

			checkArmyGraphics();

			ui.hexViewSidebar.checkData();
		}

		public void checkArmyGraphics()
		{
			// Uses the current focal cell, with the same inclusive bounds as the eviction in
			// loadArea.
			int east = focalX + nDrawX;
			int north = focalY + nDrawY;
			int west = focalX - nDrawX;
			int south = focalY - nDrawY;

			foreach( Army army in map.armies )
			{
				if( army.hex.x < west || army.hex.y < south || army.hex.x > east || army.hex.y > north )
				{
					// Only the view object is destroyed. army.graphical stays Unity-null and is
					// recreated when the army returns to view.
					if( army.graphical != null ) Destroy( army.graphical.gameObject );
				}
				else
				{
					if( army.graphical == null )
					{
						// An army in view gets a view object the first time it is seen; every army
						// with a view is then refreshed.
						army.graphical = prefabStore.getArmy( this, army );
					}
				}
				
				if( army.graphical != null )
				{
					army.graphical.checkData();
				}
			}
		}

		/// <summary>
		/// Destroys every loaded hex sprite and clears both bookkeeping structures; army views and
		/// the measured cell size are left as they are.
		/// </summary>
		public void purge()
		{
			foreach( GraphicalHex go in loadedSprites )
			{
				hexSprites[go.x, go.y] = null;
				Destroy( go.gameObject );
			}
			loadedSprites.Clear();
		}
	}
}

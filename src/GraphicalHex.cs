/*
 * Keeps one map hex's sprites in step with the game's Hex data. checkData re-reads the hex on
 * every call and redraws terrain, settlement, cloud, ownership border edges and the view-mode
 * mask, creating or destroying edge sprites as ownership changes. It needs hex, world and the
 * borders array set beforehand, and it reaches the GraphicalMap through hex.map.outer for
 * neighbour lookup and masking. checkRoads separately adds road segment sprites toward
 * neighbouring road hexes and recolours them. Neither method removes any sprite other than border
 * edges, so repeated calls only add or restyle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
	public class GraphicalHex : MonoBehaviour
	{

		/// <summary>
		/// Off by default. While false, checkRoads builds no road sprites but still recolours any
		/// that exist.
		/// </summary>
		public bool               param_drawRoads = false;

		/// <summary>
		/// Grid indices written by GraphicalMap.loadArea; its eviction and hexSprites bookkeeping
		/// are keyed on these.
		/// </summary>
		public int                x;
		public int                y;

		public SpriteRenderer     terrainLayer;
		public SpriteRenderer     locLayer;
		public SpriteRenderer     cloudLayer;
		public SpriteRenderer     mask;
		public GameObject         flag;
		public PopupNameTag       nameTag;
		public GraphicalMap       map;
		public Hex                hex;
		public World              world;
		/// <summary>
		/// Six slots allocated lazily by checkRoads; a slot's number is also the index of its
		/// texture in the road texture array.
		/// </summary>
		public GameObject[]       roads;
		/// <summary>
		/// Must hold at least six slots before checkData runs: slot i holds the edge sprite for
		/// neighbour direction i, or null.
		/// </summary>
		public GameObject[]       borders;

		public Color invisible = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
		/// <summary>
		/// White at 20% alpha, used for edges that separate two territories under the same owner.
		/// </summary>
		public Color pale      = new Color( 1.0f, 1.0f, 1.0f, 0.2f );

		// Use this for initialization
		void Start () {

			
		
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}

		/// <summary>
		/// Can run any number of times; each call resets sprites, tints and layer visibility from
		/// the current hex state.
		/// </summary>
		public void checkData()
		{
			// Taken from the hex on each call; the neighbour lookup and the mask below both go
			// through it.
			map = hex.map.outer;

			// Purity sets the grey tint: purity 0 gives 0.3, purity 0.5 gives 0.6, purity 1 gives
			// 0.9.
			float lightness = 0.3f + 0.6f * hex.purity;

			Color col = new Color( lightness, lightness, lightness );

			// A terrain type not listed here keeps whatever sprite the layer already had. MUD
			// reuses the path sprite and WETLAND the damp one.
			if( hex.terrain == Hex.terrainType.SEA      ) terrainLayer.sprite = world.textureStore.hex_terrain_sea;
			if( hex.terrain == Hex.terrainType.GRASS    ) terrainLayer.sprite = world.textureStore.hex_terrain_grass;
			if( hex.terrain == Hex.terrainType.PATH     ) terrainLayer.sprite = world.textureStore.hex_terrain_path;
			if( hex.terrain == Hex.terrainType.FOREST   ) terrainLayer.sprite = world.textureStore.hex_terrain_forest;
			if( hex.terrain == Hex.terrainType.SWAMP    ) terrainLayer.sprite = world.textureStore.hex_terrain_swamp;
			if( hex.terrain == Hex.terrainType.MUD      ) terrainLayer.sprite = world.textureStore.hex_terrain_path;
			if( hex.terrain == Hex.terrainType.DESERT   ) terrainLayer.sprite = world.textureStore.hex_terrain_desert;
			if( hex.terrain == Hex.terrainType.DRY      ) terrainLayer.sprite = world.textureStore.hex_terrain_dry;
			if( hex.terrain == Hex.terrainType.WETLAND  ) terrainLayer.sprite = world.textureStore.hex_terrain_damp;
			if( hex.terrain == Hex.terrainType.SNOW     ) terrainLayer.sprite = world.textureStore.hex_terrain_snow;
			if( hex.terrain == Hex.terrainType.TUNDRA   ) terrainLayer.sprite = world.textureStore.hex_terrain_tundra;

			terrainLayer.color = col;

			// Only a City gets a name tag; other location types just pick a sprite, and an
			// unmatched type keeps the previous sprite.
			if( hex.settlement != null )
			{
				locLayer.enabled = true;

				locLayer.color = col;

				if( hex.settlement is City )
				{
					// A population above 100 draws as a city, and 100 or less as a town, though
					// both stay City objects.
					if( ((City)hex.settlement).population > 100 )
					{
						locLayer.sprite = world.textureStore.hex_loc_city;
					}
					else
					{
						locLayer.sprite = world.textureStore.hex_loc_town;
					}

					// The tag is built once, parented to this hex below its centre at z -3.02,
					// lower than the border edges at -2; later calls only recolour its text to the
					// current social group's colour.
					if( nameTag == null )
					{
						nameTag = world.prefabStore.getNameTag( hex.settlement.name, hex.settlement.socialGroup.color );
						nameTag.gameObject.transform.SetParent( this.transform );
						nameTag.gameObject.transform.localPosition = new Vector3( 0.0f, -0.5f, -3.02f );
					}
					else
					{
						nameTag.words.color = hex.settlement.socialGroup.color;
					}

				}
				else if( hex.settlement is Town         ) locLayer.sprite = world.textureStore.hex_loc_town;
				else if( hex.settlement is Loc_WormNest ) locLayer.sprite = world.textureStore.hex_loc_wormNest;
				else if( hex.settlement is Loc_DarkTower) locLayer.sprite = world.textureStore.hex_loc_darkTower;
				else if( hex.settlement is Loc_StoneCircle) locLayer.sprite = world.textureStore.hex_loc_standingStones;
				else if( hex.settlement is Loc_Farm     ) locLayer.sprite = world.textureStore.hex_loc_farm;
				else if( hex.settlement is Loc_WretchedIdol ) locLayer.sprite = world.textureStore.hex_loc_wretchedIdol;
			}
			else
			{
				locLayer.enabled = false;
			}

			if( hex.cloud != null )
			{
				cloudLayer.enabled = true;

				// Cloud_Decay shares the plague sprite, and any other cloud type falls back to the
				// lights sprite.
				if( hex.cloud is Cloud_Lights )
				{
					cloudLayer.sprite = world.textureStore.hex_cloud_lights;
				}
				else if( hex.cloud is Cloud_Plague )
				{
					cloudLayer.sprite = world.textureStore.hex_cloud_plague;
				}
				else if( hex.cloud is Cloud_Decay )
				{
					cloudLayer.sprite = world.textureStore.hex_cloud_plague;
				}
				else
				{
					cloudLayer.sprite = world.textureStore.hex_cloud_lights;
				}
			}
			else
			{
				cloudLayer.enabled = false;
			}

			// Runs after the cloud choice, so a pillaged settlement shows the pillage sprite even
			// over an existing cloud, and the layer turns on even when there is no cloud.
			if( hex.settlement != null && hex.settlement.pillageTimer > 0 )
			{
				cloudLayer.enabled = true;
				cloudLayer.sprite = world.textureStore.hex_cloud_pillage;
			}



			// Border pass: for each of the six directions, decide whether the shared edge marks a
			// change of owner (interior) or a change of territory (with).
			for( int i = 0; i < 6; i++ )
			{
				bool with = true;
				bool interior = true;
				// An unowned hex draws no edges; this also guarantees that hex.owner is non-null
				// whenever interior stays true below.
				if( hex.owner == null ) { interior = false; with = false; }

				bool odd = false;
				int addX = 0;
				// Each direction becomes an x offset plus a flag, the form getNeighbourRelative
				// takes; directions 2 to 4 set the flag.
				if( i == 0 ) { odd = false; addX =  0; }
				if( i == 1 ) { odd = false; addX = -1; }
				if( i == 2 ) { odd = true;  addX = -1; }
				if( i == 3 ) { odd = true;  addX =  0; }
				if( i == 4 ) { odd = true;  addX =  1; }
				if( i == 5 ) { odd = false; addX =  1; }

				Hex target = map.map.getNeighbourRelative( hex, addX, odd );

				// An off-map neighbour gives no edge. An owned hex beside an unowned one keeps
				// interior true, because the owners differ.
				if( target == null ) { interior = false; with = false; }
				if( target != null && target.owner == hex.owner          ) interior = false;
				if( target != null && target.territoryOf == hex.territoryOf  ) with     = false;

				// Both branches build the same edge, parented here at z -2 and rotated 60*(i+3)
				// degrees: direction 0 turns 180, and direction 5 turns 480, which is 120.
				if( interior && borders[i] == null )
				{
					borders[i] = world.prefabStore.getHexEdgeSprite();
					borders[i].transform.SetParent( this.transform );
					borders[i].transform.localPosition = new Vector3( 0, 0, -2 );
					borders[i].transform.Rotate( new Vector3( 0, 0, 60 * (i + 3) ) );
				} else if( with && borders[i] == null )
				{
					borders[i] = world.prefabStore.getHexEdgeSprite();
					borders[i].transform.SetParent( this.transform );
					borders[i].transform.localPosition = new Vector3( 0, 0, -2 );
					borders[i].transform.Rotate( new Vector3( 0, 0, 60 * (i + 3) ) );
				} else if( !interior && !with && borders[i] != null )
				{
					borders[i].transform.SetParent( null );
					Destroy( borders[i] );
				}

				// An owner change takes the owner's colour; a territory change under one owner
				// takes the pale tint.
				if( interior && borders[i] != null ) borders[i].GetComponent<SpriteRenderer>().color = hex.owner.color;
				if( !interior ) if( with && borders[i] != null ) borders[i].GetComponent<SpriteRenderer>().color = pale;
			}

			// The mask shows only when the current mask mode applies to this hex; otherwise it is
			// hidden, which also covers a missing map.
			if( map != null && map.map != null && map.map.masker.applyMask( hex ) )
			{
				mask.color = map.map.masker.getColor( hex );
				mask.enabled = true;
			}
			else
			{
				mask.enabled = false;
			}
		}

		/// <summary>
		/// Adds a road sprite for each direction that leads to a neighbouring road hex, then tints
		/// every existing road sprite with colour.
		/// </summary>
		public void checkRoads( Color colour )
		{
			if( param_drawRoads && hex.road )
			{
				if( roads == null ) roads = new GameObject[6];
				
				List<Hex> n = world.map.getNeighbours( hex );

				// Each road neighbour maps to a fixed slot, which also picks the texture; slots
				// are only ever filled here, never cleared or rebuilt.
				foreach( Hex other in n )
				{
					if( other.road != true ) continue;

					// Same row: a neighbour with a smaller x goes in slot 3, any other in slot 0.
					if( hex.y == other.y )
					{
						if( hex.x > other.x )
						{
							if( roads[3] == null )
							{
								GameObject r = world.prefabStore.getRoadSprite();
								r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[3];
								r.transform.SetParent( this.transform );
								r.transform.localPosition = new Vector3( 0, 0, -0.001f );
								roads[3] = r;
							}
						}
						else
						{
							if( roads[0] == null )
							{
								GameObject r = world.prefabStore.getRoadSprite();
								r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[0];
								r.transform.SetParent( this.transform );
								r.transform.localPosition = new Vector3( 0, 0, -0.001f );
								roads[0] = r;
							}
						}
						continue;
					}
					// Odd rows sit half a column over (see GraphicalMap.loadArea), so the same x
					// above or below means a different direction on even and odd rows: from even
					// row (4,2), the hex above at x 4 is slot 5, while from odd row (4,3) it is
					// slot 2.
					if( hex.y % 2 == 0 )
					{
						if( other.y < hex.y )
						{
							if( hex.x == other.x )
							{
								if( roads[5] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[5];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[5] = r;
								}
							}
							else
							{
								if( roads[2] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[2];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[2] = r;
								}
							}
						}
						else
						{
							if( hex.x == other.x )
							{
								if( roads[4] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[4];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[4] = r;
								}
							}
							else
							{
								if( roads[1] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[1];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[1] = r;
								}
							}
						}
					}
					else
					{
						if( other.y < hex.y )
						{
							if( hex.x == other.x )
							{
								if( roads[2] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[2];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[2] = r;
								}
							}
							else
							{
								if( roads[5] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[5];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[5] = r;
								}
							}
						}
						else
						{
							if( hex.x == other.x )
							{
								if( roads[1] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[1];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[1] = r;
								}
							}
							else
							{
								if( roads[4] == null )
								{
									GameObject r = world.prefabStore.getRoadSprite();
									r.GetComponent<SpriteRenderer>().sprite = world.textureStore.roads[4];
									r.transform.SetParent( this.transform );
									r.transform.localPosition = new Vector3( 0, 0, -0.001f );
									roads[4] = r;
								}
							}
						}
					}
				}
			}

			// Recolouring runs whether or not drawing is on, so roads already built follow the
			// latest colour.
			if( roads != null )
			{
				for( int i = 0; i < roads.Length; i++ )
				{
					if( roads[i] != null )
					{
						roads[i].GetComponent<SpriteRenderer>().color = colour;
					}
				}
			}
		}
	}
}

using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// One cell of the map grid. Odd rows sit half a cell over, as GraphicalMap draws them.
    /// </summary>
    public class Hex
    {
        public enum terrainType { SEA, GRASS, PATH, FOREST, SWAMP, MUD, DESERT, DRY, WETLAND, SNOW, TUNDRA }

        /// <summary>
        /// The open plains that serpents can cross.
        /// </summary>
        public static terrainType terrain_plain = terrainType.GRASS;

        public Map map;
        public int x;
        public int y;
        public terrainType terrain;

        public Settlement settlement;
        public SocialGroup owner;
        public Settlement territoryOf;
        /// <summary>
        /// 1 minus the shadow of the settlement whose territory holds this hex; 1 outside any
        /// territory.
        /// </summary>
        public float purity = 1;
        public Cloud cloud;
        public bool road;
        public int lastCombatDeath = -100000;

        public Hex(Map map, int x, int y)
        {
            this.map = map;
            this.x = x;
            this.y = y;
        }

        public string getName()
        {
            if (settlement != null)
            {
                return settlement.name;
            }
            string t = terrain.ToString();
            return t.Substring(0, 1) + t.Substring(1).ToLower() + " (" + x + "," + y + ")";
        }

        public GraphicalHex getOuter()
        {
            if (map.outer == null || map.outer.hexSprites == null)
            {
                return null;
            }
            return map.outer.hexSprites[x, y];
        }
    }
}

/*
 * Keeps every sprite the views draw with as a public field and fills them without any asset files.
 * load uses reflection to give each single-Sprite field a 1x1 sprite that carries the field's
 * name, then builds the five sprite arrays at fixed lengths. Because all these sprites look alike,
 * code can tell them apart only by name or by reference. assignPerson rolls a person's three layer
 * indices once, stores them on the person, and reuses them on every later call, so each person
 * keeps the same look.
 */
using System.Reflection;
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// The sprites the views draw with. There is no art here: load() makes each one a blank
    /// placeholder named after its field.
    /// </summary>
    public class TextureStore : MonoBehaviour
    {
        public Sprite hex_terrain_sea;
        public Sprite hex_terrain_grass;
        public Sprite hex_terrain_path;
        public Sprite hex_terrain_forest;
        public Sprite hex_terrain_swamp;
        public Sprite hex_terrain_desert;
        public Sprite hex_terrain_dry;
        public Sprite hex_terrain_damp;
        public Sprite hex_terrain_snow;
        public Sprite hex_terrain_tundra;
        public Sprite hex_loc_city;
        public Sprite hex_loc_town;
        public Sprite hex_loc_wormNest;
        public Sprite hex_loc_darkTower;
        public Sprite hex_loc_standingStones;
        public Sprite hex_loc_farm;
        public Sprite hex_loc_wretchedIdol;
        public Sprite hex_cloud_lights;
        public Sprite hex_cloud_plague;
        public Sprite hex_cloud_pillage;
        public Sprite hex_edge;
        public Sprite hex_mask;
        public Sprite unit_trader;
        public Sprite unit_worm;
        public Sprite unit_army;
        public Sprite unit_darkling;
        public Sprite unit_refugee;
        public Sprite unit_shield;
        public Sprite slotKing;
        public Sprite slotDuke;
        public Sprite slotCount;
        public Sprite slotBaron;
        public Sprite slotBasic;
        public Sprite slotUnderlay;
        public Sprite icon_standingStone;
        public Sprite icon_wretchedIdol;
        public Sprite[] roads;
        public Sprite[] f_snake;
        public Sprite[] person_layerA;
        public Sprite[] person_layerB;
        public Sprite[] person_layerC;

        public void load()
        {
            // GetFields() returns only public fields. The array fields are among them, but the
            // FieldType test skips them because Sprite[] is not Sprite. A new public Sprite field
            // therefore gets its placeholder with no change here.
            foreach (FieldInfo f in GetType().GetFields())
            {
                if (f.FieldType == typeof(Sprite))
                {
                    f.SetValue(this, blank(f.Name));
                }
            }
            // These lengths decide how many variants exist: six road pieces, eight f_snake frames
            // and four of each person layer. Each element is named by appending its index, so the
            // roads run from roads0 to roads5.
            roads = blanks("roads", 6);
            f_snake = blanks("f_snake", 8);
            person_layerA = blanks("person_layerA", 4);
            person_layerB = blanks("person_layerB", 4);
            person_layerC = blanks("person_layerC", 4);
        }

        public static Sprite blank(string name)
        {
            // Each call makes its own 1x1 Texture2D, and the pivot sits at the sprite's centre.
            Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        static Sprite[] blanks(string name, int n)
        {
            Sprite[] ret = new Sprite[n];
            for (int i = 0; i < n; i++)
            {
                ret[i] = blank(name + i);
            }
            return ret;
        }

        /// <summary>
        /// A person's three layers, from the looks rolled for them the first time they are drawn.
        /// </summary>
        public void assignPerson(GraphicalPerson person)
        {
            Person p = person.inner;
            // Each index is drawn from 0 up to its array's length minus one, so four variants per
            // layer give 4*4*4 = 64 looks. Once layerSettings is set, it is never rolled again.
            if (p.layerSettings == null)
            {
                p.layerSettings = new int[] { Eleven.random.Next(person_layerA.Length), Eleven.random.Next(person_layerB.Length), Eleven.random.Next(person_layerC.Length) };
            }
            person.layerA.sprite = person_layerA[p.layerSettings[0]];
            person.layerB.sprite = person_layerB[p.layerSettings[1]];
            person.layerC.sprite = person_layerC[p.layerSettings[2]];
        }
    }
}

using System;
using System.IO;
using Assets.Code;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Loads the scene as the start program does, plays its commands, and builds small worlds by
    /// hand for the rules.
    /// </summary>
    public static class Play
    {
        public static Scene start(int seed)
        {
            Program.start(seed);
            return Program.scene;
        }

        /// <summary>
        /// Plays the commands and returns the screen printed after the last.
        /// </summary>
        public static string run(params string[] commands)
        {
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                foreach (string c in commands)
                {
                    sw.GetStringBuilder().Clear();
                    if (Program.run(c))
                    {
                        Program.print();
                    }
                }
            }
            finally
            {
                Console.SetOut(old);
            }
            return sw.ToString();
        }

        /// <summary>
        /// Presses the button with this label on the popup in front.
        /// </summary>
        public static void press(World w, string label)
        {
            foreach (UnityEngine.UI.Button b in w.ui.blocker.GetComponentsInChildren<UnityEngine.UI.Button>())
            {
                if (b.GetComponentInChildren<UnityEngine.UI.Text>().text.StartsWith(label))
                {
                    b.onClick.Invoke();
                    return;
                }
            }
            throw new Exception("No button " + label);
        }

        /// <summary>
        /// A new game from the main menu, panned to the first lord's city and selected.
        /// </summary>
        public static City newGameAtCity(int seed, System.Func<City, bool> wanted)
        {
            Scene s = start(seed);
            run("press New Game");
            foreach (Settlement c in s.world.map.settlements)
            {
                if (c is City && c.lordSlot != null && c.lordSlot.person != null && wanted((City)c))
                {
                    panTo(c.hex);
                    run("click " + c.hex.x + " " + c.hex.y);
                    return (City)c;
                }
            }
            throw new Exception("No such city");
        }

        public static void panTo(Hex hex)
        {
            Program.scene.map.panTo(hex.x, hex.y);
            frames(60);
        }

        public static void frames(int n)
        {
            Program.frames(n);
        }

        /// <summary>
        /// A scene with a hand-made all-grass map of the given size, and the world's rules ready.
        /// </summary>
        public static World smallWorld(int sizeX, int sizeY)
        {
            World w = start(7).world;
            w.textureStore.load();
            Disease.load();
            Trait.load();
            w.textStore = new TextStore();
            w.textStore.load();
            Map m = new Map();
            m.world = w;
            m.sizeX = sizeX;
            m.sizeY = sizeY;
            m.grid = new Hex[sizeX, sizeY];
            m.landmass = new bool[sizeX, sizeY];
            m.tempMap = new float[sizeX, sizeY];
            m.humidityMap = new float[sizeX, sizeY];
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    m.grid[x, y] = new Hex(m, x, y);
                    m.landmass[x, y] = true;
                    m.tempMap[x, y] = 0.5f;
                    m.humidityMap[x, y] = 0.5f;
                    m.setTerrain(x, y);
                }
            }
            w.map = m;
            m.globalDiplomacy = new GlobalDiplomacy(w);
            m.overmind = new Overmind(w);
            w.graphicalMap.gen(w, sizeX, sizeY);
            w.graphicalMap.map = m;
            m.outer = w.graphicalMap;
            return w;
        }

        /// <summary>
        /// A society whose top holds a capital city at (x, y), with one subordinate holding a
        /// second city two hexes away and two aux slots resident at the capital.
        /// </summary>
        public static Society society(World w, int x, int y)
        {
            Map m = w.map;
            Society soc = new Society(w, m);
            m.societies.Add(soc);
            soc.populate(new int[] { 1 }, new int[] { 0 });
            soc.profile = new CivProfile(soc);
            soc.top.rank = soc.top.computeRankDepthFromSubs();
            soc.top.recurSetSubRanks();
            soc.capital = city(w, soc, soc.top, x, y);
            city(w, soc, soc.top.subs[0], x + 2, y);
            foreach (Slot aux in soc.nonRanked)
            {
                aux.belongsTo = soc.capital;
                soc.capital.residents.Add(aux);
            }
            m.assignTerritory();
            return soc;
        }

        public static City city(World w, SocialGroup soc, Slot lord, int x, int y)
        {
            City c = new City(w.map.grid[x, y], soc);
            c.population = 500;
            w.map.settlements.Add(c);
            if (lord != null)
            {
                lord.demense = c;
                c.lordSlot = lord;
            }
            return c;
        }

        public static T army<T>(T a, float manpower) where T : Army
        {
            a.manpower = manpower;
            a.map.armies.Add(a);
            return a;
        }
    }
}

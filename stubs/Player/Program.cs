// Stand-in for the engine's player: not part of the game. It runs frames through the Unity
// stand-in, turns typed commands into mouse, keys and button clicks, and prints the screen after
// each command. Given a file of commands on standard input it plays them and exits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static Scene scene;
        static bool failed;
        static readonly Vector3 parked = new Vector3(40, 400, 0);

        const string help = @"Commands:
  press LABEL         press a visible button (the popup in front first); a prefix is enough
  key K               press a key for one frame (w a s d, up down left right, 0 1 2 3, backspace)
  hold K N            hold a key for N frames
  click X Y [right]   click the hex at grid X,Y (it must be on screen)
  slot NAME [right]   move the mouse over the court card whose name contains NAME, then click it
  frames N            run N frames
  look                print the screen again
  help                this text
  quit                leave
Map: terrain ~ sea . grass , path f forest s swamp d desert : dry w wetland * snow t tundra
     C city T town F farm O stone circle I idol N worm nest D dark tower
     A army W worm $ trader X darkling r refugees S serpent
     second mark: < selected # overlay or target % cloud ! pillaged";

        public static int Main(string[] args)
        {
            int seed = -1;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--seed")
                {
                    seed = int.Parse(args[i + 1]);
                }
            }
            bool echo = Console.IsInputRedirected;
            start(seed);
            Console.WriteLine("The dark power stirs. Type 'help' for commands.");
            print();
            string line;
            // Unity's Application has no quitRequested flag. Here this loop and frames() poll it
            // to stop, while a Unity player would simply close on quit.
            while (!UnityEngine.Application.quitRequested)
            {
                if (!echo)
                {
                    Console.Write("> ");
                }
                line = Console.ReadLine();
                if (line == null)
                {
                    break;
                }
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    if (run(line))
                    {
                        print();
                    }
                }
                catch (Exception e)
                {
                    failed = true;
                    Console.WriteLine("ERROR: " + e);
                }
            }
            return failed ? 1 : 0;
        }

        /// <summary>
        /// Loads the scene afresh; a seed of 0 or more fixes the world and its dice.
        /// </summary>
        public static void start(int seed)
        {
            if (seed >= 0)
            {
                Eleven.random = new System.Random(seed);
            }
            Frame.clear();
            // In Unity the engine loads the scene and steps frames on its own. Here the scene is
            // built by constructing Scene, and each frame runs only on an explicit Frame.step
            // call.
            scene = new Scene();
            // Unity's Input.mousePosition is read-only and follows the real pointer. Here it is
            // written to aim clicks and to park the pointer out of the way between commands.
            Input.mousePosition = parked;
            frames(2);
        }

        public static void frames(int n)
        {
            for (int i = 0; i < n && !UnityEngine.Application.quitRequested; i++)
            {
                Frame.step();
            }
        }

        /// <summary>
        /// Carries out one command; true when the screen should be printed.
        /// </summary>
        public static bool run(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string cmd = w[0].ToLower();
            string rest = line.Substring(w[0].Length).Trim();
            switch (cmd)
            {
                case "press":
                    Button b = findButton(rest);
                    if (b == null)
                    {
                        Console.WriteLine("No visible button '" + rest + "'.");
                        return false;
                    }
                    b.onClick.Invoke();
                    frames(30);
                    return true;
                case "key":
                    // Unity's Input offers no writable key state. Here a key is pressed by adding
                    // it to Input.down for one frame, or held by adding it to Input.held for N
                    // frames and then clearing that list.
                    Input.down.Add(w[1].ToLower());
                    frames(1);
                    frames(30);
                    return true;
                case "hold":
                    Input.held.Add(w[1].ToLower());
                    frames(int.Parse(w[2]));
                    Input.held.Clear();
                    frames(30);
                    return true;
                case "click":
                    return clickHex(int.Parse(w[1]), int.Parse(w[2]), w.Length > 3 && w[3] == "right");
                case "slot":
                    bool right = w.Length > 2 && w[w.Length - 1] == "right";
                    string name = right ? rest.Substring(0, rest.Length - 5).Trim() : rest;
                    return clickSlot(name, right);
                case "frames":
                    frames(int.Parse(w[1]));
                    return true;
                case "look":
                    return true;
                case "quit":
                    UnityEngine.Application.Quit();
                    return false;
                default:
                    Console.WriteLine(help);
                    return false;
            }
        }

        static void click(Vector3 at, bool right)
        {
            Input.mousePosition = at;
            frames(1);
            // The button state is written straight into Input.mouseButtons, with index 0 for left
            // and 1 for right as in Unity's mouse button numbering, and is held for exactly one
            // frame, where Unity would read the physical buttons.
            Input.mouseButtons[right ? 1 : 0] = true;
            frames(1);
            Input.mouseButtons[right ? 1 : 0] = false;
            frames(30);
        }

        static bool clickHex(int x, int y, bool right)
        {
            GraphicalMap map = scene.map;
            if (map.hexSprites == null || x < 0 || y < 0 || x >= map.sizeX || y >= map.sizeY || map.hexSprites[x, y] == null)
            {
                Console.WriteLine("Hex " + x + "," + y + " is not on the map view.");
                return false;
            }
            Vector3 at = scene.cam.WorldToScreenPoint(map.hexSprites[x, y].transform.position);
            if (at.x < 6 || at.y < 6 || at.x > UnityEngine.Screen.width - 6 || at.y > UnityEngine.Screen.height - 6)
            {
                Console.WriteLine("Hex " + x + "," + y + " is off screen; pan with w a s d.");
                return false;
            }
            click(new Vector3(at.x, at.y, 0), right);
            Input.mousePosition = parked;
            return true;
        }

        static bool clickSlot(string name, bool right)
        {
            foreach (GameObject go in Frame.objects)
            {
                GraphicalSlot s = go.GetComponent<GraphicalSlot>();
                if (s != null && s.visible && s.nameText.text.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    for (int i = 0; i < 300 && (s.loc - s.transform.position).magnitude > 0.1f; i++)
                    {
                        Frame.step();
                    }
                    click(scene.cam.WorldToScreenPoint(s.transform.position), right);
                    Input.mousePosition = parked;
                    frames(1);
                    return true;
                }
            }
            Console.WriteLine("No visible card named '" + name + "'.");
            return false;
        }

        static string label(Button b)
        {
            Text t = b.GetComponentInChildren<Text>();
            return t == null ? "?" : t.text;
        }

        static IEnumerable<GameObject> shown()
        {
            if (scene.ui.blocker != null)
            {
                yield return scene.ui.blocker;
            }
            foreach (KeyValuePair<Canvas, string> c in scene.canvases)
            {
                if (c.Key.enabled)
                {
                    yield return c.Key.gameObject;
                }
            }
        }

        static Button findButton(string wanted)
        {
            foreach (bool exact in new[] { true, false })
            {
                foreach (GameObject root in shown())
                {
                    foreach (Button b in root.GetComponentsInChildren<Button>())
                    {
                        string l = label(b);
                        if (b.gameObject.activeInHierarchy && (exact ? l.Equals(wanted, StringComparison.OrdinalIgnoreCase) : l.StartsWith(wanted, StringComparison.OrdinalIgnoreCase)))
                        {
                            return b;
                        }
                    }
                }
            }
            return null;
        }

        static void printPanel(string title, GameObject root)
        {
            Console.WriteLine("[" + title + "]");
            List<string> buttons = new List<string>();
            foreach (Text t in root.GetComponentsInChildren<Text>())
            {
                if (t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text) && t.transform.parent.gameObject.GetComponent<Button>() == null)
                {
                    Console.WriteLine("  " + t.text.Trim().Replace("\n", "\n  "));
                }
            }
            foreach (Button b in root.GetComponentsInChildren<Button>())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    buttons.Add("[" + label(b).Replace("\n", " - ") + "]");
                }
            }
            if (buttons.Count > 0)
            {
                Console.WriteLine("  " + string.Join(" ", buttons));
            }
        }

        public static void print()
        {
            UIMaster ui = scene.ui;
            Console.WriteLine("=== " + ui.state + (scene.world.map != null ? "   day " + scene.world.map.day + "   power " + (int)scene.world.overmind.mana : "") + " ===");
            foreach (KeyValuePair<Canvas, string> c in scene.canvases)
            {
                if (c.Key.enabled)
                {
                    printPanel(c.Value, c.Key.gameObject);
                }
            }
            if (ui.state == UIMaster.StateValue.STATE_WORLD)
            {
                printMap();
            }
            if (ui.state == UIMaster.StateValue.STATE_FOCALSLOT || ui.state == UIMaster.StateValue.STATE_SELECT_PERSON)
            {
                printCourt();
            }
            if (ui.blocker != null)
            {
                printPanel("Popup" + (ui.blockerQueue.Count > 0 ? ", " + ui.blockerQueue.Count + " more waiting" : ""), ui.blocker);
            }
        }

        static void printCourt()
        {
            Console.WriteLine("[Court]");
            foreach (GameObject go in Frame.objects)
            {
                GraphicalSlot s = go.GetComponent<GraphicalSlot>();
                if (s == null || !s.visible)
                {
                    continue;
                }
                string mark = s == scene.ui.focalSlot ? "*" : (s.selectionUnderlay.enabled ? "+" : " ");
                Vector3 p = s.loc;
                Console.WriteLine(" " + mark + " " + s.subtitle.text.PadRight(14) + (s.nameText.text == "" ? "(empty)" : s.nameText.text).PadRight(36) + s.sideText.text.Trim().Replace("\n", "  ") + "   at " + p.x.ToString("0.0") + "," + p.y.ToString("0.0"));
            }
            Console.WriteLine("  (* focus, + selectable)");
        }

        static char terrain(Sprite s)
        {
            string n = s == null ? "" : s.name;
            string[] names = { "sea", "grass", "path", "forest", "swamp", "desert", "dry", "damp", "snow", "tundra" };
            string marks = "~.,fsd:w*t";
            for (int i = 0; i < names.Length; i++)
            {
                if (n == "hex_terrain_" + names[i])
                {
                    return marks[i];
                }
            }
            return '?';
        }

        static char place(Sprite s)
        {
            string n = s == null ? "" : s.name;
            string[] names = { "city", "town", "farm", "standingStones", "wretchedIdol", "wormNest", "darkTower" };
            string marks = "CTFOIND";
            for (int i = 0; i < names.Length; i++)
            {
                if (n == "hex_loc_" + names[i])
                {
                    return marks[i];
                }
            }
            return '?';
        }

        static void printMap()
        {
            GraphicalMap map = scene.map;
            if (map.hexSprites == null || map.loadedSprites.Count == 0)
            {
                return;
            }
            Dictionary<Hex, char> units = new Dictionary<Hex, char>();
            foreach (GameObject go in Frame.objects)
            {
                GraphicalArmy a = go.GetComponent<GraphicalArmy>();
                if (a != null && a.inner != null && a.sArmy.sprite != null && a.sArmy.color.a > 0)
                {
                    string n = a.sArmy.sprite.name;
                    units[a.inner.hex] = n == "unit_worm" ? 'W' : n == "unit_trader" ? '$' : n == "unit_darkling" ? 'X' : n == "unit_refugee" ? 'r' : 'A';
                }
                GraphicalSerpent sp = go.GetComponent<GraphicalSerpent>();
                if (sp != null && sp.images != null)
                {
                    for (int i = 0; i < sp.images.Length; i++)
                    {
                        if (sp.images[i].gameObject.activeSelf)
                        {
                            units[sp.serpent.hexes[i]] = 'S';
                        }
                    }
                }
            }
            int minX = int.MaxValue, maxX = -1, minY = int.MaxValue, maxY = -1;
            foreach (GraphicalHex g in map.loadedSprites)
            {
                minX = Math.Min(minX, g.x); maxX = Math.Max(maxX, g.x);
                minY = Math.Min(minY, g.y); maxY = Math.Max(maxY, g.y);
            }
            Console.WriteLine("[Map] x runs right to left as on screen; rows: y");
            StringBuilder head = new StringBuilder("     ");
            for (int x = maxX; x >= minX; x--)
            {
                head.Append(x % 5 == 0 ? (x.ToString() + "  ").Substring(0, 2) : "  ");
            }
            Console.WriteLine(head);
            List<string> names = new List<string>();
            List<string> places = new List<string>();
            for (int y = minY; y <= maxY; y++)
            {
                StringBuilder row = new StringBuilder(y.ToString().PadLeft(3) + "  " + (y % 2 == 1 ? " " : ""));
                for (int x = maxX; x >= minX; x--)
                {
                    GraphicalHex g = map.hexSprites[x, y];
                    if (g == null)
                    {
                        row.Append("  ");
                        continue;
                    }
                    char c = terrain(g.terrainLayer.sprite);
                    if (g.locLayer.enabled)
                    {
                        c = place(g.locLayer.sprite);
                    }
                    if (units.ContainsKey(g.hex))
                    {
                        c = units[g.hex];
                    }
                    char m = ' ';
                    if (g.cloudLayer.enabled)
                    {
                        m = g.cloudLayer.sprite == scene.world.textureStore.hex_cloud_pillage ? '!' : '%';
                    }
                    if (g.mask.enabled)
                    {
                        m = '#';
                    }
                    if (map.selectedHex == g.hex)
                    {
                        m = '<';
                    }
                    row.Append(c).Append(m);
                    if (g.nameTag != null)
                    {
                        names.Add(g.nameTag.words.text + " " + x + "," + y);
                    }
                    else if (g.locLayer.enabled && "OIND".IndexOf(c) >= 0)
                    {
                        places.Add(c + " " + x + "," + y);
                    }
                }
                Console.WriteLine(row);
            }
            Console.WriteLine("  cities: " + string.Join(", ", names));
            Console.WriteLine("  places: " + string.Join(", ", places));
            Console.WriteLine("  focus " + map.focalX + "," + map.focalY + "; on screen about x " + (map.focalX - 6) + ".." + (map.focalX + 6) + ", y " + (map.focalY - 4) + ".." + (map.focalY + 4));
        }
    }
}

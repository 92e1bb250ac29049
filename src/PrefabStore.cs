/*
 * Creates every view and popup from bare GameObjects at run time: panel makes an unparented root,
 * child hangs a named object carrying one component beneath it, and text, button and sprite build
 * on child. Each get method fills the fields its component reads, wires button clicks to that
 * component's methods and returns it. Apart from popupMessage, the caller decides whether to show
 * the result as a blocker. Slots and persons are linked to their views both ways through outer,
 * and some builders rely on earlier ones having run.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// Builds every view and popup in code, with the parts its class reads, and links it to its
    /// model.
    /// </summary>
    public class PrefabStore : MonoBehaviour
    {
        public World world;

        /// <summary>
        /// The object starts at the scene root with only a Transform; callers add components or
        /// parent it themselves.
        /// </summary>
        public GameObject panel(string name)
        {
            return new GameObject(name);
        }

        /// <summary>
        /// Passing false to SetParent keeps the new object's local position, rotation and scale at
        /// their defaults, so it sits at the parent's origin instead of holding its world position.
        /// </summary>
        public T child<T>(GameObject parent, string name) where T : Component, new()
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        public Text text(GameObject parent, string name, string words)
        {
            Text t = child<Text>(parent, name);
            t.text = words;
            return t;
        }

        /// <summary>
        /// The label is a Text child named Label; getGraphicalVote later finds it again through
        /// GetComponentInChildren.
        /// </summary>
        public Button button(GameObject parent, string label, UnityAction action)
        {
            Button b = child<Button>(parent, "Button " + label);
            text(b.gameObject, "Label", label);
            b.onClick.AddListener(action);
            return b;
        }

        /// <summary>
        /// A null sprite is allowed, and the renderer then draws nothing until a sprite is set.
        /// </summary>
        public SpriteRenderer sprite(GameObject parent, string name, Sprite s)
        {
            SpriteRenderer r = child<SpriteRenderer>(parent, name);
            r.sprite = s;
            return r;
        }

        /// <summary>
        /// The terrain renderer sits on the root and the location, cloud and mask layers sit on
        /// children; the six border entries, one per hex side, are left null here.
        /// </summary>
        public GraphicalHex getHex(Hex hex)
        {
            GameObject go = panel("Hex " + hex.x + "," + hex.y);
            GraphicalHex g = go.AddComponent<GraphicalHex>();
            g.terrainLayer = go.AddComponent<SpriteRenderer>();
            g.locLayer = sprite(go, "Location", null);
            g.cloudLayer = sprite(go, "Cloud", null);
            g.mask = sprite(go, "Mask", world.textureStore.hex_mask);
            g.borders = new GameObject[6];
            g.hex = hex;
            g.world = world;
            g.map = world.graphicalMap;
            return g;
        }

        /// <summary>
        /// Every edge shares the single hex_edge sprite from the texture store.
        /// </summary>
        public GameObject getHexEdgeSprite()
        {
            GameObject go = panel("Edge");
            go.AddComponent<SpriteRenderer>().sprite = world.textureStore.hex_edge;
            return go;
        }

        /// <summary>
        /// No sprite is set here, so the road's picture is left to whoever places it.
        /// </summary>
        public GameObject getRoadSprite()
        {
            GameObject go = panel("Road");
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        /// <summary>
        /// The tag's name appears both in the object's name and as its text, coloured as given.
        /// </summary>
        public PopupNameTag getNameTag(string name, Color color)
        {
            PopupNameTag tag = panel("Name " + name).AddComponent<PopupNameTag>();
            tag.words = text(tag.gameObject, "Words", name);
            tag.words.color = color;
            return tag;
        }

        public PopupBaseHex getBaseHex()
        {
            PopupBaseHex b = panel("Base hex").AddComponent<PopupBaseHex>();
            b.sprite = b.gameObject.AddComponent<SpriteRenderer>();
            return b;
        }

        /// <summary>
        /// The army is parented to the map and, when its hex has a view, placed on that hex one
        /// unit lower in z; otherwise it stays at the map's origin.
        /// </summary>
        public GraphicalArmy getArmy(GraphicalMap map, Army army)
        {
            GraphicalArmy g = panel("Army").AddComponent<GraphicalArmy>();
            g.sArmy = g.gameObject.AddComponent<SpriteRenderer>();
            g.sShield = sprite(g.gameObject, "Shield", world.textureStore.unit_shield);
            g.map = map;
            g.inner = army;
            g.transform.SetParent(map.transform, false);
            // hexSprites is indexed by the hex's x and then its y, like the Hex name built in
            // getHex.
            GraphicalHex at = map.hexSprites[army.hex.x, army.hex.y];
            if (at != null)
            {
                g.transform.localPosition = at.transform.localPosition + new Vector3(0, 0, -1);
            }
            return g;
        }

        public GraphicalSerpent getSerpent(Fauna_Serpent serpent)
        {
            GraphicalSerpent g = panel("Serpent").AddComponent<GraphicalSerpent>();
            g.serpent = serpent;
            g.world = world;
            return g;
        }

        /// <summary>
        /// The 1.6 by 1.6 collider gives the slot an area for 2D physics hits, and the three texts
        /// start empty. Setting slot.outer is what lets getPerson find this view, so a slot's view
        /// must exist before its person's view.
        /// </summary>
        public GraphicalSlot getSlot(World world, Slot slot)
        {
            GameObject go = panel("Slot " + slot);
            GraphicalSlot g = go.AddComponent<GraphicalSlot>();
            g.sRenderer = go.AddComponent<SpriteRenderer>();
            g.sCollider = go.AddComponent<BoxCollider2D>();
            g.sCollider.size = new Vector2(1.6f, 1.6f);
            g.selectionUnderlay = sprite(go, "Underlay", world.textureStore.slotUnderlay);
            g.subtitle = text(go, "Subtitle", string.Empty);
            g.nameText = text(go, "Name", string.Empty);
            g.sideText = text(go, "Side", string.Empty);
            g.world = world;
            g.inner = slot;
            slot.outer = g;
            return g;
        }

        public GraphicalPerson getPerson(World world, Person person)
        {
            GraphicalPerson g = panel("Person " + person.personName).AddComponent<GraphicalPerson>();
            g.layerA = sprite(g.gameObject, "LayerA", null);
            g.layerB = sprite(g.gameObject, "LayerB", null);
            g.layerC = sprite(g.gameObject, "LayerC", null);
            g.world = world;
            g.inner = person;
            person.outer = g;
            // With no slot view yet, the person view stays at the scene root; with one, it is put
            // at the slot's local origin, 0.3 along z.
            if (person.slot.outer != null)
            {
                g.transform.SetParent(person.slot.outer.transform);
                g.transform.localPosition = new Vector3(0, 0, 0.3f);
            }
            // This is called last, after inner and the three layers are set.
            world.textureStore.assignPerson(g);
            return g;
        }

        /// <summary>
        /// The popup is only built and returned here; PopupActions.tell is one caller that adds it
        /// as a blocker.
        /// </summary>
        public PopupNews getNews(string words)
        {
            PopupNews p = panel("News").AddComponent<PopupNews>();
            p.ui = world.ui;
            p.words = text(p.gameObject, "Words", words);
            button(p.gameObject, "OK", p.dismiss);
            return p;
        }

        /// <summary>
        /// Unlike the other popups, this one queues itself as a blocker.
        /// </summary>
        public PopupMessage popupMessage(Sprite image, string title, string words)
        {
            PopupMessage p = panel("Message").AddComponent<PopupMessage>();
            p.ui = world.ui;
            p.image = child<Image>(p.gameObject, "Image");
            p.image.sprite = image;
            p.title = text(p.gameObject, "Title", title);
            p.words = text(p.gameObject, "Words", words);
            button(p.gameObject, "OK", p.dismiss);
            world.ui.addBlocker(p.gameObject);
            return p;
        }

        public PopupFullscreen getFullscreenImage(Sprite image)
        {
            PopupFullscreen p = panel("Fullscreen").AddComponent<PopupFullscreen>();
            p.ui = world.ui;
            p.image = child<Image>(p.gameObject, "Image");
            p.image.sprite = image;
            // The page label is the sprite's name, or empty when no sprite was given, so a null
            // image is tolerated.
            text(p.gameObject, "Page", image == null ? string.Empty : image.name);
            button(p.gameObject, "Next", p.dismiss);
            return p;
        }

        /// <summary>
        /// The graph's parts must be in place before setTo, since setTo hands the shadow history to
        /// graph.setData.
        /// </summary>
        public PopupPlayback getPlayback(World world, Map map)
        {
            PopupPlayback p = panel("Playback").AddComponent<PopupPlayback>();
            GraphBasic graph = p.gameObject.AddComponent<GraphBasic>();
            graph.ui = world.ui;
            graph.lines = child<LineRenderer>(p.gameObject, "Lines");
            graph.xAxis = child<Image>(p.gameObject, "X axis");
            graph.yAxis = child<Image>(p.gameObject, "Y axis");
            graph.close = button(p.gameObject, "Close", graph.buttonClose);
            p.graph = graph;
            p.words = text(p.gameObject, "Words", string.Empty);
            p.setTo(map);
            return p;
        }

        /// <summary>
        /// There are four option rows, each with a title, a flag, a vote count and a button, and
        /// the option texts are the buttons' own labels read back. setup runs last, once every
        /// field it may read is filled.
        /// </summary>
        public GraphicalVote getGraphicalVote(Vote vote, Person agent)
        {
            GameObject go = panel("Vote");
            GraphicalVote g = go.AddComponent<GraphicalVote>();
            g.mainImage = child<Image>(go, "Image");
            g.mainText = text(go, "Description", string.Empty);
            g.tOptTitle1 = text(go, "Title1", string.Empty);
            g.tOptTitle2 = text(go, "Title2", string.Empty);
            g.tOptTitle3 = text(go, "Title3", string.Empty);
            g.tOptTitle4 = text(go, "Title4", string.Empty);
            g.flag1 = child<Image>(go, "Flag1");
            g.flag2 = child<Image>(go, "Flag2");
            g.flag3 = child<Image>(go, "Flag3");
            g.flag4 = child<Image>(go, "Flag4");
            g.tVote1 = text(go, "Votes1", string.Empty);
            g.tVote2 = text(go, "Votes2", string.Empty);
            g.tVote3 = text(go, "Votes3", string.Empty);
            g.tVote4 = text(go, "Votes4", string.Empty);
            g.bOpt1 = button(go, "1", g.button1);
            g.bOpt2 = button(go, "2", g.button2);
            g.bOpt3 = button(go, "3", g.button3);
            g.bOpt4 = button(go, "4", g.button4);
            g.tOpt1 = g.bOpt1.GetComponentInChildren<Text>();
            g.tOpt2 = g.bOpt2.GetComponentInChildren<Text>();
            g.tOpt3 = g.bOpt3.GetComponentInChildren<Text>();
            g.tOpt4 = g.bOpt4.GetComponentInChildren<Text>();
            g.currentPass = text(go, "Current", string.Empty);
            g.bClose = button(go, "Close", g.buttonClose);
            g.setup(world.ui, vote, agent);
            return g;
        }

        public PopupButtonStack getButtonStack(MultioptionClient client)
        {
            PopupButtonStack p = panel("Options").AddComponent<PopupButtonStack>();
            p.ui = world.ui;
            p.client = client;
            List<string> words = client.words();
            List<string> costs = client.costs();
            List<Sprite> images = client.images();
            // words, costs and images are read as parallel lists: the loop runs over words, so
            // costs and images need at least as many entries.
            for (int i = 0; i < words.Count; i++)
            {
                // A fresh copy is made on each pass because the lambda captures id. Capturing i,
                // one variable shared by the whole for loop, would make every button pass
                // words.Count. With three options the buttons pass 0, 1 and 2.
                int id = i;
                Button b = button(p.gameObject, words[i] + " [" + costs[i] + "]", () => p.choose(id));
                child<Image>(b.gameObject, "Icon").sprite = images[i];
                p.buttons.Add(b);
            }
            button(p.gameObject, "Close", p.dismiss);
            return p;
        }

        public PopupPersonActions getPersonActions(Person person)
        {
            PopupPersonActions p = panel("Take Action").AddComponent<PopupPersonActions>();
            p.person = person;
            p.world = world;
            p.words = text(p.gameObject, "Words", "Take action on " + person.getRankAndName());
            // Costs in labels are truncated to whole numbers when the popup is built, so 12.7
            // shows as 12; the actions read the cost again when clicked.
            button(p.gameObject, "Enthrall (" + (int)world.overmind.cost_enthrall + " power)", p.enthrall);
            button(p.gameObject, "Watch", p.watch);
            button(p.gameObject, "Raise reputation (" + person.getCostOfRepRaise() + " gold)", p.raiseReputation);
            button(p.gameObject, "Close", p.dismiss);
            return p;
        }

        public PopupInterpersonalActions getInterpersonalActions(Person person)
        {
            Overmind o = world.overmind;
            PopupInterpersonalActions p = panel("Interpersonal").AddComponent<PopupInterpersonalActions>();
            p.agent = person;
            p.world = world;
            p.words = text(p.gameObject, "Words", "Act through " + person.getRankAndName() + " on someone they can reach");
            button(p.gameObject, "Share views (" + (int)o.cost_shareViews + " power)", p.shareViews);
            button(p.gameObject, "Empty (" + (int)o.cost_empty + " power)", p.empty);
            button(p.gameObject, "Alter vote (" + (int)o.costinter_alterVote + " power)", p.alterVote);
            button(p.gameObject, "Close", p.dismiss);
            return p;
        }

        public PopupDarkActions getDarkActions(Person person)
        {
            PopupDarkActions p = panel("Dark Acts").AddComponent<PopupDarkActions>();
            p.person = person;
            p.world = world;
            p.words = text(p.gameObject, "Words", "Dark acts upon " + person.getRankAndName());
            // The detonation price is computed for this person here for the label, and again
            // inside detonate.
            button(p.gameObject, "Detonate (" + (int)world.overmind.getCostExplode(person) + " power)", p.detonate);
            button(p.gameObject, "Close", p.dismiss);
            return p;
        }

        public PopupHexActions getHexActions(Hex hex)
        {
            PopupHexActions p = panel("World Action").AddComponent<PopupHexActions>();
            p.hex = hex;
            p.world = world;
            p.words = text(p.gameObject, "Words", "Act upon " + hex.getName());
            button(p.gameObject, "Enshadow traders (" + (int)world.overmind.cost_enshadow + " power)", p.enshadow);
            button(p.gameObject, "Close", p.dismiss);
            return p;
        }

        public PopupAddVote getCallVote(Society society)
        {
            // world is set before setTo, which reads world.globalDiplomacy. The buttons are made
            // after setTo, so their ids match the order of issues.
            PopupAddVote p = panel("Call Vote").AddComponent<PopupAddVote>();
            p.world = world;
            p.setTo(society);
            text(p.gameObject, "Words", "Choose the issue " + society.getName() + " votes on next");
            for (int i = 0; i < p.issues.Count; i++)
            {
                int id = i;
                // This turns the type name into a label: Issue_DeclareWar loses its prefix to
                // become DeclareWar, and the regex puts a space at each lower-to-upper boundary,
                // giving Declare War.
                string kind = Regex.Replace(p.issues[i].GetType().Name.Replace("Issue_", ""), "([a-z])([A-Z])", "$1 $2");
                button(p.gameObject, kind + " (" + string.Join(" / ", p.issues[i].getOpts()) + ")", () => p.choose(id));
            }
            button(p.gameObject, "Close", p.dismiss);
            return p;
        }

        /// <summary>
        /// The ritual's image and its name label are set once here, when the indicator is built.
        /// </summary>
        public RitualIndicator getRitualIndicator(OngoingRitual ritual)
        {
            RitualIndicator r = panel("Ritual").AddComponent<RitualIndicator>();
            r.ritual = ritual;
            r.world = world;
            r.image = child<Image>(r.gameObject, "Image");
            r.image.sprite = ritual.image;
            r.words = text(r.gameObject, "Words", ritual.ritual.getName());
            return r;
        }
    }
}

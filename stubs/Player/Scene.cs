// Stand-in for the engine's player and the game's scene: not part of the game. It creates what the
// scene would hold (camera, World, UIMaster, MainMenu, GraphicalMap, the panels, stores, canvases,
// texts and buttons) and wires their fields and button clicks to the game's handlers.
using System.Collections.Generic;
using System.Reflection;
using Assets.Code;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public class Scene
    {
        public Camera cam;
        public World world;
        public UIMaster ui;
        public MainMenu menu;
        public GraphicalMap map;
        public Dictionary<Canvas, string> canvases = new Dictionary<Canvas, string>();

        public static GameObject make(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        Text text(Transform parent, string name)
        {
            return world.prefabStore.text(parent.gameObject, name, string.Empty);
        }

        Image image(Transform parent, string name)
        {
            return world.prefabStore.child<Image>(parent.gameObject, name);
        }

        Button button(Transform parent, string label, UnityAction action)
        {
            return world.prefabStore.button(parent.gameObject, label, action);
        }

        Canvas canvas(string name)
        {
            Canvas c = make(name, null).AddComponent<Canvas>();
            canvases[c] = name;
            return c;
        }

        public Scene()
        {
            cam = make("Main Camera", null).AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            cam.orthographicSize = 5;
            cam.aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
            make("EventSystem", null).AddComponent<EventSystem>();

            GameObject root = make("World", null);
            world = root.AddComponent<World>();
            world.cam = cam;
            world.imageStore = root.AddComponent<ImageStore>();
            foreach (FieldInfo f in typeof(ImageStore).GetFields())
            {
                if (f.FieldType == typeof(Sprite))
                {
                    f.SetValue(world.imageStore, TextureStore.blank(f.Name));
                }
            }
            world.textureStore = root.AddComponent<TextureStore>();
            world.prefabStore = root.AddComponent<PrefabStore>();
            world.prefabStore.world = world;

            ui = make("UI", null).AddComponent<UIMaster>();
            ui.world = world;
            world.ui = ui;

            map = make("Map", null).AddComponent<GraphicalMap>();
            map.world = world;
            map.ui = ui;
            map.outerCamera = cam;
            map.prefabStore = world.prefabStore;
            map.selector = make("Selector", null);
            map.selector.AddComponent<SpriteRenderer>();
            world.graphicalMap = map;
            ui.map = map;

            ui.canvasMainMenu = canvas("Main Menu");
            menu = ui.canvasMainMenu.gameObject.AddComponent<MainMenu>();
            menu.world = world;
            Transform t = ui.canvasMainMenu.transform;
            ui.buttonContinue = button(t, "New Game", menu.buttonContinue);
            menu.bContinue = ui.buttonContinue;
            button(t, "Tutorial", menu.buttonTutorial);
            menu.bExit = button(t, "Exit", menu.buttonExit);

            ui.canvasMajorButtons = canvas("Court Buttons");
            t = ui.canvasMajorButtons.transform;
            ui.buttonEndTurn = button(t, "End Turn", ui.bEndTurn);
            ui.buttonMainMenu = button(t, "Main Menu", ui.bMainMenu);
            ui.buttonTakeAction = button(t, "Take Action", ui.bTakeAction);
            ui.buttonInterpersonal = button(t, "Interpersonal", ui.bInterpersonal);
            ui.buttonDark = button(t, "Dark Acts", ui.bDarkActs);
            ui.buttonFindAgent = button(t, "Find Agent", ui.bFindAgent);
            ui.buttonCallVote = button(t, "Call Vote", ui.bCallVote);
            button(t, "Voting", ui.bVoting);
            button(t, "World Map", ui.bWorldMap);

            ui.canvasSelect = canvas("Select");
            t = ui.canvasSelect.transform;
            ui.selectPrompt = text(t, "Prompt");
            ui.buttonCancelSelect = button(t, "Cancel", ui.bCancelSelect);

            ui.canvasFocalUI = canvas("Court Panel");
            UIPanelFocalSlot panel = ui.canvasFocalUI.gameObject.AddComponent<UIPanelFocalSlot>();
            t = ui.canvasFocalUI.transform;
            panel.world = world;
            panel.imLayerA = image(t, "LayerA");
            panel.imLayerB = image(t, "LayerB");
            panel.imLayerC = image(t, "LayerC");
            panel.flag = image(t, "Flag");
            panel.socName = text(t, "Society");
            panel.nameBox = text(t, "Name");
            panel.manaText = text(t, "Power");
            panel.topRight = text(t, "Status");
            panel.mainText = text(t, "Details");
            ui.uiFocalSlot = panel;

            ui.canvasWorldUI = canvas("World Map");
            UIMapCanvas side = ui.canvasWorldUI.gameObject.AddComponent<UIMapCanvas>();
            t = ui.canvasWorldUI.transform;
            side.world = world;
            side.topRight = text(t, "Status");
            side.textMana = text(t, "Power");
            side.title = text(t, "Hex");
            side.body = text(t, "Details");
            side.ritualList = make("Rituals", t);
            button(t, "End Turn", ui.bEndTurn);
            button(t, "Main Menu", ui.bMainMenu);
            ui.buttonSocietalView = button(t, "Social View", ui.bSocialView);
            ui.buttonRitualAction = button(t, "Ritual", ui.bRitualAction);
            ui.buttonChangeCity = button(t, "Change City", ui.bMoveCity);
            ui.buttonTakeWorldAction = button(t, "Take World Action", ui.bWorldAction);
            side.buttonWorldAction = button(t, "World Action", ui.bWorldAction);
            side.buttonFindAgent = button(t, "Find Agent", ui.bFindAgentSociety);
            ui.hexViewSidebar = side;

            GraphBasic graph = make("Graph", null).AddComponent<GraphBasic>();
            graph.ui = ui;
            graph.lines = make("Lines", graph.transform).AddComponent<LineRenderer>();
            graph.xAxis = image(graph.transform, "X axis");
            graph.yAxis = image(graph.transform, "Y axis");
            graph.close = button(graph.transform, "Close", graph.buttonClose);
            graph.gameObject.SetActive(false);
            world.graphUp = graph;
        }
    }
}

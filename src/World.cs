/*
 * Drives the game world. gen loads stores, builds the Map with its diplomacy, overmind and crisis
 * manager, links the graphical map, then runs 100 pre-turns before enabling graphics. Each
 * turnTick runs crises, the overmind and every surviving society under turnLock, then ticks the
 * map, then recomputes population and shadow statistics. Update refreshes static UI scale factors
 * every frame from the screen size. The societies, overmind and globalDiplomacy properties read
 * through map, so they need gen to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code
{
    public class World : MonoBehaviour
    {
        /// <summary>
        /// Reference resolution; Update divides the screen size by these values to get the scale
        /// factors.
        /// </summary>
        public static float targetResX = 1366;
        public static float targetResY = 768;
        public static float masterScale = 1;
        public static float scaleX = 1;
        public static float scaleY = 1;
        public static Vector3 masterScaleAsVect = new Vector3(1, 1, 1);
        public static Vector3 slotScale  = new Vector3(1, 1, 1);

        public ImageStore imageStore;
        public TextStore textStore;
        public TextureStore textureStore;
        public UIMaster ui;
        public PrefabStore prefabStore;

        public GraphBasic graphUp;
        public GraphicalMap graphicalMap;

        public Camera cam;

        public Map map;

        public bool turnLock;
        public bool graphicsOn;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Scale is the smaller of the width and height ratios so the UI fits both axes. E.g.
        // 1920x1080 gives about 1.406 for both, and 1366x1024 gives min(1.0, 1.333) = 1.0. A zero
        // dimension resets masterScale to 1 but leaves scaleX and scaleY as last computed.
        float xRes = Screen.width;
        float yRes = Screen.height;

        if (xRes > 0 && yRes > 0)
        {
            xRes = xRes / targetResX;
            yRes = yRes / targetResY;

            scaleX = xRes;
            scaleY = yRes;

            masterScale = Mathf.Min(xRes,yRes);
            masterScaleAsVect = new Vector3(masterScale, masterScale, 1);
        }
        else
        {
            masterScale = 1;
        }
    }
    

    public List<SocialGroup> societies
    {
        get
        {
            return map.societies;
        }
    }

    public Overmind overmind
    {
        get
        {
            return map.overmind;
        }
    }

    public GlobalDiplomacy globalDiplomacy
    {
        get
        {
            return map.globalDiplomacy;
        }
    }
    

    
	public void turnTick()
    {
        // turnLock is held while crises, the overmind and societies act, and released before
        // map.turnTick.
        turnLock = true;
        
        // Crises
        if (map.crisisManager != null)
        {
            map.crisisManager.turnTick();
        }
        //Overmind actions
        overmind.turnTick();
        
        // Iterates a copy so that gone societies can be removed from the live list mid-loop
        // without breaking enumeration; gone societies get no tick.
        List<SocialGroup> tempSocieties = new List<SocialGroup>();
        tempSocieties.AddRange(societies);
        foreach (SocialGroup s in tempSocieties)
        {
            if (!s.isGone())
            {
                s.turnTick();
            }
            else
            {
                societies.Remove(s);
            }
        }

        turnLock = false;
        map.turnTick();

        // Statistics are rebuilt from zero each turn. If total population is zero, data_pShadow
        // keeps its previous value, avoiding a division by zero.
        data_population = 0;
        data_nShadowed = 0;
        {
            List<Settlement> temp = new List<Settlement>();
            temp.AddRange(map.settlements);
            // Only City, Town and Loc_DarkTower contribute; other settlement types are ignored.
            // Shadowed population is population times shadow, e.g. 200 people at 0.25 shadow add
            // 50.
            foreach (Settlement set in temp)
            {
                if (set is City)
                {
                    City city = (City)set;
                    data_population += city.population;
                    data_nShadowed += city.population * city.shadow;
                }
                else if (set is Town)
                {
                    Town town = (Town)set;
                    data_population += town.population;
                    data_nShadowed += town.population * town.shadow;
                }
                else if (set is Loc_DarkTower)
                {
                    Loc_DarkTower tower = (Loc_DarkTower)set;
                    data_population += tower.population;
                    data_nShadowed += tower.population; //should always be 100% shadowed for its own pop.
                }
            }
            // Army population raises the total but never the shadowed count, which lowers the
            // shadowed fraction.
            foreach (Army a in map.armies)
            {
                data_population += a.population;
                //armies currently have no shadow
            }
            
            if (data_population > 0)
            {
                data_pShadow = data_nShadowed / data_population;
            }
            // History is appended only once graphicsOn is set, so the pre-turns run by gen leave
            // no entries.
            if (graphicsOn)
            {
                map.shadowHistory.Add(data_pShadow);
            }
        }
    }

    /// <summary>
    /// Only Society instances have slots to scan; other SocialGroup kinds are skipped, and so are
    /// empty slots.
    /// </summary>
    public List<Person> getAllEnthralled()
    {
        List<Person> persons = new List<Person>();
        foreach (SocialGroup s in societies)
        {
            if (s is Society)
            {
                foreach (Slot p in ((Society)s).allSlots)
                {
                    if (p.person != null)
                    {
                        if (p.person.enthralled)
                        {
                            persons.Add(p.person);
                        }
                    }
                }
            }
        }

        return persons;
    }
    /// <summary>
    /// Only logs diagnostics about a society: any settlements or armies still pointing at it,
    /// whether its top is null, and its slot count. It changes no state.
    /// </summary>
    private void checkValidityRemoval(Society soc)
    {
        Debug.Log("Checking removal of " + soc.getName());
        foreach (Settlement city in map.settlements)
        {
            if (city.socialGroup == soc)
            {
                Debug.Log("Removed had settlement");
            }
        }
        foreach (Army a in map.armies)
        {
            if (a.society == soc)
            {
                Debug.Log("Removed had army");
            }
        }
        Debug.Log("top was null " + (soc.top == null));
        Debug.Log("nSlots " + soc.allSlots.Count);
    }

    /// <summary>
    /// True for the person the overmind is watching, or for any enthralled person.
    /// </summary>
    public bool isWatched(Person p)
    {
        return overmind.watched == p || p.enthralled;
    }

    public void gen()
    {
        // Order matters: textures, diseases and traits load before map generation, and diplomacy,
        // overmind and crisis manager are created only after map.gen, so they are built on the
        // generated map.
        Application.targetFrameRate = 60;
        textureStore.load();
        Disease.load();
        Trait.load();

        ui.hexViewSidebar.setToEmpty();

        textStore = new TextStore();
        textStore.load();

        graphicsOn = false;
        map = new Map();
        map.loadGenerators();
        map.world = this;
        map.gen();

        map.globalDiplomacy = new GlobalDiplomacy(this);

        map.overmind = new Overmind(this);

        map.crisisManager = new CrisisManager(this, map, ui);

        graphicalMap.gen(this, map.sizeX, map.sizeY);
        graphicalMap.map = map;
        map.outer = graphicalMap;
        graphicalMap.loadArea(0, 0);
        graphicalMap.checkArmyGraphics();

        
        // map.day is set to minus the pre-turn count, and the pre-turns then run with graphicsOn
        // still false.
        int preturns = 100;
        map.day = -preturns;
        for (int i = 0; i < preturns; i++)
        {
            turnTick();
        }
        // Mana is set to 14 after the pre-turns, replacing whatever they produced.
        overmind.mana = 14;

        graphicsOn = true;
        ui.setStateWorldMap();

        // Serpent graphics are requested only after the world map UI state is set.
        for (int i = 0; i < map.serpents.Count; i++)
        {
            prefabStore.getSerpent(map.serpents[i]);
        }
    }
    /// <summary>
    /// Turn statistics written by turnTick: total population, shadow-weighted population, and their
    /// ratio.
    /// </summary>
    public float data_population;
    public float data_nShadowed;
    public float data_pShadow;

	/// <summary>
	/// Static wrapper that forwards a message to Debug.Log.
	/// </summary>
	public static void Log(String message)
    {
        Debug.Log(message);
    }
}
}

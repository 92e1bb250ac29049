/*
 * A Unity behaviour wired to the main menu buttons. Continue builds the world the first time it is
 * used, then returns the UI to the slot view or the world map. Tutorial switches to the background
 * state and stacks five fullscreen images as blockers. Exit quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
public class MainMenu : MonoBehaviour {

    public Button bExit;
    public Button bContinue;

    public World world;

    void Start()
    {
 
    }

    void Update()
    {
    }

    public void buttonContinue()
    {
        // The world is generated only while it has no map, so later presses resume the same game.
        if (world.map == null)
        {
            world.gen();
        }
        
        // If the player came from the focal slot view, that slot is shown again; any other earlier
        // state goes to the world map.
        if (world.ui.prevState == UIMaster.StateValue.STATE_FOCALSLOT)
        {
            world.ui.setStateSlotFocal(world.ui.focalSlot);
        }
        else
        {
            world.ui.setStateWorldMap();
        }
    }

    /**
	 * Exits the game safely. 
	 */
    public void buttonExit()
    {
        Debug.Log("Quit command registered");
        // Application.Quit has no effect when running inside the Unity editor, so the log line
        // confirms the press there.
        Application.Quit();
    }

    public void buttonTutorial()
    {
        // The background state is set before the blockers are added, so the tutorial images sit
        // over a plain background.
        world.ui.setStateBackground();
        PopupFullscreen blocker = world.prefabStore.getFullscreenImage(world.imageStore.tutorial_start);
        world.ui.addBlocker(blocker.gameObject);
        blocker = world.prefabStore.getFullscreenImage(world.imageStore.tutorial_goal);
        world.ui.addBlocker(blocker.gameObject);
        blocker = world.prefabStore.getFullscreenImage(world.imageStore.tutorial_politics);
        world.ui.addBlocker(blocker.gameObject);
        blocker = world.prefabStore.getFullscreenImage(world.imageStore.tutorial_rituals);
        world.ui.addBlocker(blocker.gameObject);
        blocker = world.prefabStore.getFullscreenImage(world.imageStore.tutorial_strats);
        world.ui.addBlocker(blocker.gameObject);
    }
}
}

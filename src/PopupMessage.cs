using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// A titled message with an image. On dismiss the UI enters nextState, if one was set.
    /// </summary>
    public class PopupMessage : MonoBehaviour
    {
        public Image image;
        public Text title;
        public Text words;
        public UIMaster ui;
        public UIMaster.StateValue nextState = UIMaster.StateValue.STATE_INITIAL;

        public void dismiss()
        {
            ui.removeBlocker(gameObject);
            if (nextState == UIMaster.StateValue.STATE_BACKGROUND)
            {
                ui.setStateBackground();
            }
            else if (nextState == UIMaster.StateValue.STATE_MAIN_MENU)
            {
                ui.setStateMainMenu();
            }
            else if (nextState == UIMaster.StateValue.STATE_WORLD)
            {
                ui.setStateWorldMap();
            }
        }
    }
}

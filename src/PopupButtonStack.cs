using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// One button for each option of a MultioptionClient; choosing one closes the stack and hands
    /// the choice to the client.
    /// </summary>
    public class PopupButtonStack : MonoBehaviour
    {
        public MultioptionClient client;
        public List<Button> buttons = new List<Button>();
        public UIMaster ui;

        public void choose(int id)
        {
            client.takeResponse(id);
            ui.removeBlocker(gameObject);
        }

        public void dismiss()
        {
            ui.removeBlocker(gameObject);
        }
    }
}

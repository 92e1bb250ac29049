using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// A piece of news, read and dismissed.
    /// </summary>
    public class PopupNews : MonoBehaviour
    {
        public Text words;
        public UIMaster ui;

        public void dismiss()
        {
            ui.removeBlocker(gameObject);
        }
    }
}

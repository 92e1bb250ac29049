using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// A full-screen picture, such as a tutorial page.
    /// </summary>
    public class PopupFullscreen : MonoBehaviour
    {
        public Image image;
        public UIMaster ui;

        public void dismiss()
        {
            ui.removeBlocker(gameObject);
        }
    }
}

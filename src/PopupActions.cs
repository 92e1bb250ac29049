using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// A popup of the dark power's actions: it tells why an action was refused, and closes.
    /// </summary>
    public class PopupActions : MonoBehaviour
    {
        public World world;
        public Text words;

        /// <summary>
        /// Shows the news and closes this popup, so the news comes next.
        /// </summary>
        public void tell(string why)
        {
            PopupNews news = world.prefabStore.getNews(why);
            world.ui.addBlocker(news.gameObject);
            dismiss();
        }

        public void dismiss()
        {
            world.ui.removeBlocker(gameObject);
        }
    }
}

using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// A bare sprite laid over a hex, such as a serpent's segment.
    /// </summary>
    public class PopupBaseHex : MonoBehaviour
    {
        public SpriteRenderer sprite;
    }
}

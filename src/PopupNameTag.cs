using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// A settlement's name shown on its hex.
    /// </summary>
    public class PopupNameTag : MonoBehaviour
    {
        public Text words;
    }
}

/*
 * Holds sprite references in public fields for other code to read; its Start and Update do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class ImageStore : MonoBehaviour
    {
        public Sprite im_base;
        public Sprite im_blue;

        public Sprite tutorial_start;
        public Sprite tutorial_goal;
        public Sprite tutorial_politics;
        public Sprite tutorial_rituals;
        public Sprite tutorial_strats;

        public void Start()
        {

        }

        public void Update()
        {

        }
    }
}

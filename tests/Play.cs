using System;
using Assets.Code;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Builds the scene as the start program does and runs its frames.
    /// </summary>
    public static class Play
    {
        public static Scene scene(int seed)
        {
            Eleven.random = new System.Random(seed);
            Frame.clear();
            Scene s = new Scene();
            frames(2);
            return s;
        }

        public static Scene newGame(int seed)
        {
            Scene s = scene(seed);
            s.menu.buttonContinue();
            frames(2);
            return s;
        }

        public static void frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame.step();
            }
        }

        /// <summary>
        /// Dismisses every popup, in turn.
        /// </summary>
        public static void dismissAll(Scene s)
        {
            for (int i = 0; i < 200 && s.ui.blocker != null; i++)
            {
                foreach (UnityEngine.UI.Button b in s.ui.blocker.GetComponentsInChildren<UnityEngine.UI.Button>())
                {
                    string l = b.GetComponentInChildren<UnityEngine.UI.Text>().text;
                    if (l == "OK" || l == "Close" || l == "Next")
                    {
                        b.onClick.Invoke();
                        break;
                    }
                }
                frames(1);
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// The world's shadow over the days played, drawn by the graph on the same object, whose close
    /// button dismisses it.
    /// </summary>
    public class PopupPlayback : MonoBehaviour
    {
        public GraphBasic graph;
        public Text words;

        public void setTo(Map map)
        {
            float peak = 0;
            foreach (float f in map.shadowHistory)
            {
                peak = Mathf.Max(peak, f);
            }
            words.text = "The fall of night: world shadow over " + map.shadowHistory.Count + " days, peaking at " + (int)(100 * peak) + "%";
            graph.setData(map.shadowHistory);
        }
    }
}

/*
 * Plots a list of values as a line in a popup graph, which the close button removes from the UI
 * blocker stack. setData spreads x over 10 units starting at -5.5. It scales y so the value of
 * largest magnitude sits 5 units from a baseline at -2, then hands the points to the LineRenderer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code;

public class GraphBasic : MonoBehaviour
{
    public LineRenderer lines;
    private LineRenderer lineRenderer;
    private Vector3[] points;
    public UIMaster ui;
    public Button close;
    public Image xAxis;
    public Image yAxis;
    public Color c1 = Color.yellow;
    public Color c2 = Color.red;
    public int lengthOfLineRenderer = 20;

    // Use this for initialization
    void Start()
    {
        ;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(List<float> vals)
    {
        points = new[] { new Vector3(1f, 1f, 0f),
                         new Vector3(2f, 2f, 0f)};

        lineRenderer = lines;
        lineRenderer.widthMultiplier = 0.05f;
        lineRenderer.numPositions = lengthOfLineRenderer;

        xAxis.transform.localPosition = new Vector3(0, -125f, 0f);

        float xsize = 10f;
        float xstart = -5.5f;
        float ysize = 5f;
        float ystart = (-2f);


        // Chekcing Values
        if (vals.Count == 0)
        {
            // An empty list returns after only the width, position count and x axis are set.
            return;
        }
        // For example, [0, 2, 4] gives xshift 10/3 ≈ 3.33 and yshift 5/4 = 1.25, so the points are
        // (-5.5, -2), (-2.17, 0.5) and (1.17, 3).
        float xshift = xsize / vals.Count;
        float yshift = 0.1f;
        float maxV = vals[0];
        float minV = vals[0];
        foreach (float v in vals)
        {
            if (v > maxV)
            {
                maxV = v;
            }
            if (v < minV)
            {
                minV = v;
            }
        }

        // When all values are equal, the fixed 0.1 scale is kept, which also avoids dividing by
        // zero when every value is 0.
        if (maxV != minV)
        {
            yshift = (ysize / Mathf.Max(Mathf.Abs(maxV), Mathf.Abs(minV)));
        }
        // End of Checking Values

        points = new Vector3[vals.Count];

        for (int i = 0; i < vals.Count; i++)
        {
            points[i] = new Vector3(xstart + (xshift * i), ystart + (yshift * vals[i]), -5f);
        }
        // The position count is reset to the data length so the renderer draws exactly these
        // points.
        lines.numPositions = points.Length;

        lineRenderer.SetPositions(points);
    }

    public void buttonClose()
    {
        ui.removeBlocker(this.gameObject);
    }
}

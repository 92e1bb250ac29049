/*
 * Draws one Army on the map as a unit sprite and a shield that glide toward its hex each frame.
 * Update destroys the object once its Army is gone, has been taken over by a newer GraphicalArmy,
 * or stands on a hex with no sprite. checkData picks the unit sprite and the shield colour from
 * the army's type and society.
 */
using UnityEngine;
using Assets.Code;
using UnityEngine.UI;


public class GraphicalArmy : MonoBehaviour
{
    public GraphicalMap map;
    public SpriteRenderer sArmy;
    public SpriteRenderer sShield;

    public static Color colBright = new Color(1f, 1f, 1f);
    public static Color colShade = new Color(0.4f, 0.4f, 0.4f);
    public static Color colInvisible = new Color(0.4f, 0.4f, 0.4f, 0f);
    public static Color colFaded = new Color(1f, 1f, 1f, 0.5f);

    public Army inner;
    public Vector3 loc = new Vector3(0, 0, 0);
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (inner == null)
        {
            Destroy(gameObject);
            return;
        }
        // A newer GraphicalArmy may have replaced this one. The link is left to the newer one.
        if (inner.graphical != this)
        {
            Destroy(gameObject);
            return;
        }

        if (map.hexSprites[inner.hex.x, inner.hex.y] != null)
        {
            loc = map.hexSprites[inner.hex.x, inner.hex.y].transform.localPosition;
            loc.z = -1f;
            Vector3 diff = loc - this.transform.localPosition;
            // Gaps above 0.07 close by 20% per frame, an eased slide; within 0.07 the sprite snaps
            // onto the hex.
            if (diff.magnitude > 0.07f)
                diff *= 0.2f;
            this.transform.localPosition += diff;
            if (inner.enshadowed == true)
                sArmy.color = colShade;
            else
                sArmy.color = colBright;

            if (inner.hex.settlement != null)
            {
                // Inside a settlement the unit sprite is hidden and only the shield shows, faded
                // for non-military armies.
                sArmy.color = colInvisible;
                if (inner.isMilitary() == false)
                    sShield.color = colFaded;
            }
        }
        else
        {
            // The army is unlinked before this object is destroyed, so it no longer points at a
            // dead view.
            inner.graphical = null;
            Destroy(gameObject);
            return;
        }
    }

    public void checkData()
    {
        if (inner is Army_Trader)
        {
            sArmy.sprite = inner.world.textureStore.unit_trader;
            // Traders and refugees draw at 0.7 scale; other kinds keep the scale they already
            // have.
            gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
        else if (inner is Army_Army)
        {
            // Armies of a Soc_Barb society use the worm sprite instead of the regular army one.
            if (inner.society is Soc_Barb)
            {
                sArmy.sprite = inner.world.textureStore.unit_worm;
            }
            else
            {
                sArmy.sprite = inner.world.textureStore.unit_army;
            }
        }
        else if (inner is Army_Darkling)
        {
            sArmy.sprite = inner.world.textureStore.unit_darkling;
        }
        else if (inner is Army_Refugee)
        {
            sArmy.sprite = inner.world.textureStore.unit_refugee;
            gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
        if (sShield != null)
        {
            if (inner.society != null)
            {
                sShield.color = inner.society.color;
            }
            else
            {
                // Armies with no society get a black shield.
                sShield.color = new Color(0, 0, 0);
            }
        }
    }

}

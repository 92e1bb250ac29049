/*
 * Draws one Slot of a society's hierarchy as a sprite with a name, a subtitle and a side text, and
 * lays out the neighbourhood of whichever slot is centred. centre() makes this slot the UI's focal
 * slot, hides and refreshes every slot of the society through checkData, and then reveals the
 * peers, the superior or lord, the subordinates and the fellow residents. It gives each of them a
 * target position in loc. Update eases each visible transform toward its loc every frame and shows
 * or hides the renderers according to visible. visPass lets centre tell slots that were already on
 * screen from newly revealed ones, which start from an offset position and slide in.
 */
using Assets.Code;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class GraphicalSlot : MonoBehaviour
    {
        /// <summary>
        /// Field initialisers run per instance, so each new slot takes the next value of the shared
        /// counter: the first gets 1, the next 2, and so on.
        /// </summary>
        public int ID = ++IDCount;
        public static int IDCount = 0;

        public SpriteRenderer selectionUnderlay;
        public SpriteRenderer sRenderer;
        public BoxCollider2D sCollider;
        public Text subtitle;
        public Text nameText;
        public Text sideText;
        public static float scale = 1f;

        /// <summary>
        /// Target position set by centre; Update moves the transform toward it rather than jumping
        /// there.
        /// </summary>
        public Vector3 loc;

        /// <summary>
        /// Gates the collider, the texts and the sprite in Update, and gates mouse-over handling.
        /// </summary>
        public bool visible = false;
        /// <summary>
        /// Holds the pass number of the last centre call during which this slot had been visible;
        /// it is compared with the new pass to spot newly revealed slots.
        /// </summary>
        public int visPass;

        public World world;
        public Slot inner;
        private string str;

        void Start()
        {

        }
        void Update()
        {
            // Fetched lazily in case the collider was not assigned on the component.
            if (sCollider == null)
            {
                sCollider = GetComponent<BoxCollider2D>();
            }

            // Disabling the collider on hidden slots also stops the mouse events that Unity routes
            // through it.
            sCollider.enabled = visible;
            subtitle.enabled = visible;
            sideText.enabled = visible;
            sRenderer.enabled = visible;
            nameText.enabled = visible;

            // Hidden slots lose their underlay and skip movement and scaling entirely.
            if (!visible)
            {
                selectionUnderlay.enabled = false;
                return;
            }

            // Farther than 0.02 away, the slot moves 5% of the remaining gap per frame, which
            // gives an easing glide: 2 units away moves 0.1 this frame. Within 0.02 the full
            // remainder is applied, so it snaps into place.
            Vector3 off = loc - transform.position;
            if (off.magnitude > 0.02f)
            {
                off *= 0.05f;
            }
            transform.Translate(off);

            // While the UI is picking a person, only slots the UI accepts get a translucent white
            // underlay. Otherwise only the focal slot gets a translucent olive one.
            if (world.ui.state == UIMaster.StateValue.STATE_SELECT_PERSON)
            {
                selectionUnderlay.enabled = world.ui.isSelectable(this);
                selectionUnderlay.color = new Color(1, 1, 1, 0.5f);
            }
            else if (this == world.ui.focalSlot)
            {
                selectionUnderlay.enabled = true;
                selectionUnderlay.color = new Color(0.5f, 0.5f, 0.0f, 0.5f);
            }
            else
            {
                selectionUnderlay.enabled = false;
            }

            // Scale is reapplied every frame as 90% of the world's shared slot scale.
            transform.localScale = World.slotScale * 0.9f;
        }

        /// <summary>
        /// Rebuilds the side text from scratch on each call. Empty slots end with a blank name and
        /// blank side text, but their colours and sprite are left as they were.
        /// </summary>
        public void checkData()
        {
            str = string.Empty;

            nameText.text = string.Empty;

            if (inner.person != null)
            {
                // With no outer link on the person, the society's bindAllSlots runs first;
                // person.outer is later handed to the texture store.
                if (inner.person.outer == null)
                {
                    inner.soc.bindAllSlots();
                }

                // The three support values are recomputed and stored on the person before the rise
                // and drop figures below read them.
                inner.person.underlingSupport = inner.person.getUnderlingSupport();
                inner.person.peerSupport = inner.person.getPeerSupport();
                inner.person.socialSupport = inner.person.getSocialSupport();

                nameText.text = inner.person.getRankAndName();

                str += "\nRep " + ((int)inner.person.reputation);

                // Rise chance is this person's peer support over the master's underling support,
                // halved. For example, peer 3 against underling 6 gives 3/6/2 = 0.25, shown as
                // "Rise: 25%".
                if (inner.soc.policy_hasElections && inner.master != null)
                {
                    // can you rise?
                    if (inner.master.person != null)
                    {
                        float riseChance = inner.person.peerSupport;
                        if (inner.master.person.underlingSupport > 0)
                        {
                            riseChance /= inner.master.person.underlingSupport;
                            riseChance /= 2;
                        }
                        else if (riseChance > 0)
                        {
                            riseChance = 2f;
                        }
                        else if (riseChance == 0)
                        {

                        }
                        else 
                        {
                            // Both values are negative here (or the master's is zero), so the
                            // ratio is flipped. For example, master -4 and peer -2 gives -4/-2/2 =
                            // 1, or 100%.
                            riseChance = inner.master.person.underlingSupport;
                            riseChance /= inner.person.peerSupport;
                            riseChance /= 2;
                        }

                        // Clamped to ±2, then truncated to a whole percent.
                        if (riseChance > 2f)
                        {
                            riseChance = 2f;
                        }
                        if (riseChance < -2f)
                        {
                            riseChance = -2f;
                        }

                        str += "\nRise: " + ((int)(100 * riseChance)) + "%";
                    }
                    else
                    {
                        // With the master slot vacant, the raw peer support is printed as the
                        // percentage, not multiplied by 100.
                        str += "\nRise: " + ((int)(inner.person.peerSupport)) + "%";
                    }
                }

                // Drop chance is the highest threat from any occupied subordinate slot, starting
                // from 0. For example, underling support 4 with subordinates of peer support 2 and
                // 6 gives 0.25 and 0.75, shown as "Drop: 75%".
                if (inner.soc.policy_hasElections && inner.subs.Count > 0)
                {
                    float best = 0f;
                    // can somebody drop you?
                    if (inner.person.underlingSupport > 0)
                    {
                        foreach (Slot s in inner.subs)
                        {
                            if (s.person == null)
                            {
                                continue;
                            }
                            float chance = s.person.peerSupport / inner.person.underlingSupport;
                            chance /= 2f;
                            if (chance > best)
                            {
                                best = chance;
                            }
                        }
                    }
                    else if (inner.person.underlingSupport == 0)
                    {
                        // With zero underling support, any subordinate with positive peer support
                        // makes the drop chance the 200% maximum.
                        foreach (Slot s in inner.subs)
                        {
                            if (s.person == null)
                            {
                                continue;
                            }
                            if (s.person.peerSupport > 0)
                            {
                                best = 2f;
                            }
                        }
                    }
                    else
                    {
                        // With negative underling support, a subordinate with negative peer
                        // support contributes underling/peer/2, which is positive. A subordinate
                        // with zero or positive support sets the 200% maximum, and later smaller
                        // values cannot lower it.
                        foreach (Slot s in inner.subs)
                        {
                            if (s.person == null)
                            {
                                continue;
                            }
                            if (s.person.peerSupport < 0)
                            {
                                float chance = inner.person.underlingSupport / s.person.peerSupport;
                                chance /= 2f;
                                if (chance > best)
                                {
                                    best = chance;
                                }
                            }
                            else
                            {
                                best = 2f;
                            }
                        }


                    }
                    if (best > 2f)
                    {
                        best = 2f;
                    }
                    if (best < -2f)
                    {
                        best = -2f;
                    }

                    str += "\nDrop: " + ((int)(best * 100)) + "%";
                }

                // Shadow darkens the sprite evenly: shadow 0.3 gives a grey of 0.7.
                float r = 1f - inner.person.shadow;
                sRenderer.color = new Color(r, r, r);

                inner.soc.world.textureStore.assignPerson(inner.person.outer);

                // Rank 3 or above shows the king sprite, 2 duke, 1 count, 0 baron, and any
                // negative rank the basic sprite.
                if (inner.rank >= 3)
                {
                    sRenderer.sprite = world.textureStore.slotKing;
                }
                else if (inner.rank == 2)
                {
                    sRenderer.sprite = world.textureStore.slotDuke;
                }
                else if (inner.rank == 1)
                {
                    sRenderer.sprite = world.textureStore.slotCount;
                }
                else if (inner.rank == 0)
                {
                    sRenderer.sprite = world.textureStore.slotBaron;
                }
                else
                {
                    sRenderer.sprite = world.textureStore.slotBasic;
                }
            }

            // Needs a focal slot to be set. The subtitle colour shows how this person feels about
            // the focal person, and the side text colour shows the reverse. The focal slot itself
            // is coloured by its own self-liking.
            if (inner.person != null && world.ui.focalSlot.inner.person != null)
            {
                float likesFocal = inner.person.getLiking(world.ui.focalSlot.inner.person);
                float red = 1f;
                float green = 1f;
                float blue = 1f;
                float strength = 0f;

                // Positive liking fades red and blue toward green, and zero or negative liking
                // fades green and blue toward red. Strength is |liking|/100 capped at 1. For
                // example, liking 40 gives (0.6, 1, 0.6), and liking 0 stays white.
                if (likesFocal > 0)
                {
                    strength = likesFocal / 100f;
                    if (strength > 1f)
                    {
                        strength = 1f;
                    }
                    red = (1f - strength);
                    blue = (1f - strength);
                }
                else
                {
                    strength = likesFocal / -100f;
                    if (strength > 1f)
                    {
                        strength = 1f;
                    }
                    green = (1f - strength);
                    blue = (1f - strength);
                }


                subtitle.color = new Color(red, green, blue);

                float focalLikes = world.ui.focalSlot.inner.person.getLiking(inner.person);
                red = 1f;
                green = 1f;
                blue = 1f;
                strength = 0f;

                if (focalLikes > 0)
                {
                    strength = focalLikes / 100f;
                    if (strength > 1f)
                    {
                        strength = 1f;
                    }
                    red = (1f - strength);
                    blue = (1f - strength);
                }
                else
                {
                    strength = focalLikes / -100f;
                    if (strength > 1f)
                    {
                        strength = 1f;
                    }
                    green = (1f - strength);
                    blue = (1f - strength);
                }

                sideText.color = new Color(red, green, blue);
            }

            sideText.text = str;

        }

        public Person getPerson()
        {
            return inner.person;
        }

        /// <summary>
        /// Maps each subordinate Slot to its graphical counterpart in list order, vacant slots
        /// included.
        /// </summary>
        public List<GraphicalSlot> getSubs()
        {
            List<GraphicalSlot> ret = new List<GraphicalSlot>();
            foreach (Slot s in inner.subs)
            {
                ret.Add(s.outer);
            }
            return ret;
        }

        /// <summary>
        /// Returns every slot under the same master, this one included. A slot with no master
        /// returns a list holding only itself.
        /// </summary>
        public List<GraphicalSlot> getPeersIncludingSelf()
        {
            List<GraphicalSlot> ret = new List<GraphicalSlot>();
            if (inner.master == null)
            {
                ret.Add(this);
                return ret;
            }
            foreach (Slot s in inner.master.subs)
            {
                ret.Add(s.outer);
            }
            return ret;
        }

        private void OnMouseOver()
        {
            if (!visible)
            {
                return;
            }

            world.ui.slotMouseOver = this;
        }

        /// <summary>
        /// Clears the hover record only if it still points here, so a later slot's OnMouseOver that
        /// already fired is not wiped out.
        /// </summary>
        private void OnMouseExit()
        {
            if (world.ui.slotMouseOver != this)
            {
                return;
            }

            world.ui.slotMouseOver = null;
        }

        /// <summary>
        /// The focal slot is set before the refresh loop because checkData colours every slot by
        /// liking toward the focal person.
        /// </summary>
        public void centre()
        {
            // hide all cells
            world.ui.focalSlot = this;

            // Slots visible before this call are stamped with the new pass before everything is
            // hidden. Any slot revealed below without that stamp was off screen, so it gets a
            // starting offset and slides in from it.
            int pass = Eleven.random.Next();
            foreach (GraphicalSlot gs in inner.soc.slots())
            {
                if (gs.visible)
                {
                    gs.visPass = pass;
                }
                gs.visible = false;
                gs.checkData();
            }

            visible = true;
            loc = new Vector3(0, 1.5f, 0);

            Camera cam = this.world.cam;
            // orthographicSize × aspect is half the visible width, so the layout spans 1.5
            // half-widths, and each spacing step is a sixth of that.
            float column = cam.orthographicSize * cam.aspect;
            float width = column * 1.5f;

            subtitle.text = "Target";

            // find peers
            List<GraphicalSlot> peers = getPeersIncludingSelf();
            peers.Remove(this);
            if (peers.Count > 0)
            {
                float split = width / 6;

                float nextGap = 0;

                // Peers alternate around the centre at growing gaps. With a split of 1, peers 0 to
                // 3 land at x = -1, 1, -2, 2.
                for (int i=0; i<peers.Count; i++)
                {
                    peers[i].subtitle.text = "Peer";
                    if (i % 2 == 0)
                    {
                        nextGap += split;
                    }
                    float useOffset = nextGap;
                    if (i % 2 == 0)
                    {
                        useOffset = -nextGap;
                    }
                    peers[i].loc = new Vector3(useOffset, 1.5f, 0);
                    peers[i].visible = true;
                    if (peers[i].visPass != pass)
                    {
                        // Newly shown peers start one unit above their row.
                        peers[i].transform.Translate(new Vector3(0f, 1f, 0f));
                    }

                }
            }

            // find superior
            if (inner.master != null)
            {
                // The superior sits above the focal slot, and a newly shown one drops in from 17
                // units higher.
                inner.master.outer.loc = new Vector3(0, 3.75f , 0);
                inner.master.outer.visible = true;
                inner.master.outer.subtitle.text = "Superior";
                if (inner.master.outer.visPass != pass)
                {
                    inner.master.outer.transform.Translate(new Vector3(0f, 17f, 0f));
                }
            }
            else
            {
                // A slot with no master shows, if there is one, the lord slot of the place it
                // belongs to, labelled "Lord".
                if (inner.belongsTo != null && inner.belongsTo.lordSlot != null)
                {
                    inner.belongsTo.lordSlot.outer.loc = new Vector3(0, 3.75f, 0);
                    inner.belongsTo.lordSlot.outer.visible = true;
                    inner.belongsTo.lordSlot.outer.subtitle.text = "Lord";
                    if (inner.belongsTo.lordSlot.outer.visPass != pass)
                    {
                        inner.belongsTo.lordSlot.outer.transform.Translate(new Vector3(0f, 17f, 0f));
                    }
                }
            }

            // find subordinates
            List<GraphicalSlot> subGs = getSubs();
            if (subGs.Count > 0)
            {
                float split = width / 6;

                float nextGap = 0;
                int count = 0;
                // The first subordinate sits centred, and later ones alternate outward; the x is
                // negated. With a split of 1, subordinates 0 to 4 land at x = 0, -1, 1, -2, 2.
                // Newly shown ones rise from 16 units below.
                foreach (GraphicalSlot gs in subGs)
                {
                    gs.subtitle.text = "Subordinate";
                    if (count == 0)
                    {
                        // nothing
                    }
                    else if (count % 2 == 1)
                    {
                        nextGap += split;

                    }
                    float useOffset = nextGap;
                    if (count % 2 == 0)
                    {
                        useOffset = -nextGap;
                    }
                    gs.loc = new Vector3(-useOffset, -0.5f, 0);
                    gs.visible = true;
                    if (gs.visPass != pass)
                    {
                        gs.transform.Translate(new Vector3(0f, -16f, 0f));
                    }
                    count++;

                }
            }

            // find fellow residents
            List<GraphicalSlot> resGs = getResidents();
            if (resGs.Contains(this))
            {
                resGs.Remove(this);
            }
            if (resGs.Count > 0)
            {
                float split = width / 6;

                float nextGap = 0;
                int count = 0;
                // Same centred alternating layout as subordinates, but not negated: x = 0, 1, -1,
                // 2, -2 for a split of 1. Female occupants get the female title.
                foreach (GraphicalSlot gs in resGs)
                {
                    gs.subtitle.text = gs.inner.slotTitle;
                    if (gs.inner.person != null && !gs.inner.person.isMale)
                    {
                        gs.subtitle.text = gs.inner.slotTitleF;
                    }

                    if (count == 0)
                    {
                        // nothing
                    }
                    else if (count % 2 == 1)
                    {
                        nextGap += split;
                    }
                    float useOffset = nextGap;
                    if (count % 2 == 0)
                    {
                        useOffset = -nextGap;
                    }
                    gs.loc = new Vector3(useOffset, -2.75f, 0);
                    gs.visible = true;
                    if (gs.visPass != pass)
                    {
                        // Newly shown residents start from the world origin, not from an offset of
                        // their current position.
                        gs.transform.position = new Vector3(0f, 0f, 0f);
                    }
                    count++;

                }
            }
            // get rid of right hand, we need it for events
            foreach (GraphicalSlot cand in inner.soc.slots())
            {
                if (cand.visible)
                {
                    cand.loc = cand.loc + new Vector3(0.5f, 0f, 0f);
                }
            }

        }

        /// <summary>
        /// Prefers the residents of the slot's own demesne, then those of the place it belongs to,
        /// and otherwise returns an empty list. The result may contain this slot.
        /// </summary>
        public List<GraphicalSlot> getResidents()
        {
            List<GraphicalSlot> returnVal = new List<GraphicalSlot>();
            if (inner.demense != null)
            {
                foreach (Slot s in inner.demense.residents)
                {
                    returnVal.Add(s.outer);
                }
                return returnVal;
            }
            else if (inner.belongsTo != null)
            {
                foreach (Slot s in inner.belongsTo.residents)
                {
                    returnVal.Add(s.outer);
                }
                return returnVal;
            }
            return returnVal;
        }
    }
}

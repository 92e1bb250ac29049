/*
 * A settlement that offers four fixed decay-themed rituals. The cost, description and image lists
 * each hold one entry per ritual, in the order of rituals, and takeResponse(id) indexes the same
 * list. An allowed ritual that needs a target puts the map into hex-selection mode with this idol
 * as client. Any other ritual is cast at once on the idol's own hex. receiveResponse turns the
 * pending ritual in casting into an OngoingRitual on the overmind's list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code
{
public class Loc_WretchedIdol : Settlement, RitualSource, MapSelectionClient
{

    public Ritual casting = null;
    public List<Ritual> rituals = new List<Ritual>();

    public Loc_WretchedIdol(Hex hex, SocialGroup owner) : base(hex, owner)
    {
        rituals.Add(Ritual.degrade);
        rituals.Add(Ritual.cloudOfDecay);
        rituals.Add(Ritual.degenerate);
        rituals.Add(Ritual.discord);
        name = "Wretched Idol";
    }

    public override void bePillaged(Army army)
    {
    }

    public List<string> getCosts()
    {
        List<string> toret = new List<string>();
        foreach (Ritual rit in rituals)
        {
            // Each cost is the ritual's duration in days.
            toret.Add(rit.getTime() + " days");
        }

        return toret;
    }

    public List<string> getDescs()
    {
        List<string> toret = new List<string>();
        foreach (Ritual rit in rituals)
        {
            // Shadow is shown as a truncated whole percent, e.g. 0.6 appears as 60%.
            toret.Add(rit.getName() + " (Requires shadow at least " + ((int)(100 * rit.requiredShadow())) + "%)\n" + rit.getDesc());
        }

        return toret;
    }

    public List<Sprite> getImages()
    {
        List<Sprite> toret = new List<Sprite>();

        foreach (Ritual rit in rituals)
        {
            // One copy of the idol icon is added per ritual so that indexes line up with rituals.
            toret.Add(hex.map.world.textureStore.icon_wretchedIdol);
        }

        return toret;
    }

    public bool applicable(Hex hex)
    {
        // While no ritual is pending, any hex may be chosen; afterwards the pending ritual's own
        // test applies.
        if (casting == null)
        {
            return true;
        }

        return casting.applicable(hex);
    }

    public void receiveResponse(Hex hex)
    {
        if (hex == null)
        {
            // Without a hex nothing is queued, and the idol stays the map's selection client.
            return;
        }
        // Selection mode is cleared first, so later hex clicks no longer reach this idol.
        hex.map.selectionClient = null;

        // The queued ritual comes from casting, which takeResponse sets before either path reaches
        // here.
        OngoingRitual ritMission = new OngoingRitual(casting, hex, this, hex.map.world.textureStore.icon_wretchedIdol);
        hex.map.overmind.rituals.Add(ritMission);
        hex.map.world.ui.hexViewSidebar.checkData();
    }

    public Hex getHex()
    {
        return hex;
    }

    public void takeResponse(int id)
    {
        Ritual rit = rituals[id];
        // If the overmind says the ritual cannot be cast, the choice is dropped and casting stays
        // as it was.
        bool ableToCast = hex.map.overmind.checkCanCast(rit, this);
        if (!ableToCast)
        {
            return;
        }

        if (rit.requireTarget())
        {
            casting = rituals[id];
            // The idol becomes the map's selection client, and the prompt tells the player to
            // right-click a target.
            hex.map.selectionClient = this;
            hex.map.outer.checkAllData();
            hex.map.world.ui.selectPrompt.text = "Right click to select ritual target";
        }
        else
        {
            casting = rituals[id];
            // An untargeted ritual is cast at once on the idol's hex.
            receiveResponse(hex);
        }
    }

    public bool ritualPossible()
    {
        return true;
    }
}
}

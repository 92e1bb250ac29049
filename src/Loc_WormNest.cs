/*
 * A settlement whose pillaging matters only when its owner is a Soc_Barb. It then removes itself,
 * reassigns territory and has every other settlement of that group follow its hex. If none of
 * those still belongs to the group with defence above 0, every army of the group is destroyed. The
 * group is then removed from the world's societies.
 */
using UnityEngine;

namespace Assets.Code
{
public class Loc_WormNest : Settlement
{

    private Soc_Barb soc_barb;

    public Loc_WormNest(Hex hex, SocialGroup owner) : base(hex, owner)
    {
        // Under any other owner soc_barb stays null, and pillaging does nothing.
        if (owner is Soc_Barb)
        {
            this.soc_barb = (Soc_Barb)owner;
        }

        exertTerritory = true;
        name = "Worm Nest";
    }

    public override void bePillaged(Army army)
    {
        if (soc_barb != null)
        {
            // The pillaged nest goes, and the lordless settlements on its hexes follow them to
            // whoever holds them now.
            hex.settlement = null;
            hex.map.settlements.Remove(this);
            // Territory is reassigned after the nest is gone and before the other settlements are
            // updated.
            hex.map.assignTerritory();

            bool othersExist = false;

            foreach (Settlement s in hex.map.settlements)
            {
                if (s.socialGroup == socialGroup && s != this)
                {
                    s.followHex();
                    // Ownership is checked again after followHex. Only settlements still in the
                    // group with defence above 0 keep the group alive.
                    if (s.socialGroup == socialGroup && s.cityDefence > 0)
                    {
                        othersExist = true;
                    }
                }
            }

            if (!othersExist)
            {
                // Each army is flagged dead, dropped from the map and has its graphic destroyed if
                // it has one.
                foreach (Army a in soc_barb.armies)
                {
                    a.dead = true;
                    hex.map.armies.Remove(a);
                    if (a.graphical != null)
                    {
                        GameObject.Destroy(a.graphical.gameObject);
                    }
                }

                hex.map.world.societies.Remove(socialGroup);
            }
        }
    }


}
}

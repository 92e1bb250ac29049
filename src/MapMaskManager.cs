/*
 * Decides, for each hex, whether an overlay tints it and with what colour: applyMask picks the
 * hexes and getColor gives their tint. Both read map.selectionClient first, so a pending selection
 * overrides whichever mask setMask last chose.
 */
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// The map overlays: nations, demesnes and recent deaths. While a selection client waits, the
    /// hexes it accepts are lit instead.
    /// </summary>
    public class MapMaskManager
    {
        public enum maskType { NONE, NATION, DEMENSE, DEATH }

        public Map map;
        public maskType mask = maskType.NONE;
        /// <summary>
        /// This is the number of days a combat death stays visible on the DEATH mask; a death
        /// exactly this many days ago is no longer lit.
        /// </summary>
        public int param_deathMemory = 20;

        public MapMaskManager(Map map)
        {
            this.map = map;
        }

        public void setMask(maskType type)
        {
            mask = type;
        }

        public bool applyMask(Hex hex)
        {
            if (map.selectionClient != null)
            {
                return map.selectionClient.applicable(hex);
            }
            if (mask == maskType.NATION)
            {
                return hex.owner != null;
            }
            if (mask == maskType.DEMENSE)
            {
                return hex.territoryOf != null;
            }
            if (mask == maskType.DEATH)
            {
                return map.day - hex.lastCombatDeath < param_deathMemory;
            }
            return false;
        }

        public Color getColor(Hex hex)
        {
            if (map.selectionClient != null)
            {
                return new Color(1f, 1f, 1f, 0.4f);
            }
            if (mask == maskType.NATION)
            {
                Color c = hex.owner.color;
                return new Color(c.r, c.g, c.b, 0.5f);
            }
            if (mask == maskType.DEMENSE)
            {
                return hex.territoryOf.territoryColor;
            }
            // The tint fades with age: with a memory of 20, a death 5 days ago gives recent 0.75
            // and alpha 0.2 + 0.45 = 0.65, while one today gives 0.8. The NONE mask also reaches
            // this line.
            float recent = 1f - (map.day - hex.lastCombatDeath) / (float)param_deathMemory;
            return new Color(1f, 0f, 0f, 0.2f + 0.6f * recent);
        }
    }
}

/*
 * Declares a contract with a per-turn tick and an action applied to a given Army.
 */
using Assets.Code;
using UnityEngine;

namespace Assets.Code
{
    public interface AIi_Tactical
    {
        void turnTick();
        void performAction(Army army);
    }
}

/*
 * Declares a slot-selection callback with a prompt, a selectability test, selection and cancel.
 */
using Assets.Code;
using System;
using UnityEngine;

namespace Assets.Code
{
    public interface SelectionClient
    {
        String getPrompt();
        bool canSelect(Slot slot);
        bool select(Slot select);
        void cancel();
    }
}

/*
 * Declares a ritual provider: availability, image, description and cost lists, an id-based
 * response, and its hex.
 */
using Assets.Code;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code
{
    public interface RitualSource
    {
        bool ritualPossible();
        List<Sprite> getImages();
        List<String> getDescs();
        List<String> getCosts();

        void takeResponse(int id);

        Hex getHex();
    }
}

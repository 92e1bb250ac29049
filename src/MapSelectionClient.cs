/*
 * Declares a callback that filters which hexes apply and receives the chosen hex.
 */
using Assets.Code;

namespace Assets.Code
{
    public interface MapSelectionClient
    {
        bool applicable(Hex hex);
        void receiveResponse(Hex hex);
    }
}

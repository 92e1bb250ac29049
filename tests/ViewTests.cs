/*
 * Checks screens and dialogs through the Play harness: run sends a command such as look or press
 * OK and returns the screen text, and press clicks a labelled button. The tests cover queued news
 * popups, the state a message leaves behind, a ritual's targeting flow and the vote dialog.
 */
using Assets.Code;
using Xunit;

namespace Tests
{
    public class ViewTests
    {
        [Fact]
        public void newsWaitsForThePopupInFrontAndShowsWhenItIsDismissed()
        {
            World w = Play.start(1).world;
            w.ui.addBlocker(w.prefabStore.getNews("first").gameObject);
            w.ui.addBlocker(w.prefabStore.getNews("second").gameObject);
            // Only the front popup is on screen. Dismissing it shows second, and dismissing that
            // leaves no popup.
            Assert.Contains("first", Play.run("look"));
            string screen = Play.run("press OK");
            Assert.Contains("second", screen);
            Assert.DoesNotContain("first", screen);
            Assert.DoesNotContain("[Popup", Play.run("press OK"));
        }

        [Fact]
        public void aMessageWithABackgroundNextStateReturnsToTheMenuOnceNoPopupIsLeft()
        {
            World w = Play.smallWorld(6, 4);
            w.ui.setStateWorldMap();
            PopupMessage message = w.prefabStore.popupMessage(w.imageStore.im_blue, "Title", "words");
            // The first OK dismisses the message and applies its background state even while news
            // still waits. The second OK, with nothing left, lands on the main menu.
            message.nextState = UIMaster.StateValue.STATE_BACKGROUND;
            w.ui.addBlocker(w.prefabStore.getNews("after").gameObject);
            Play.run("press OK");
            Assert.Equal(UIMaster.StateValue.STATE_BACKGROUND, w.ui.state);
            Play.run("press OK");
            Assert.Equal(UIMaster.StateValue.STATE_MAIN_MENU, w.ui.state);
        }

        [Fact]
        public void aRitualChosenFromTheStackAsksForATargetAndCastsWhenItsDaysRunOut()
        {
            World w = Play.smallWorld(10, 6);
            Society soc = Play.society(w, 2, 2);
            Loc_StoneCircle circle = new Loc_StoneCircle(w.map.grid[2, 4], soc);
            w.map.settlements.Add(circle);
            w.map.assignTerritory();
            Hex target = w.map.grid[6, 2];
            w.graphicalMap.selectedHex = circle.hex;
            w.ui.bRitualAction();
            // While the society's ruler is not enthralled, the ritual is refused with a message
            // and the UI stays on the main menu.
            Play.press(w, "Frost");
            Assert.Equal(UIMaster.StateValue.STATE_MAIN_MENU, w.ui.state);
            string refused = Play.run("look");
            Assert.True(refused.Contains("within the borders of a city belonging to an enthralled"), refused);
            Play.run("press OK");

            soc.top.person.enthralled = true;
            w.ui.bRitualAction();
            Play.press(w, "Frost");
            // Once the ruler is enthralled, choosing the ritual makes the circle the map's
            // selection client until it receives a target.
            Assert.Same(circle, w.map.selectionClient);
            Assert.True(circle.applicable(target));
            circle.receiveResponse(target);
            Assert.Null(w.map.selectionClient);
            // Four overmind ticks leave (6,2) at 0.5. The fifth casts the ritual, dropping the
            // value below 0.2 and removing the ritual.
            for (int i = 0; i < 4; i++)
            {
                w.overmind.turnTick();
            }
            Assert.Equal(0.5f, w.map.tempMap[6, 2]);
            w.overmind.turnTick();
            Assert.True(w.map.tempMap[6, 2] < 0.2f);
            Assert.Empty(w.overmind.rituals);
        }

        [Fact]
        public void theVoteDialogRecordsTheAgentsChoice()
        {
            World w = Play.smallWorld(6, 4);
            Society soc = Play.society(w, 1, 1);
            Issue_CloseGates gates = new Issue_CloseGates();
            gates.city = soc;
            Vote vote = new Vote();
            vote.setup(gates, soc.top);
            Person agent = soc.top.person;
            w.ui.addBlocker(w.prefabStore.getGraphicalVote(vote, agent).gameObject);
            Play.press(w, "Open Gates");
            Assert.Equal(1, vote.votesPer[agent]);
            Assert.Contains("Current: Open Gates", Play.run("look"));
        }
    }
}

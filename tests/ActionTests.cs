/*
 * Rule tests for the overmind's actions on a hand-built 8 by 4 world with one society, run without
 * the menus. Each test shows a popup with ui.addBlocker and then presses a button on it by label,
 * or calls a selection object directly, and checks mana, relations, votes and shadow afterwards.
 */
using Assets.Code;
using Xunit;

namespace Tests
{
    public class ActionTests
    {
        /// <summary>
        /// The capital sits at (1,1) and the subordinate's city at (3,1), per Play.society; mana is
        /// set to 20 so every cost can be checked against a known start.
        /// </summary>
        static World world(out Society soc)
        {
            World w = Play.smallWorld(8, 4);
            soc = Play.society(w, 1, 1);
            w.map.overmind.mana = 20;
            return w;
        }

        static void enthrall(World w, Person p)
        {
            // Play.press only searches the popup held in ui.blocker, so the person's action popup
            // must be put in front before the button can be found.
            w.ui.addBlocker(w.prefabStore.getPersonActions(p).gameObject);
            Play.press(w, "Enthrall");
            Play.frames(1);
        }

        [Fact]
        public void theFirstEnthralmentIsFreeAndTheNextCostsTheBasePrice()
        {
            World w = world(out Society soc);
            Person first = soc.top.person;
            Person second = soc.top.subs[0].person;
            enthrall(w, first);
            Assert.True(first.enthralled);
            // The first enthralment leaves mana at 20, and the second costs basecost_enthrall.
            Assert.Equal(20, w.overmind.mana);
            enthrall(w, second);
            Assert.True(second.enthralled);
            Assert.Equal(20 - w.overmind.basecost_enthrall, w.overmind.mana);
            Assert.True(w.overmind.daySpent);
            w.map.turnTick();
            // After a turn the first person enthralled is still the main agent, though a second
            // was enthralled later.
            Assert.Same(first, w.map.mainEnthralled);
        }

        [Fact]
        public void anActionThatCannotBePaidForChangesNothing()
        {
            World w = world(out Society soc);
            enthrall(w, soc.top.person);
            // With mana cut to 5 the test expects the second enthralment to fail, leaving mana and
            // the person as they were and printing "Cannot enthrall".
            w.overmind.mana = 5;
            Person second = soc.top.subs[0].person;
            enthrall(w, second);
            Assert.False(second.enthralled);
            Assert.Equal(5, w.overmind.mana);
            Assert.Contains("Cannot enthrall", Play.run("look"));
        }

        [Fact]
        public void sharedViewsWarmBothAndEmptyingClearsBoth()
        {
            World w = world(out Society soc);
            Person agent = soc.top.person;
            Person other = soc.top.subs[0].person;
            agent.enthralled = true;
            soc.bindAllSlots();
            w.ui.setStateSlotFocal(agent.slot.outer);
            w.ui.addBlocker(w.prefabStore.getInterpersonalActions(agent).gameObject);
            Play.press(w, "Share views");
            Assert.Equal(UIMaster.StateValue.STATE_SELECT_PERSON, w.ui.state);
            Assert.True(w.ui.selectionClient.canSelect(other.slot));
            // The agent can't pick itself as the other party.
            Assert.False(w.ui.selectionClient.canSelect(agent.slot));
            w.ui.selectionClient.select(other.slot);
            Assert.Equal(20, agent.getRel(other).liking);
            Assert.Equal(20, other.getRel(agent).liking);
            // Sharing views raised both likings to 20 and took mana from 20 to 18.
            Assert.Equal(18, w.overmind.mana);
            // Built directly with the EMPTY mode, without the UI, to show it sets both likings
            // back to 0.
            new SelectionInterpersonal(w, agent, SelectionInterpersonal.EMPTY).select(other.slot);
            Assert.Equal(0, agent.getRel(other).liking);
            Assert.Equal(0, other.getRel(agent).liking);
        }

        [Fact]
        public void alteringAVoteCastsTheVoterAsTheAgentVoted()
        {
            World w = world(out Society soc);
            w.overmind.mana = 30;
            Person agent = soc.top.person;
            Person voter = soc.top.subs[0].person;
            Issue_CloseGates gates = new Issue_CloseGates();
            gates.city = soc;
            soc.currentVote = new Vote();
            soc.currentVote.setup(gates, soc.top);
            // votesPer maps each voter to an option index; the agent is on 0 and the voter on 1,
            // so a change to the voter's option is visible.
            soc.currentVote.votesPer[agent] = 0;
            soc.currentVote.votesPer[voter] = 1;
            new SelectionInterpersonal(w, agent, SelectionInterpersonal.ALTER_VOTE).select(voter.slot);
            Assert.Equal(0, soc.currentVote.votesPer[voter]);
            Assert.Equal(30 - w.overmind.costinter_alterVote, w.overmind.mana);
        }

        [Fact]
        public void detonationKillsThePersonAndSpendsItsCost()
        {
            World w = world(out Society soc);
            w.overmind.mana = 100;
            Person p = soc.top.subs[0].person;
            float cost = w.overmind.getCostExplode(p);
            w.ui.addBlocker(w.prefabStore.getDarkActions(p).gameObject);
            Play.press(w, "Detonate");
            Assert.True(p.dead);
            Assert.Null(soc.top.subs[0].person);
            // The explosion cost is a float, so mana is compared to three decimal places.
            Assert.Equal(100 - cost, w.overmind.mana, 3);
        }

        [Fact]
        public void enshadowedTradersDarkenTheCitiesTheyReach()
        {
            World w = world(out Society soc);
            City home = (City)soc.capital;
            City market = (City)w.map.grid[3, 1].settlement;
            Army_Trader trader = Play.army(new Army_Trader(w, w.map, home.hex, soc), 5);
            w.ui.addBlocker(w.prefabStore.getHexActions(home.hex).gameObject);
            Play.press(w, "Enshadow");
            // With no enthralled lord, Enshadow changes neither the trader nor mana; OK is pressed
            // before trying again.
            Assert.False(trader.enshadowed);
            Assert.Equal(20, w.overmind.mana);
            Play.run("press OK");

            soc.top.person.enthralled = true;
            w.ui.addBlocker(w.prefabStore.getHexActions(home.hex).gameObject);
            Play.press(w, "Enshadow");
            Assert.True(trader.enshadowed);
            Assert.Equal(20 - w.overmind.cost_enshadow, w.overmind.mana);
            // A trader that carries shadow sets both the market's shadow and its lord's to
            // param_traderShadow on arrival.
            market.traderArrives(trader);
            Assert.Equal(market.param_traderShadow, market.shadow);
            Assert.Equal(market.param_traderShadow, market.lordSlot.person.shadow);
        }

        [Fact]
        public void aCalledVoteIsTheNextOneOpened()
        {
            World w = world(out Society soc);
            w.ui.addBlocker(w.prefabStore.getCallVote(soc).gameObject);
            Play.press(w, "Voting Rights");
            // A second issue is added after the call, yet the vote opened next must still answer
            // the voting-rights call.
            soc.votingIssues.Add(new Issue_CloseGates { city = soc });
            soc.votingAdd();
            Assert.IsType<Issue_VotingRights>(soc.currentVote.responseIssue);
        }
    }
}

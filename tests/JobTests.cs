/*
 * Plays the whole program through Play.run's text commands ("press", "click", "key", "hold",
 * "slot", "frames", "look"), mostly starting from seed 1, and checks the printed screen and the
 * live world after each step. The world property always reads the scene that Play.start last
 * loaded, so each test starts its own game before touching it. Several tests loop a bounded number
 * of times, pressing Close and OK between turns to clear popups, so a missing event ends in a
 * failed assertion rather than a hang. Because every test drives one static Program.scene, Play.cs
 * turns off parallel test runs for the assembly.
 */
using System.Linq;
using Assets.Code;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each job played from the start program as a new user would.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Read through Program.scene on each access, so after a new start or a new game this gives
        /// the current world and never a stale one.
        /// </summary>
        static World world { get { return Program.scene.world; } }

        [Fact]
        public void newGameThenMainMenuThenContinue()
        {
            Play.start(1);
            string screen = Play.run("press New Game");
            // The spacing matches the header as the screen prints it; a new game opens on the
            // world map at day 0.
            Assert.Contains("STATE_WORLD   day 0", screen);
            Assert.Contains("[Map]", screen);
            Map map = world.map;
            Assert.Contains("[Continue]", Play.run("press Main Menu"));
            Assert.Contains("STATE_WORLD", Play.run("press Continue"));
            // Continue must return to the same Map object, so leaving for the menu keeps the
            // running game instead of building a new one.
            Assert.Same(map, world.map);
        }

        [Fact]
        public void theTutorialPagesShowInOrderThenTheMenuReturns()
        {
            Play.start(1);
            Assert.Contains("tutorial_start", Play.run("press Tutorial"));
            Assert.Contains("tutorial_goal", Play.run("press Next"));
            // The two pages between tutorial_goal and tutorial_strats are stepped past without
            // checking; the press after tutorial_strats leaves the tutorial for the main menu.
            Play.run("press Next", "press Next");
            Assert.Contains("tutorial_strats", Play.run("press Next"));
            Assert.Contains("STATE_MAIN_MENU", Play.run("press Next"));
        }

        [Fact]
        public void exitQuits()
        {
            Play.start(1);
            Play.run("press Exit");
            Assert.True(UnityEngine.Application.quitRequested);
        }

        [Fact]
        public void endTurnAdvancesTheWorldADay()
        {
            Play.start(1);
            Play.run("press New Game");
            float pop = world.data_population;
            // Picks a tile whose settlement is not already being pillaged, so the cloud sprite
            // checked later can only come from the timer set on the next line.
            GraphicalHex tile = world.graphicalMap.loadedSprites.First(g => g.hex.settlement != null && g.hex.settlement.pillageTimer <= 0);
            tile.hex.settlement.pillageTimer = 10;
            // Two End Turns from day 0 give "Day 2"; the screen kept is the one printed after the
            // second.
            string screen = Play.run("press End Turn", "press End Turn");
            Assert.Contains("Day 2", screen);
            Assert.NotEqual(pop, world.data_population);
            Assert.Same(world.textureStore.hex_cloud_pillage, tile.cloudLayer.sprite);
        }

        [Fact]
        public void panningMovesTheViewAndAClickedCityFillsTheSidebar()
        {
            Play.start(1);
            Play.run("press New Game");
            // Holding s for 20 frames pans the view; the test expects the focal row to end at 4.
            Play.run("hold s 20");
            GraphicalMap view = Program.scene.map;
            Assert.Equal(4, view.focalY);
            view.panTo(view.sizeX - 1, view.sizeY - 1);
            // Collects every army inside the drawn window of nDrawX by nDrawY hexes around the
            // focus after panning to the far corner.
            Army[] inView = world.map.armies.Where(a => System.Math.Abs(a.hex.x - view.focalX) <= GraphicalMap.nDrawX && System.Math.Abs(a.hex.y - view.focalY) <= GraphicalMap.nDrawY).ToArray();
            Assert.All(inView, a => Assert.True(a.graphical != null));
            // Swaps in a graphical made by hand and runs two frames; the test expects the draw
            // pass to keep that object rather than make another.
            GraphicalArmy fresh = world.prefabStore.getArmy(view, inView[0]);
            inView[0].graphical = fresh;
            Play.frames(2);
            Assert.False(fresh == null);
            Assert.Same(fresh, inView[0].graphical);
            // Starts a fresh game on the first city with a lord, which replaces the scene used
            // above, then reads the sidebar.
            City c = Play.newGameAtCity(1, x => true);
            string screen = Play.run("look");
            Assert.Contains("City: " + c.name, screen);
            Assert.Contains("Lord: " + c.lordSlot.person.getRankAndName(), screen);
            Assert.Contains("Population: " + (int)c.population, screen);
        }

        [Fact]
        public void theOverlayKeysSwitchTheMaskAndBackspaceTogglesTheCheat()
        {
            Play.newGameAtCity(1, x => true);
            // Only the text after the [Map] header is searched, so a '#' elsewhere on the screen
            // can't pass or fail this check.
            Assert.DoesNotContain("#", Play.run("look").Split("[Map]")[1]);
            Play.run("key 1");
            Assert.Equal(MapMaskManager.maskType.NATION, world.map.masker.mask);
            Assert.Contains("#", Play.run("look").Split("[Map]")[1]);
            Play.run("key 2");
            Assert.Equal(MapMaskManager.maskType.DEMENSE, world.map.masker.mask);
            Play.run("key 3");
            Assert.Equal(MapMaskManager.maskType.DEATH, world.map.masker.mask);
            // Pressing 3 while the death mask is shown turns the mask off, so each overlay key
            // also toggles.
            Play.run("key 3");
            Assert.Equal(MapMaskManager.maskType.NONE, world.map.masker.mask);
            bool love = CheatMenu.love;
            Play.run("key backspace");
            Assert.NotEqual(love, CheatMenu.love);
            // A second backspace sets the cheat flag back, since CheatMenu.love is static and
            // would otherwise carry into later tests.
            Play.run("key backspace");
        }

        [Fact]
        public void theSocialViewShowsTheLordsCourtAndACardClickedTakesTheFocus()
        {
            // The city's lord must have a master, so there is a superior card to click.
            City c = Play.newGameAtCity(1, x => x.lordSlot.master != null);
            string screen = Play.run("press Social View");
            Assert.Contains("STATE_FOCALSLOT", screen);
            Assert.Contains("Target        " + c.lordSlot.person.getRankAndName(), screen);
            Assert.Contains("POLITICS", screen);
            Person superior = c.lordSlot.master.person;
            // The slot command picks a card by the person's name and makes its slot the focus.
            screen = Play.run("slot " + superior.personName);
            Assert.Same(superior, world.ui.focalSlot.inner.person);
            Assert.Contains("Target        " + superior.getRankAndName(), screen);
            screen = Play.run("press World Map");
            Assert.Contains("STATE_WORLD", screen);
            // Going back to the world map selects the hex of the focused person's demense.
            Assert.Same(superior.slot.demense.hex, Program.scene.map.selectedHex);
        }

        [Fact]
        public void findAgentStepsThroughTheEnthralled()
        {
            // Two people are enthralled by hand so Find Agent has more than one to step through.
            City c = Play.newGameAtCity(1, x => x.lordSlot.subs.Count > 0);
            Person lord = c.lordSlot.person;
            Person sub = c.lordSlot.subs[0].person;
            lord.enthralled = true;
            sub.enthralled = true;
            Play.run("press Social View", "press Find Agent");
            Person first = world.ui.focalSlot.inner.person;
            Play.run("press Find Agent");
            // A second press must move the focus to another agent, and both choices must be one of
            // the two set above.
            Assert.NotSame(first, world.ui.focalSlot.inner.person);
            Assert.True(world.ui.focalSlot.inner.person == lord || world.ui.focalSlot.inner.person == sub);
            // On the world map Find Agent selects an agent's hex instead of a card.
            Play.run("press World Map", "press Find Agent");
            Assert.True(Program.scene.map.selectedHex == lord.slot.demense.hex || Program.scene.map.selectedHex == sub.slot.demense.hex);
        }

        [Fact]
        public void takeActionEnthrallsTheLord()
        {
            City c = Play.newGameAtCity(1, x => true);
            Play.run("press Social View", "press Take Action");
            string screen = Play.run("press Enthrall");
            Assert.Contains("[Interpersonal]", screen);
            Assert.Contains("(enthralled)", Play.run("press World Map"));
            Assert.True(c.lordSlot.person.enthralled);
        }

        [Fact]
        public void interpersonalSharesViewsWithAChosenCourtier()
        {
            // The lord needs a first subordinate slot that is filled, to be chosen as the other
            // side of the shared views.
            City c = Play.newGameAtCity(1, x => x.lordSlot.subs.Count > 0 && x.lordSlot.subs[0].person != null);
            Person lord = c.lordSlot.person;
            Person sub = c.lordSlot.subs[0].person;
            lord.enthralled = true;
            float liking = sub.getRel(lord).liking;
            Play.run("press Social View", "press Interpersonal");
            Assert.Contains("STATE_SELECT_PERSON", Play.run("press Share views"));
            // A right click on the courtier's card picks the target and returns to the focal view.
            Assert.Contains("STATE_FOCALSLOT", Play.run("slot " + sub.personName + " right"));
            // Both likings are floats, so they are compared to three decimal places.
            Assert.Equal(liking + 20, sub.getRel(lord).liking, 3);
            Assert.Equal(12, (int)world.overmind.mana);
        }

        [Fact]
        public void aDarkActDetonatesThePerson()
        {
            City c = Play.newGameAtCity(1, x => true);
            Person lord = c.lordSlot.person;
            // Mana is raised so the detonation cost can be paid.
            world.map.overmind.mana = 200;
            Play.run("press Social View", "press Dark Acts");
            string screen = Play.run("press Detonate");
            Assert.True(lord.dead);
            Assert.Contains("(empty)", screen);
        }

        [Fact]
        public void aCalledVoteIsPutToTheCourtAndTheAgentVotesThroughTheDialog()
        {
            // Only a city whose lord is the top of its society is taken, so the enthralled lord
            // can call the vote.
            City c = Play.newGameAtCity(1, x => x.lordSlot == x.lordSlot.soc.top);
            Society soc = c.lordSlot.soc;
            Play.run("press Social View", "press Take Action", "press Enthrall", "press End Turn");
            Play.run("press Call Vote", "press Voting Rights");
            // Ends turns, up to ten, until the open vote is the one on voting rights, clearing
            // popups each turn.
            for (int i = 0; i < 10 && !(soc.currentVote != null && soc.currentVote.responseIssue is Issue_VotingRights); i++)
            {
                Play.run("press Close", "press OK", "press End Turn");
            }
            // Any popups still in front are closed before the voting dialog is opened.
            while (world.ui.blocker != null)
            {
                Play.run("press Close", "press OK");
            }
            // If clearing popups left the social view, the city is clicked again and the social
            // view reopened.
            if (world.ui.state != UIMaster.StateValue.STATE_FOCALSLOT)
            {
                Play.panTo(c.hex);
                Play.run("click " + c.hex.x + " " + c.hex.y, "press Social View");
            }
            string screen = Play.run("press Voting");
            Assert.Contains("Allow Rank Elections", screen);
            Play.run("press Outlaw Rank Elections");
            // Choosing to outlaw elections casts the agent's vote as option 1 in votesPer.
            Assert.Equal(1, soc.currentVote.votesPer[c.lordSlot.person]);
        }

        [Fact]
        public void aStoneCircleCastsFrostOnATarget()
        {
            Play.start(1);
            Play.run("press New Game");
            // The circle must lie in a city's territory whose lord exists, so that lord can be
            // enthralled and the ritual allowed.
            Loc_StoneCircle circle = world.map.settlements.OfType<Loc_StoneCircle>().First(s => s.hex.territoryOf is City && s.hex.territoryOf.lordSlot != null);
            Settlement city = circle.hex.territoryOf;
            city.lordSlot.person.enthralled = true;
            Play.panTo(circle.hex);
            Play.run("click " + circle.hex.x + " " + circle.hex.y, "press Ritual");
            Assert.Contains("Right click to select ritual target", Play.run("press Frost"));
            // The right click on the city's hex is what picks the ritual target.
            string screen = Play.run("click " + city.hex.x + " " + city.hex.y + " right");
            Assert.Contains("Frost on " + city.name + ": 5 days", screen);
            float temp = world.map.tempMap[city.hex.x, city.hex.y];
            // Five turns match the "5 days" of frost, each turn's popups dismissed first.
            for (int i = 0; i < 5; i++)
            {
                screen = Play.run("press OK", "press OK", "press Close", "press End Turn");
            }
            Assert.Contains("RITUAL FINISHED CASTING", screen);
            Assert.True(world.map.tempMap[city.hex.x, city.hex.y] < temp);
        }

        [Fact]
        public void anEnthralledLordChangesCityWithASubordinate()
        {
            // The lord's first subordinate must hold a city, so a swap target exists.
            City c = Play.newGameAtCity(1, x => x.lordSlot.subs.Count > 0 && x.lordSlot.subs[0].demense is City);
            Slot lord = c.lordSlot;
            Settlement other = lord.subs[0].demense;
            lord.person.enthralled = true;
            Play.run("frames 1");
            Assert.Contains("Select subordinate to switch with", Play.run("press Change City"));
            Settlement foreign = world.map.settlements.First(x => x is City && x.lordSlot != null && x.lordSlot.soc != lord.soc);
            Play.panTo(foreign.hex);
            // A city of another society is not a valid swap: the lord keeps its city and the click
            // only selects the hex.
            Play.run("click " + foreign.hex.x + " " + foreign.hex.y + " right");
            Assert.Same(c, lord.demense);
            Assert.Same(foreign, Program.scene.map.selectedHex.settlement);
            Play.panTo(other.hex);
            Play.run("click " + other.hex.x + " " + other.hex.y + " right");
            // Right-clicking the subordinate's city swaps them: the lord takes that city and the
            // subordinate's slot becomes the old city's lord.
            Assert.Same(other, lord.demense);
            Assert.Same(lord.subs[0], c.lordSlot);
        }

        [Fact]
        public void theWorldActionEnshadowsTheTradersAtACity()
        {
            // Only a city with a trader standing on its hex is chosen, so Enshadow has someone to
            // darken.
            City c = Play.newGameAtCity(1, x => world.map.armies.Any(a => a is Army_Trader && a.hex == x.hex));
            c.lordSlot.person.enthralled = true;
            Play.run("press World Action");
            string screen = Play.run("press Enshadow");
            Assert.Contains("now carry the shadow", screen);
            Assert.Contains(world.map.armies, a => a is Army_Trader && a.hex == c.hex && a.enshadowed);
        }

        [Fact]
        public void victoryShowsItsMessageThenThePlaybackThenTheMenu()
        {
            Play.start(1);
            Play.run("press New Game", "press End Turn");
            foreach (Settlement s in world.map.settlements)
            {
                // Every settlement and lord is set to full shadow, which two more turns should
                // turn into a victory.
                s.shadow = 1;
                if (s.lordSlot != null && s.lordSlot.person != null)
                {
                    s.lordSlot.person.shadow = 1;
                }
            }
            string screen = Play.run("press End Turn", "press End Turn");
            // Up to ten OKs clear the turn's other popups until the victory message shows.
            for (int i = 0; i < 10 && !screen.Contains("VICTORY"); i++)
            {
                screen = Play.run("press OK");
            }
            Assert.Contains("The night has fallen.", screen);
            screen = Play.run("press OK");
            Assert.Contains("The fall of night: world shadow over 2 days", screen);
            // The playback graph must have more than one point, one per day played.
            Assert.True(world.ui.blocker.GetComponent<GraphBasic>().lines.positions.Length > 1);
            Assert.Contains("STATE_MAIN_MENU", Play.run("press Close"));
        }
    }
}

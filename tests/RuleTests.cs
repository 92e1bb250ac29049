/*
 * Checks single rules of the simulation on fresh small worlds from the Play helpers. Each test
 * sets public fields directly before calling the rule under test. The rules covered are vote
 * tallies, master links in the slot graph, war lookups, the precedence inside a person's liking,
 * relation decay, war-target votes and the popup queue.
 */
using System;
using Assets.Code;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void getVictorNamesASingleWinnerAndNoneOnATieOrNoVotes()
        {
            World w = Play.smallWorld(6, 6);
            Society soc = Play.society(w, 1, 1);
            Vote vote = new Vote();
            vote.testSetup(soc.top);
            Person a = soc.top.person;
            Person b = soc.top.subs[0].person;
            // votesPer maps a person to the option index they back. getVictor returns that index,
            // and -1 when there are no votes or a one-to-one tie.
            Assert.Equal(-1, vote.getVictor());
            vote.votesPer[a] = 1;
            Assert.Equal(1, vote.getVictor());
            vote.votesPer[b] = 0;
            Assert.Equal(-1, vote.getVictor());
        }

        [Fact]
        public void checkGraphIntegrityThrowsOnAMasterLinkThatDoesNotPointBack()
        {
            World w = Play.smallWorld(6, 6);
            Society soc = Play.society(w, 1, 1);
            soc.top.checkGraphIntegrity();
            // The top still lists this sub, but the sub's master no longer points back. xUnit's
            // Throws requires exactly Exception, not a subclass.
            soc.top.subs[0].master = null;
            Assert.Throws<Exception>(() => soc.top.checkGraphIntegrity());
        }

        [Fact]
        public void warsAreFoundBetweenEitherSideAndAllEndTogether()
        {
            World w = Play.smallWorld(10, 6);
            Society a = Play.society(w, 1, 1);
            Society b = Play.society(w, 6, 1);
            Society c = Play.society(w, 1, 4);
            GlobalDiplomacy d = w.globalDiplomacy;
            d.startWar(a, b);
            d.startWar(c, b);
            // The war is found either way round, though it was started as a against b.
            Assert.Single(d.getWarBetween(b, a));
            Assert.Empty(d.getWarBetween(a, c));
            Assert.True(d.isHostile(b, c));
            d.endAllWarsFor(b);
            Assert.Empty(d.wars);
            Assert.Empty(d.getWarsForSociety(a));
        }

        [Fact]
        public void likingTakesTheCheatThenEnthralmentThenSuspicionBeforeFeelings()
        {
            World w = Play.smallWorld(6, 6);
            Society soc = Play.society(w, 1, 1);
            Person p = soc.top.person;
            Person q = soc.top.subs[0].person;
            p.traits.Clear();
            q.traits.Clear();
            p.getRel(q).liking = 30;
            // Cleared traits and zeroed politics make the first reading equal the stored 30.
            p.politics = new float[3];
            Assert.Equal(30, p.getLiking(q));
            p.suspects.Add(q);
            Assert.Equal(-100, p.getLiking(q));
            q.enthralled = true;
            // The love cheat with q enthralled beats p's suspicion. The static flag is reset at
            // once so it cannot leak into other tests.
            CheatMenu.love = true;
            Assert.Equal(100, p.getLiking(q));
            CheatMenu.love = false;
            Assert.Equal(-100, p.getLiking(q));
            // p's own enthralment yields 100 despite the suspicion and with the cheat off.
            p.enthralled = true;
            Assert.Equal(100, p.getLiking(q));
            Assert.Equal(0, q.getLiking(q));
        }

        [Fact]
        public void likingsFadeTowardZeroAndStopThere()
        {
            World w = Play.smallWorld(6, 6);
            Society soc = Play.society(w, 1, 1);
            Person p = soc.top.person;
            p.getRel(soc.top.subs[0].person).liking = 10;
            p.getRel(soc.nonRanked[0].person).liking = 0.2f;
            p.getRel(soc.nonRanked[1].person).liking = -0.2f;
            // One tick lowers 10 by param_relDecay, checked to four decimal places. Likings of
            // plus and minus 0.2 stop at exactly 0 rather than crossing it.
            p.turnTick();
            Assert.Equal(10 - p.param_relDecay, p.getRel(soc.top.subs[0].person).liking, 4);
            Assert.Equal(0, p.getRel(soc.nonRanked[0].person).liking);
            Assert.Equal(0, p.getRel(soc.nonRanked[1].person).liking);
        }

        [Fact]
        public void warTargetVotesPassOverAGroupThatLostItsTop()
        {
            World w = Play.smallWorld(16, 4);
            Society a = Play.society(w, 1, 1);
            Society b = Play.society(w, 9, 1);
            // With b's top gone, both war-target issues vote 0 on b.
            b.top = null;
            Issue_WarTargetOffensive offensive = new Issue_WarTargetOffensive();
            offensive.parentSoc = a;
            offensive.targets.Add(b);
            Issue_WarTargetDefensive defensive = new Issue_WarTargetDefensive();
            defensive.parentSoc = a;
            defensive.targets.Add(b);
            Assert.Equal(0, offensive.AI_Vote(a.top.person));
            Assert.Equal(0, defensive.AI_Vote(a.top.person));
        }

        [Fact]
        public void popupsWaitTheirTurnAndTheNextShowsWhenOneCloses()
        {
            UIMaster ui = Play.start(1).ui;
            GameObject first = new GameObject("first");
            GameObject second = new GameObject("second");
            GameObject third = new GameObject("third");
            ui.addBlocker(first);
            ui.addBlocker(second);
            ui.addBlocker(third);
            // Only the front blocker is active. Removing queued third and then shown first
            // promotes second.
            Assert.False(second.activeSelf);
            ui.removeBlocker(third);
            ui.removeBlocker(first);
            Assert.Equal(second, ui.blocker);
            Assert.True(second.activeSelf);
            ui.removeBlocker(second);
            // The frame lets Unity's deferred destroy run. Unity's == reports destroyed objects as
            // null, which Assert.Null would not detect.
            Play.frames(1);
            Assert.True(ui.blocker == null);
            Assert.True(third == null);
            Assert.Empty(ui.blockerQueue);
        }
    }
}

/*
 * Lets the player pick the second person for one of three interpersonal actions, named by the
 * action code, and then carries that action out. getPrompt gives the text shown while choosing.
 * canSelect admits only an occupied slot, other than the agent's own, that the agent's slot can
 * reach. select checks the vote rules and then the power before it spends power and applies the
 * effect. A refusal opens a news popup through the UI's blocker list, and select returns true
 * whether the action succeeds or is refused.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// Picks the second person of an interpersonal action and, if the power can be paid, does it.
    /// </summary>
    public class SelectionInterpersonal : SelectionClient
    {
        public const int SHARE_VIEWS = 0;
        public const int EMPTY = 1;
        public const int ALTER_VOTE = 2;

        public World world;
        public Person agent;
        public int action;
        /// <summary>
        /// SHARE_VIEWS adds this to each person's liking of the other through changeLiking, which
        /// caps the result at 100: starting from 90, both end at 100.
        /// </summary>
        public float param_shareViewsLiking = 20f;

        public SelectionInterpersonal(World world, Person agent, int action)
        {
            this.world = world;
            this.agent = agent;
            this.action = action;
        }

        public string getPrompt()
        {
            if (action == SHARE_VIEWS)
            {
                return "Select someone to share views with " + agent.personName;
            }
            if (action == EMPTY)
            {
                return "Select someone whose feelings with " + agent.personName + " will be emptied";
            }
            return "Select a voter to vote as " + agent.personName + " does";
        }

        public bool canSelect(Slot slot)
        {
            return slot.person != null && slot.person != agent && agent.slot.isAccessible(slot);
        }

        public bool select(Slot slot)
        {
            Person other = slot.person;
            Overmind overmind = world.overmind;
            float cost = action == SHARE_VIEWS ? overmind.cost_shareViews : (action == EMPTY ? overmind.cost_empty : overmind.costinter_alterVote);
            Vote vote = agent.slot.soc.currentVote;
            // The vote check comes before the power check, so a refused vote change costs nothing.
            // ALTER_VOTE copies the agent's recorded choice onto the other person, so it needs an
            // open vote, the other person among its voters and an entry for the agent in votesPer.
            if (action == ALTER_VOTE && (vote == null || !vote.voters.Contains(other) || !vote.votesPer.ContainsKey(agent)))
            {
                refuse("Cannot alter the vote: both must be voters in the current vote, and " + agent.personName + " must have voted.");
                return true;
            }
            if (overmind.mana < cost)
            {
                refuse("Not enough power: this costs " + (int)cost + ".");
                return true;
            }
            overmind.expendPower(cost, agent);
            if (action == SHARE_VIEWS)
            {
                agent.getRel(other).changeLiking(param_shareViewsLiking);
                other.getRel(agent).changeLiking(param_shareViewsLiking);
            }
            else if (action == EMPTY)
            {
                // EMPTY writes 0 straight into both directions and bypasses changeLiking.
                agent.getRel(other).liking = 0;
                other.getRel(agent).liking = 0;
            }
            else
            {
                vote.votesPer[other] = vote.votesPer[agent];
            }
            return true;
        }

        /// <summary>
        /// Nothing is spent before a person is chosen, so there is nothing to undo.
        /// </summary>
        public void cancel()
        {
        }

        public void refuse(string why)
        {
            PopupNews news = world.prefabStore.getNews(why);
            world.ui.addBlocker(news.gameObject);
        }
    }
}

/*
 * Builds the list of issues a society may be asked to vote on, in a fixed order that the caller
 * turns into buttons, and queues the picked issue ahead of all others. setTo must run once, after
 * world is set and before choose, since choose indexes the list that setTo filled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// The issues a society can vote on; the chosen one is queued first, so it is put to the vote
    /// next.
    /// </summary>
    public class PopupAddVote : PopupActions
    {
        public Society society;
        public List<VotingIssue> issues = new List<VotingIssue>();

        public void setTo(Society soc)
        {
            society = soc;
            Issue_CloseGates gates = new Issue_CloseGates();
            gates.city = soc;
            issues.Add(gates);
            Issue_VotingRights rights = new Issue_VotingRights();
            rights.city = soc;
            issues.Add(rights);
            // A society at war is offered continuing it; otherwise it may prepare, and may also
            // declare war if it already has an offensive target.
            if (world.globalDiplomacy.getWarsForSociety(soc).Count > 0)
            {
                Issue_MilitaryContinue cont = new Issue_MilitaryContinue();
                cont.city = soc;
                issues.Add(cont);
            }
            else
            {
                Issue_MilitaryPrep prep = new Issue_MilitaryPrep();
                prep.city = soc;
                issues.Add(prep);
                if (soc.offensiveTarget != null)
                {
                    Issue_DeclareWar war = new Issue_DeclareWar();
                    war.us = soc;
                    war.warTarget = soc.offensiveTarget;
                    issues.Add(war);
                }
            }
            VotingIssue offensive = soc.genOffensiveTargetIssue();
            if (offensive != null)
            {
                issues.Add(offensive);
            }
            VotingIssue defensive = soc.genWarDefensiveIssue();
            if (defensive != null)
            {
                issues.Add(defensive);
            }
        }

        /// <summary>
        /// id is the index the button was built with, and inserting at 0 puts the issue before any
        /// issues already waiting.
        /// </summary>
        public void choose(int id)
        {
            society.votingIssues.Insert(0, issues[id]);
            dismiss();
        }
    }
}

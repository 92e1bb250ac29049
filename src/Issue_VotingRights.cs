/*
 * Runs a vote on whether noble ranks are elected by the ranks below them. Option 0 turns elections
 * on for the society and restarts its election countdown. Option 1 turns them off. AI voters
 * decide on monarchism alone, and the issue has no group targets.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
public class Issue_VotingRights : VotingIssue
{

    public Society city;

    public string getDesc()
    {
        return
            "Allowing noble ranks to be voted on by their subordinate ranks (dukes voted on by counts, counts by barons...) would allow the most qualified to rise to the top, but could undermine the social order.";
    }

    public List<string> getOpts()
    {
        List<string> toret = new List<string>();
        toret.Add("Allow Rank Elections");
        toret.Add("Outlaw Rank Elections");
        return toret;
    }

    public bool isStillValid()
    {
        return true;
    }

    public void takeResponse(int optIndex)
    {
        if (optIndex == -1)
        {
            return;
        }

        if (optIndex == 0)
        {
            city.policy_hasElections = true;
            // The countdown restarts at the full interval, so the first election comes one whole
            // interval after the vote.
            city.daysTillElection = city.daysBetweenElections;
        }
        else
        {
            city.policy_hasElections = false;
        }
    }

    public List<SocialGroup> getGroupTargets()
    {
        // The issue concerns no other group, so it returns null rather than an empty list.
        return null;
    }

    public int AI_Vote(Person voter)
    {
        float score = 0;

        //monarchists want to limit political rights
        if (Math.Abs(voter.politics[Person.policy_monarchism]) >= 0.1f)
        {
            score += voter.politics[Person.policy_monarchism]*100;
        }

        if (score > 0)
        {
            return 1;
        }
        else if (score < 0)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }


}
}

/*
 * Runs a vote to choose a foreign settlement as the trading partner for an idle trader army. The
 * vote options in opts and the settlements in targets are read by the same index. takeResponse
 * takes the winning settlement from targets, and getGroupTargets maps each target to its social
 * group. AI_Vote scores only targets whose group is a Society, using the voter's liking of that
 * society's top person. If that top seat is empty, it uses the mean liking over the filled sub
 * slots. The issue stays valid only while the trader's parent city has not closed its gates.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
public class Issue_TradingTarget : VotingIssue
{

    public Army_Trader trader;
    /// <summary>
    /// takeResponse reads targets by the chosen option index, so entries here must line up with
    /// entries in targets.
    /// </summary>
    public List<String> opts = new List<string>();
    public List<Settlement> targets = new List<Settlement>();

	public string getDesc()
	{
	    return "A trading caravan sits idle. We must decide on a foreign city to serve as a trading partner. The caravan will go between our cities, boosting both our economies";
	}

	public List<string> getOpts()
	{
	    return opts;
	}

	public bool isStillValid()
	{
	    return !trader.parentCity.policy_closedGates;
	}

	public void takeResponse(int optIndex)
	{
	    // An index of -1 means no option won, so the trader keeps its current target and cycle
	    // count.
	    if (optIndex == -1)
	    {
	        return;
	    }

	    trader.tradingTarget = targets[optIndex];
	    // Choosing a partner also resets the trader's remaining cycles to the class-wide
	    // parameter.
	    trader.nCyclesLeft = Army_Trader.param_nCyclesToDo;
	}

	public List<SocialGroup> getGroupTargets()
	{
	    List<SocialGroup> toret = new List<SocialGroup>();
	    foreach (Settlement settlement in targets)
	    {
	        toret.Add(settlement.socialGroup);
	    }

	    return toret;
	}

	public int AI_Vote(Person voter)
	{
	    // The threshold starts far below zero so that the first Society target scored replaces the
	    // random pick.
	    float highestLiking = -100000;
	    // The random starting index is returned unchanged when no target belongs to a Society.
	    int highest = Eleven.random.Next(targets.Count);
	    for (int i = 0; i < targets.Count; i++)
	    {
	        if (targets[i].socialGroup is Society)
	        {
	            Society target = (Society) targets[i].socialGroup;
	                    

	            float liking = 0;
	            if (target.top.person != null)
	            {
	                liking = voter.getLiking(target.top.person);
	            }
	            else
	            {
	                int n = 0;
	                float l = 0;
	                foreach (Slot s in target.top.subs)
	                {
	                    if (s.person != null)
	                    {
	                        n++;
	                        l += voter.getLiking(s.person);
	                    }
	                }

	                // If no sub slot holds a person, n stays 0 and l stays 0, so the society
	                // scores a neutral liking of 0.
	                if (n > 0)
	                {
	                    l /= n;
	                }

	                liking = l;
	            }

	            // A jitter of under 0.001 breaks ties between equally liked targets.
	            liking += (float) (Eleven.random.NextDouble() * 0.001);

	            if (liking > highestLiking)
	            {
	                highestLiking = liking;
	                highest = i;
	            }
	        }
	    }

	    return highest;
	}
}
}

/*
 * Runs a vote on which social group the society would attack, storing the winner in
 * parentSoc.offensiveTarget. opts and targets are read by the same index, as takeResponse shows.
 * The vote is open only while the society is at no war and, if it has a capital, that capital's
 * pillage timer has run out. AI_Vote returns the least-liked target. Societies are scored by
 * liking of their top person, or by the mean over filled sub slots. Other groups are scored by the
 * voter's isolation politics.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
public class Issue_WarTargetOffensive : VotingIssue
{

    public Society parentSoc;
    public List<string> opts = new List<string>();
    public List<SocialGroup> targets = new List<SocialGroup>();
    public float param_baseNonhumanLiking = -40;

    public string getDesc()
    {
        return "Our military needs to know which group we plan to attack, should it ever come to that. This is a necessary step to declaring war.";
    }

    public List<string> getOpts()
    {
        return opts;
    }

    public bool isStillValid()
    {
        // A society without a capital is checked only for wars. One with a capital also needs its
        // capital's pillageTimer at 0 or below.
        if (parentSoc.capital == null)
        {
            return parentSoc.world.globalDiplomacy.getWarsForSociety(parentSoc).Count == 0;
        }
        else
        {
            return parentSoc.capital.pillageTimer <= 0 &&
                   parentSoc.world.globalDiplomacy.getWarsForSociety(parentSoc).Count == 0;
        }
    }

    public void takeResponse(int optIndex)
    {
        // An index of -1 leaves the current offensive target in place.
        if (optIndex == -1)
        {
            return;
        }

        parentSoc.offensiveTarget = targets[optIndex];
    }

    public List<SocialGroup> getGroupTargets()
    {
        return targets;
    }

    public int AI_Vote(Person voter)
    {
        // Because the lowest score starts at 0, a random target is kept unless some target scores
        // negative.
        float lowestLiking = 0;
        int lowest = Eleven.random.Next(targets.Count);
        for (int i = 0; i < targets.Count; i++)
        {
            float liking = 0;
            if (targets[i] is Society)
            {
                Society target = (Society)targets[i];

                if (target.top != null && target.top.person != null)
                {
                    liking = voter.getLiking(target.top.person);
                }
                else if (target.top != null)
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

                    if (n > 0)
                    {
                        l /= n;
                    }

                    liking = l;
                }
            }
            else
            {
                // For example, isolation 0.2 gives (1 - 0.2) * 100 = 80. A strongly isolationist
                // voter likes non-Society groups less and so picks them as targets more often.
                float l = voter.politics[Person.policy_isolation];
                l = -l;
                l = l + 1;
                l = l * 100;
                liking = l;
            }

            // A jitter of under 0.001 keeps equal scores from always resolving to the earlier
            // index.
            liking += (float)(Eleven.random.NextDouble() * 0.001);

            if (liking < lowestLiking)
            {
                lowestLiking = liking;
                lowest = i;
            }
        }

        return lowest;
    }
}
}

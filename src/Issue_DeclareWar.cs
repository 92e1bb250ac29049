/*
 * A vote on whether `us` declares war on warTarget. It is offered only while no war between the
 * two exists. Option 0 starts the war and option 1 changes nothing. The description bands the
 * ratio of the two military strengths. AI_Vote mixes the voter's military politics, trait war
 * preferences and a weighted relative strength into one score, and anything at or below zero keeps
 * the peace.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    public class Issue_DeclareWar : VotingIssue
    {
        public SocialGroup us;
        public SocialGroup warTarget;

        public float param_relativeArmyWeighting = 0.8f;

        public string getDesc()
        {
            string relativeStrength = string.Empty;
            float ourStrength = us.getTotalMilitaryStrength();
            float targetStrength = warTarget.getTotalMilitaryStrength();
            // Bands by ratio: above 2× is greatly superior, above 1.2× superior, above 0.8×
            // roughly equal, and above 0.5× inferior. For example, 150 against 100 reads
            // "superior". Against a target of zero, any positive strength is "greatly superior",
            // while 0 against 0 falls through to "extremely inferior".
            if (ourStrength > targetStrength * 2)
            {
                relativeStrength = "greatly superior";
            }
            else if (ourStrength > targetStrength * 1.2)
            {
                relativeStrength = "superior";
            }
            else if (ourStrength > targetStrength * 0.8)
            {
                relativeStrength = "roughly equal";
            }
            else if (ourStrength > targetStrength * 0.5)
            {
                relativeStrength = "inferior";
            }
            else
            {
                relativeStrength = "extremely inferior";
            }
            return "We have begun preparation for a potential war against " + warTarget.getName() + ". Our estimates are that our forces are " + relativeStrength + " to theirs.";
        }

        public List<string> getOpts()
        {
            List<string> returnVal = new List<string>();
            returnVal.Add("Declare war");
            returnVal.Add("Continue peace");
            return returnVal;
        }

        public List<SocialGroup> getGroupTargets()
        {
            return null;
        }

        public bool isStillValid()
        {
            return us.map.world.globalDiplomacy.getWarBetween(us, warTarget).Count == 0;
        }

        public void takeResponse(int optIndex)
        {
            if (optIndex == -1)
            {
                return;
            }

            if (optIndex == 0)
            {
                us.map.world.globalDiplomacy.startWar(us, warTarget);
            }
        }

        public int AI_Vote(Person voter)
        {
            float score = voter.politics[Person.policy_military];

            float efficiencyMult = 1.0f;
            // Each trait subtracts its first war-spending value and adds its second. The traits'
            // efficiency multipliers are multiplied together and capped at 1, so they can only
            // shrink the perceived enemy.
            foreach (Trait t in voter.traits)
            {
                if (t.policy_warSpendingValues != null)
                {
                    score -= t.policy_warSpendingValues[0];
                    score += t.policy_warSpendingValues[1];
                }
                efficiencyMult *= t.efficiencyMult;
            }

            if (efficiencyMult > 1.0)
            {
                efficiencyMult = 1.0f;
            }

            float ourArmies = us.getTotalMilitaryStrength();
            float targetArmies = warTarget.getTotalMilitaryStrength() * efficiencyMult;
            // Adding 1 to both sides keeps the division below defined when our strength is zero.
            // For example, 9 against 4 gives 10 and 5, a difference of 5/10 = 0.5, which adds 0.4
            // at the 0.8 weighting.
            ourArmies++;
            targetArmies++;
            float difference = ourArmies - targetArmies;
            difference /= ourArmies;
            score += difference * param_relativeArmyWeighting;

            if (score <= 0)
            {
                return 1;
            }
            return 0;
        }
    }
}

/*
 * A two-option vote on closing the city gates. Option 0 closes them, and any other index except -1
 * opens them. AI_Vote sums the voter's trait preferences with their isolation politics scaled by
 * 100. A positive total votes to close, a negative one to open, and exactly zero returns -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Code
{
    public class Issue_CloseGates : VotingIssue
    {
        public Society city;

        public string getDesc()
        {
            return "The world is a dangerous place, but our city gates can hold it at bay. We could close the gates, preventing any civilian access from outside. This would however, remove our ability to trade. \nPolicy: Close Gates";
        }

        public List<SocialGroup> getGroupTargets()
        {
            return null;
        }

        public List<string> getOpts()
        {
            List<string> returnVal = new List<string>();
            returnVal.Add("Close Gates");
            returnVal.Add("Open Gates");
            return returnVal;
        }

        public bool isStillValid()
        {
            return true;
        }

        public void takeResponse(int optIndex)
        {
            // -1 means no outcome, and the current gate policy is kept.
            if (optIndex == -1)
            {
                return;
            }

            if (optIndex == 0)
            {
                city.policy_closedGates = true;
            }
            else
            {
                city.policy_closedGates = false;
            }
        }

        public int AI_Vote(Person voter)
        {
            float score = 0;
            foreach (Trait t in voter.traits)
            {
                score += t.policy_closeGates;
            }

            // Isolation leanings under 0.1 in magnitude are ignored. For example, 0.3 with no
            // traits scores 30 and votes to close, while 0.05 scores 0 and returns -1.
            if (Math.Abs(voter.politics[Person.policy_isolation]) >= 0.1f)
            {
                score += (voter.politics[Person.policy_isolation] * 100);
            }

            if (score > 0)
            {
                return 0;
            }
            if (score < 0)
            {
                return 1;
            }
            return -1;
        }
    }
}

/*
 * A wartime vote over four budget splits. Each option stores its index as the military posture and
 * sets infrastructure and military shares that add up to 1, from 0.75/0.25 up to 0.2/0.8. AI_Vote
 * only ever picks "Major military spending" for voters with negative military politics, or "Full
 * military spending" otherwise.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    public class Issue_MilitaryContinue : VotingIssue
    {
        public Society city;

        public string getDesc()
        {
            return "Our city is at war, and needs to vote on how much of its budget to allocate to our military.";
        }

        public List<string> getOpts()
        {
            List<string> returnVal = new List<string>();
            returnVal.Add("Focus on peace");
            returnVal.Add("Balance budget between peace and war");
            returnVal.Add("Major military spending");
            returnVal.Add("Full military spending");
            return returnVal;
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
            // The posture is stored for any index other than -1, but the spending shares change
            // only for indices 0 to 3.
            city.policy_militaryPosture = optIndex;
            if (optIndex == 0)
            {
                city.spending_infrastructure = 0.75f;
                city.spending_military = 0.25f;
            }
            else if (optIndex == 1)
            {
                city.spending_infrastructure = 0.5f;
                city.spending_military = 0.5f;
            }
            else if (optIndex == 2)
            {
                city.spending_infrastructure = 0.3f;
                city.spending_military = 0.7f;
            }
            else if (optIndex == 3)
            {
                city.spending_infrastructure = 0.2f;
                city.spending_military = 0.8f;
            }
        }

        public List<SocialGroup> getGroupTargets()
        {
            return null;
        }

        public int AI_Vote(Person voter)
        {
            float[] casts = new float[4] { 0f, 0f, 0f, 0f };

            if (voter.politics[Person.policy_military] < 0f)
            {
                casts[2] = 1f;
            }
            else
            {
                casts[3] = 1f;
            }

            // Exactly one entry is 1, so the strict maximum always lands on index 2 or 3.
            int victor = -1;
            float power = 0;
            for (int i = 0; i < 4; i++)
            {
                if (casts[i] > power)
                {
                    power = casts[i];
                    victor = i;
                }
            }
            return victor;
        }
    }
}

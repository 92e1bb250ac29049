/*
 * A peacetime vote over four budget splits, offered only while the society is in no wars. Each
 * option records its index as military posture and sets infrastructure and military shares adding
 * up to 1. AI_Vote scores the options from the voter's military politics and, when an offensive
 * target is set, from the expected strength margin. It returns the highest-scoring option.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
    public class Issue_MilitaryPrep : VotingIssue
    {
        public Society city;
        public float param_worthMult = 0.5f;

        public string getDesc()
        {
            return "Our city needs to choose how to balance military and civilian spending. Military spending will give our armies a decisive edge, but will reduce spending on civilian luxuries.";
        }

        public List<SocialGroup> getGroupTargets()
        {
            return null;
        }

        public List<string> getOpts()
        {
            List<string> returnVal = new List<string>();
            returnVal.Add("Focus on peace");
            returnVal.Add("Balanced budget");
            returnVal.Add("Defensive military spending");
            returnVal.Add("Preparation for offensive war");
            return returnVal;
        }

        public bool isStillValid()
        {
            return city.world.globalDiplomacy.getWarsForSociety(city).Count == 0;
        }

        public void takeResponse(int optIndex)
        {
            if (optIndex == -1)
            {
                return;
            }
            city.policy_militaryPosture = optIndex;
            if (optIndex == 0)
            {
                city.spending_infrastructure = 0.5f;
                city.spending_military = 0.5f;
            }
            else if (optIndex == 1)
            {
                city.spending_infrastructure = 0.4f;
                city.spending_military = 0.6f;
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

        public int AI_Vote(Person voter)
        {
            float[] casts = new float[4] { 0f, 0f, 0f, 0f };

            float margin = 0f;

            // if we have an offensive target, then value an offensive win
            if (city.offensiveTarget != null)
            {
                // Both strengths get +1 to avoid dividing by zero. Our share of the total is then
                // mapped from 0..1 onto -1..1 and halved. For example, 29 against 9 gives 30/40 =
                // 0.75, then 0.5 and 0.25, which moves 0.25 from "Focus on peace" to "Preparation
                // for offensive war".
                float targetStrength = city.offensiveTarget.getTotalMilitaryStrength() + 1;
                float ourStrength = city.getTotalMilitaryStrength() + 1;
                margin = ourStrength / (targetStrength + ourStrength);

                margin -= 0.5f;
                margin *= 2f;
                margin *= param_worthMult;
                casts[0] -= margin;
                casts[3] += margin;
            }

            // The voter's military politics falls into one band: below -0.5 backs option 0, -0.5
            // to 0 backs 1, 0 to 0.5 backs 2, and 0.5 or more backs 3. Each adds the politics'
            // magnitude to that option.
            if (voter.politics[Person.policy_military] < -0.5)
            {
                casts[0] += Math.Abs(voter.politics[Person.policy_military]);
            }
            else if (voter.politics[Person.policy_military] < 0f)
            {
                casts[1] += Math.Abs(voter.politics[Person.policy_military]);
            }
            else if (voter.politics[Person.policy_military] < 0.5)
            {
                casts[2] += Math.Abs(voter.politics[Person.policy_military]);
            }
            else
            {
                casts[3] += Math.Abs(voter.politics[Person.policy_military]);
            }

            // Only a strictly positive score can win, and ties go to the lower index. A voter with
            // politics 0 and no offensive target scores all zeros and returns -1, which
            // takeResponse ignores.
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

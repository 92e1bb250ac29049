/*
 * Runs one vote among a slot's occupant and the occupants of its direct sub-slots. setup or
 * testSetup fills the option texts and the voter list, vote records each person's choice, and
 * getVictor tallies the recorded choices into one winning option index or -1. When setup attached
 * an issue, that issue picks each voter's choice; otherwise choices are random.
 */
using Assets.Code;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class Vote
    {
        public Society society;
        public Slot scope;

        public String description;
        public String opt1;
        public String opt2;
        public String opt3;
        public String opt4;
        /// <summary>
        /// Number of options in use; without an issue, vote draws a random choice in [0, nOpts).
        /// </summary>
        public int nOpts = 2;

        /// <summary>
        /// getVictor counts only persons in voters; votesPer maps each of them to an option index,
        /// and a missing entry means no recorded vote.
        /// </summary>
        public List<Person> voters = new List<Person>();
        public Dictionary<Person, int> votesPer = new Dictionary<Person, int>();

        public VotingIssue responseIssue;


        public Vote()
        {

        }

        /// <summary>
        /// Fixed two-option vote with no issue attached, so vote picks at random. Voters are the
        /// scope slot's person plus each direct sub-slot's person, with empty slots skipped.
        /// </summary>
        public void testSetup(Slot scopeDefiner)
        {
            description = "A vote! The people will now vote on a policy.";
            opt1 = "Favour";
            opt2 = "Oppose";
            nOpts = 2;

            scope = scopeDefiner;
            if (scopeDefiner.person != null)
            {
                voters.Add(scope.person);
            }
            foreach (Slot sub in scope.subs)
            {
                if (sub.person != null)
                {
                    voters.Add(sub.person);
                }
            }
        }

        /// <summary>
        /// The issue must supply at least one option. Only the first four are copied, because
        /// getVictor tallies into four buckets.
        /// </summary>
        public void setup(VotingIssue issue, Slot scopeDefiner)
        {
            description = issue.getDesc();
            nOpts = issue.getOpts().Count;
            opt1 = issue.getOpts()[0];
            if (nOpts > 1)
            {
                opt2 = issue.getOpts()[1];
            }
            if (nOpts > 2)
            {
                opt3 = issue.getOpts()[2];
            }
            if (nOpts > 3)
            {
                opt4 = issue.getOpts()[3];
            }

            scope = scopeDefiner;
            if (scopeDefiner.person != null)
            {
                voters.Add(scope.person);
            }
            foreach (Slot sub in scope.subs)
            {
                if (sub.person != null)
                {
                    voters.Add(sub.person);
                }
            }

            responseIssue = issue;
        }

        /// <summary>
        /// Each recorded vote weighs 1. Returns the option with strictly the most votes, or -1 on a
        /// tie for the top. That includes no votes at all, where all four buckets equal 0. E.g.
        /// tallies [3,1,0,0] give 0; [2,2,1,0] give -1.
        /// </summary>
        public int getVictor()
        {
            float[] votes = new float[4];
            foreach (Person p in voters)
            {
                if (votesPer.ContainsKey(p))
                {
                    float weight = 1f;
                    int opt = votesPer[p];
                    // An option of -1 is skipped as an abstention.
                    if (opt == -1)
                    {
                        continue;
                    }
                    votes[opt] += weight;
                }
            }
            int victorI = -1;
            float victorVotes = 0;
            for (int o = 0; o < votes.Length; o++)
            {
                if (votes[o] > victorVotes)
                {
                    victorVotes = votes[o];
                    victorI = o;
                }
            }
            //if there are multiple maximums, return -1
            int maxdup = 0;
            for (int o = 0; o < votes.Length; o++)
            {
                if (votes[o] == victorVotes)
                {
                    maxdup++;
                }
            }
            if (maxdup != 1)
            {
                return -1;
            }
            return victorI;
        }

        /// <summary>
        /// When an issue is set, its AI_Vote replaces the random pick. A -1 result leaves any
        /// earlier choice for p untouched; any other result overwrites it.
        /// </summary>
        public void vote(Person p)
        {
            int opt = Eleven.random.Next(nOpts);
            if (responseIssue != null)
            {
                opt = responseIssue.AI_Vote(p);
            }
            if (opt != -1)
            {
                votesPer[p] = opt;
            }
        }
    }
}

/*
 * Shows one Vote as a panel: the description, up to four options, the names of voters under the
 * option each chose, flags coloured by the issue's target groups, and the option currently
 * winning. setup fills every element from the vote and is run again after each button press. The
 * buttons write the agent's choice into vote.votesPer and then redraw. The close button asks the
 * UI to remove this panel's blocker object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    public class GraphicalVote : MonoBehaviour
    {
        public Button bOpt1;
        public Button bOpt2;
        public Button bOpt3;
        public Button bOpt4;
        public Button bClose;

        public Text tOpt1;
        public Text tOpt2;
        public Text tOpt3;
        public Text tOpt4;

        public Text tOptTitle1;
        public Text tOptTitle2;
        public Text tOptTitle3;
        public Text tOptTitle4;

        public Image flag1;
        public Image flag2;
        public Image flag3;
        public Image flag4;

        public Text mainText;
        public Image mainImage;

        public Text tVote1;
        public Text tVote2;
        public Text tVote3;
        public Text tVote4;

        public Text currentPass;

        public Person agent;
        public Vote vote;
        public UIMaster ui;


        void Start()
        {

        }

        void Update()
        {

        }

        public void setup(UIMaster uiMaster, Vote voteExternal, Person votingAgent)
        {
            this.ui = uiMaster;
            agent = votingAgent;
            // These three references are kept so that the button handlers can redraw by calling
            // setup again.
            vote = voteExternal;

            mainText.text = vote.description;

            tOptTitle1.text = vote.opt1;
            tOpt1.text = vote.opt1;

            // Option 1 is always filled in; options 2 to 4 only when present, and absent ones are
            // hidden further down.
            if (vote.opt2 != null)
            {
                tOptTitle2.text = vote.opt2;
                tOpt2.text = vote.opt2;
            }

            if (vote.opt3 != null)
            {
                tOptTitle3.text = vote.opt3;
                tOpt3.text = vote.opt3;
            }

            if (vote.opt4 != null)
            {
                tOptTitle4.text = vote.opt4;
                tOpt4.text = vote.opt4;
            }

            // Each voter's stored choice indexes one of the four columns, so those values must lie
            // in 0 to 3. For example, a stored 2 lists the voter under the third option. Voters
            // without an entry are listed nowhere.
            string[] casts = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };

            foreach (Person p in vote.voters)
            {
                if (vote.votesPer.ContainsKey(p))
                {
                    int cast = vote.votesPer[p];
                    casts[cast] += "\n" + p.getRankAndName();
                }
            }

            tVote1.text = casts[0];
            tVote2.text = casts[1];
            tVote3.text = casts[2];
            tVote4.text = casts[3];


            tVote1.color = new Color(0.8f, 0.75f, 0.75f);
            tVote2.color = new Color(0.8f, 0.75f, 0.75f);
            tVote3.color = new Color(0.8f, 0.75f, 0.75f);
            tVote4.color = new Color(0.8f, 0.75f, 0.75f);

            tOptTitle1.color = new Color(0.8f, 0.75f, 0.75f);
            tOptTitle2.color = new Color(0.8f, 0.75f, 0.75f);
            tOptTitle3.color = new Color(0.8f, 0.75f, 0.75f);
            tOptTitle4.color = new Color(0.8f, 0.75f, 0.75f);

            // A null target list, which each issue shown here returns, is treated as empty, so
            // every flag is hidden.
            List<SocialGroup> targets = vote.responseIssue.getGroupTargets();

            if (targets == null)
            {
                targets = new List<SocialGroup>();
            }

            if (targets.Count > 0)
            {
                flag1.color = targets[0].color;
            }
            else
            {
                flag1.enabled = false;
            }

            if (targets.Count > 1)
            {
                flag2.color = targets[1].color;
            }
            else
            {
                flag2.enabled = false;
            }

            if (targets.Count > 2)
            {
                flag3.color = targets[2].color;
            }
            else
            {
                flag3.enabled = false;
            }

            if (targets.Count > 3)
            {
                flag4.color = targets[3].color;
            }
            else
            {
                flag4.enabled = false;
            }

            if (vote.opt2 == null)
            {
                bOpt2.gameObject.SetActive(false);
                tOpt2.gameObject.SetActive(false);
                tOptTitle2.gameObject.SetActive(false);
            }
            if (vote.opt3 == null)
            {
                bOpt3.gameObject.SetActive(false);
                tOpt3.gameObject.SetActive(false);
                tOptTitle3.gameObject.SetActive(false);
            }
            if (vote.opt4 == null)
            {
                tOpt4.gameObject.SetActive(false);
                bOpt4.gameObject.SetActive(false);
                tOptTitle4.gameObject.SetActive(false);
            }

            // Without a voting agent the panel is view-only and all option buttons are hidden.
            if (votingAgent == null)
            {
                bOpt1.gameObject.SetActive(false);
                bOpt2.gameObject.SetActive(false);
                bOpt3.gameObject.SetActive(false);
                bOpt4.gameObject.SetActive(false);
            }

            int victor = vote.getVictor();

            // -1 from getVictor is shown as a split vote, and 0 to 3 name options 1 to 4. Any
            // other value leaves the text untouched.
            if (victor == -1)
            {
                currentPass.text = "Currently VOTE SPLIT";
            }
            else if (victor == 0)
            {
                currentPass.text = "Current: " + vote.opt1;
            }
            else if (victor == 1)
            {
                currentPass.text = "Current: " + vote.opt2;
            }
            else if (victor == 2)
            {
                currentPass.text = "Current: " + vote.opt3;
            }
            else if (victor == 3)
            {
                currentPass.text = "Current: " + vote.opt4;
            }
        }

        /// <summary>
        /// Overwrites any earlier choice by this agent with option index 0 and redraws. Buttons 2
        /// to 4 store 1 to 3 the same way.
        /// </summary>
        public void button1()
        {
            vote.votesPer[agent] = 0;
            setup(ui, vote, agent);
        }

        public void button2()
        {
            vote.votesPer[agent] = 1;
            setup(ui, vote, agent);
        }

        public void button3()
        {
            vote.votesPer[agent] = 2;
            setup(ui, vote, agent);
        }

        public void button4()
        {
            vote.votesPer[agent] = 3;
            setup(ui, vote, agent);
        }

        public void buttonClose()
        {
            ui.removeBlocker(this.gameObject);
        }
    }
}

/*
 * Runs a realm whose lords sit in a tree of slots under top, plus unranked helper slots, all
 * listed in allSlots, each slot optionally held by a Person. turnTick drives each turn: it drops
 * vanished war targets, picks a defensive target, ends won-out wars, fixes the capital, rebalances
 * the tree and recomputes ranks, then runs elections or empty-slot promotions. It then fills empty
 * slots, runs the voting pipeline (resolve, generate issues, start a vote), ticks aiWar and every
 * slot, totals shadow and purity, and checks stability, which can split rebels off into new realms
 * at war with this one. War results feed back through winWar, which can absorb a defeated realm
 * into this tree. allSlots is the shared membership record: duplicationCheck throws if any slot is
 * listed by two realms, so every restructuring method moves a slot out of one list before or as it
 * enters another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /*
     * Societies are consist of many slots with masters and subordinates, forming a tree.
     * Societies have a number of policies/variables which affect their behaviour. 
     * 
     * Societies generally behave according to their own AIWar objects which are used to check appropriateness of wars and treatment of war situations. 
     * 
     * Finally, SocialGroups are the parent of Society. 
     */ 
    public class Society : SocialGroup
    {
        /// <summary>
        /// Indexed by policy_militaryPosture. The target-issue code scales a rival's strength by
        /// 0.7 at index 2 and by 0.4 at 0 or 1; addVotingIssues offers a war declaration only at 3.
        /// </summary>
        public static string[] militaryPostureNames = { "Peaceful", "Regular", "Defensive", "Offensive" }; 

        /// <summary>
        /// Rank titles by rank index. findHighestVacancy never offers a slot at the last index (5)
        /// as a master, and absorbOtherSociety relocates lifted slots whose rank reaches this
        /// array's length.
        /// </summary>
        public string[] rankNames = { "Baron", "Count", "Duke", "King", "Emperor", "Imperator" };
        public string[] rankNamesF = { "Baroness", "Countess", "Duchess", "Queen", "Empress", "Imperatress"}; 
        public string[] auxNames = { "Priest", "Physician", "Guard Captain", "Merchant", "Inquisitor" }; 
        public string[] auxNamesF = { "Priestess", "Physician", "Guard Captain", "Merchant", "Inquisitor" };

        /// <summary>
        /// Every slot of this realm, ranked tree slots and rank -1 helpers alike. Turn processing,
        /// elections, stats and rebalancing all iterate this list, so a slot missing from it is
        /// invisible to the realm.
        /// </summary>
        public List<Slot> allSlots = new List<Slot>(); 
        /// <summary>
        /// Helper slots made by populate(int[], int[]); each has rank -1 and sits outside the tree.
        /// </summary>
        public List<Slot> nonRanked = new List<Slot>();

        /// <summary>
        /// Cap on direct subordinates per slot, shared by tree generation, findHighestVacancy,
        /// checkRebalanceSubs and checkShiftSubs.
        /// </summary>
        public int param_maxPerRank = 5;
        public int param_nTraitsMax = 5;
        public int param_nMaxAux = 5;
        /// <summary>
        /// Helper slots per tree slot at generation. With 7 tree slots, 1 gives 7 helpers, and 0.5
        /// gives 4, because the loop runs while i &lt; 3.5.
        /// </summary>
        public float param_nAuxPerRanked = 1f;
        /// <summary>
        /// An incumbent with underlingSupport 4 is replaced only by a challenger whose peerSupport
        /// exceeds 8. With underlingSupport -4 the bar becomes -2.
        /// </summary>
        public float param_supportFactorRequiredForReplacement = 2f;
        /// <summary>
        /// Per-turn step of insurrection. Starting from 0, about 20 straight turns of rebels
        /// outweighing loyalists reach 1 and trigger breakaways.
        /// </summary>
        public float param_insurrectionChange = 0.05f;
        /// <summary>
        /// Chance of each further trait roll at generation. Rolling stops at the first miss, so a
        /// person gets at least one trait 30% of the time.
        /// </summary>
        public float param_pAddTrait = 0.3f;
        /// <summary>
        /// Per-turn chance that each vacant slot without subordinates gets a fresh person.
        /// </summary>
        public float param_pFillEmpty = 0.1f;

        /// <summary>
        /// Fallback name, shown by getName only while there is no capital.
        /// </summary>
        private string name;

        public Slot top;
        public World world;

        public Vote currentVote;

        /// <summary>
        /// Counts down each turn while policy_hasElections is set. It is refilled from
        /// daysBetweenElections after each election.
        /// </summary>
        public int daysTillElection = 7;
        public int daysBetweenElections = 7;
        /// <summary>
        /// Set to daysForVoting when a vote opens. The vote resolves on the turn this counts down
        /// to 0.
        /// </summary>
        public int daysTillVotingResolved = 1;
        /// <summary>
        /// Set to daysBetweenVoting when a vote opens and held there while one runs. New issues are
        /// generated only when it reaches 0 and the queue is empty.
        /// </summary>
        public int daysTillVoteCalled = 1;
        public int daysForVoting = 2;
        public int daysBetweenVoting = 4;

        public bool policy_hasElections = true;
        /// <summary>
        /// Index into militaryPostureNames; 1 is the starting posture.
        /// </summary>
        public int policy_militaryPosture = 1;

        public float spending_infrastructure = 0.5f;
        public float spending_military = 0.5f;

        public Settlement capital;
        public List<VotingIssue> votingIssues;
        public CivProfile profile; 

        public SocialGroup offensiveTarget;
        public SocialGroup defensiveTarget;
        public AIWar aiWar;

        /// <summary>
        /// Grows by param_insurrectionChange while rebels outweigh loyalists and shrinks by the
        /// same step otherwise, clamped at 0. It resets to 0 once rebels break away at 1.
        /// </summary>
        public float insurrection;

        /// <summary>
        /// Deepest depth reached by recursiveAdd during generation.
        /// </summary>
        public int maxRank;
        /// <summary>
        /// Rank to hold the next election at. turnTick advances it after each election and wraps it
        /// back to minRank + 1 once it passes top.rank.
        /// </summary>
        public int electionRank;
        /// <summary>
        /// Cycles 0 to 4 and picks which kind of issue addVotingIssues queues next.
        /// </summary>
        public int policyIndex;
        /// <summary>
        /// Lowest rank held by any ranked slot, rebuilt each turn in turnTick.
        /// </summary>
        public int minRank;

        /// <summary>
        /// Share of occupants whose shadow is 0.5 or less. With 10 people of whom 3 are above 0.5,
        /// this is 0.7.
        /// </summary>
        public float data_purity = 1f;
        public bool policy_closedGates; 
        
        public int data_nPeople;
        public int data_nInfected;
        public float data_totalMilitary;
        public float data_loyalMilitary;
        public float data_rebelMilitary;

        public Society(World world, Map map) : base(map)
        {
            this.world = world;

            // Debug version name used if don't determine capital city. 
            name = TextStore.getCityName();
            // Each realm gets a random map colour from three uniform channel values in 0..1.
            float r = (float)Eleven.random.NextDouble();
            float g = (float)Eleven.random.NextDouble();
            float b = (float)Eleven.random.NextDouble();
            color = new Color(r, g, b);

            votingIssues = new List<VotingIssue>();

            aiWar = new AIWar(world, this);
        }

        public override void turnTick()
        {
            // Targets that have left play are dropped first, so the war-target and war-end checks
            // below never act on a vanished group.
            if (offensiveTarget != null)
            {
                if (offensiveTarget.isGone())
                {
                    offensiveTarget = null;
                }
            }
            if(defensiveTarget != null)
            {
                if(defensiveTarget.isGone())
                {
                    defensiveTarget = null; 
                }
            }
            // Diplomacy and capital checks run before rebalancing and ranks, so elections this
            // turn see an up-to-date tree.
            checkDefensiveTargetSetup();
            checkForEndOfWar(); 
            checkCapital();
            checkRebalanceAll(); 
          
            // Ranks are recomputed from the root before the scan below, so minRank reflects this
            // turn's tree rather than last turn's.
            top.rank = top.computeRankDepthFromSubs();
            top.recurSetSubRanks();

            // Starts from the top's rank and lowers it to the smallest rank among tree slots;
            // helper slots at -1 are skipped.
            minRank = top.rank;
            foreach (Slot s in allSlots) {
                if (s.rank != -1)
                {
                    if (s.rank < minRank)
                    {
                        minRank = s.rank;
                    }
                }
            }

            if (policy_hasElections)
            {
                daysTillElection -= 1;
                if (daysTillElection <= 0)
                {
                    // One rank level is contested per election. With minRank 0 and top.rank 3 the
                    // levels cycle 1, 2, 3, 1, and so on, so the lowest level never holds one.
                    election(electionRank);
                    daysTillElection = daysBetweenElections;
                    electionRank++;
                    if (electionRank > top.rank)
                    {
                        electionRank = minRank + 1;
                    }
                }
            } else
            {
                // Without elections, vacant slots are still filled each turn by promoting their
                // best-supported subordinate.
                checkEmptySlotPromotions(); 
            }
            // Runs after promotions, so a slot left vacant by a promotion this turn can already be
            // given a new person.
            checkFillEmptySlots();
            // Voting runs after the hierarchy changes, so votes use this turn's office holders.
            voting();
            aiWar.turnTick();

            foreach (Slot s in allSlots)
            {
                s.turnTick();
            }

            // Population counters are rebuilt from scratch each turn by counting occupied slots.
            data_nPeople = 0;
            data_nInfected = 0;
            foreach (Slot s in allSlots)
            {
                if (s.person != null)
                {
                    data_nPeople += 1;
                    // The occupants' shadow values are added onto the realm's shadow and then
                    // divided by the occupant count below.
                    this.shadow += s.person.shadow; 
                    if (s.person.shadow > 0.5f)
                    {
                        data_nInfected += 1;
                    }
                }
            }
            // With no occupants, shadow and purity keep last turn's values instead of dividing by
            // zero.
            if (data_nPeople > 0)
            {
                this.shadow /= data_nPeople;
                data_purity = data_nInfected;
                data_purity /= data_nPeople;
                data_purity = 1f - data_purity;
            }

            computeStability();
            // Checked again because computeStability may have split off rebels and handed
            // settlements, possibly the capital, to a new realm.
            checkCapital(); 
        }

        /// <summary>
        /// Drops the capital once another group owns it. When there is none, picks the most
        /// populous City of this society, and leaves capital null when none has population above 0.
        /// </summary>
        public void checkCapital()
        {
            // A capital that changed hands, for instance through breakaway or conquest, is dropped
            // here so a replacement can be chosen below.
            if(capital != null)
            {
                if(capital.socialGroup != this)
                {
                    capital = null;
                }
            }

            if (capital == null)
            {
                // Starting at 0 with a strict comparison means only cities with population above 0
                // qualify. Ties keep the earlier city in map.settlements.
                float bestPop = 0f;
                foreach (Settlement s in map.settlements)
                {
                    if (s is City && s.socialGroup == this)
                    {
                        City c = (City)s;
                        if (c.population > bestPop)
                        {
                            bestPop = c.population;
                            capital = c;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While at war, keeps defensiveTarget if a war with it still exists. Otherwise it points
        /// defensiveTarget at the first opposing member of the first war listed for this realm: the
        /// first victim if this realm attacks, or the first attacker if it defends. At peace it
        /// leaves the field alone.
        /// </summary>
        public void checkDefensiveTargetSetup()
        {
            if (world.globalDiplomacy.getWarsForSociety(this).Count > 0)
            {
                if (defensiveTarget != null)
                {
                    if (world.globalDiplomacy.getWarBetween(defensiveTarget, this).Count == 0)
                    {
                        War war = world.globalDiplomacy.getWarsForSociety(this)[0];
                        if (war.attackers.Contains(this))
                        {
                            defensiveTarget = war.victims[0];
                        }
                        else
                        {
                            defensiveTarget = war.attackers[0];
                        }
                    }
                }
                else
                {
                    War war = world.globalDiplomacy.getWarsForSociety(this)[0];
                    if (war.attackers.Contains(this))
                    {
                        defensiveTarget = war.victims[0];
                    }
                    else
                    {
                        defensiveTarget = war.attackers[0];
                    }
                }
            }
        }

        /// <summary>
        /// A war ends once every group on the opposing side isGone.
        /// </summary>
        public void checkForEndOfWar()
        {
            // Opponents are whichever side of each war does not list this realm among its
            // attackers.
            List<War> wars = world.globalDiplomacy.getWarsForSociety(this);
            foreach (War war in wars)
            {
                List<SocialGroup> opponents = null;
                if (war.attackers.Contains(this))
                {
                    opponents = war.victims;
                }
                else
                {
                    opponents = war.attackers;
                }
                // Becomes true as soon as any opponent is not gone. An empty opposing side
                // therefore also ends the war.
                bool opponentLeft = false;
                foreach (SocialGroup s in opponents)
                {
                    if (s.isGone())
                    {
                        continue;
                    }
                    opponentLeft = true; 
                }
                if (!opponentLeft)
                {
                    world.globalDiplomacy.endWar(war);
                }
            }
        }

        /// <summary>
        /// True once any settlement owned by this realm has a pillageTimer at or below 0; false if
        /// it owns none.
        /// </summary>
        public bool hasNonpillagedSettlements()
        {
            foreach (Settlement s in map.settlements)
            {
                if (s.socialGroup == this)
                {
                    if (s.pillageTimer <= 0)
                    {
                        return true; 
                    }
                }
            }
            return false; 
        }

        /// <summary>
        /// Compares the manpower of armies loyal to the ruler with that under disaffected direct
        /// vassals. A vassal of top counts as rebel when its person's liking of top's person is
        /// below -10. Their manpower, from getMilitaryManpowerUnder, is subtracted from the realm's
        /// total army manpower to give the loyal share. Example: total 100, rebel 60 gives loyal
        /// 40, so insurrection rises this turn.
        /// </summary>
        public void computeStability()
        {
            int nTotal = 0;
            float totalMilitary = 0f;
            float rebelMilitary = 0f;

            foreach (Army army in world.map.armies)
            {
                if (army.society == this)
                {
                    totalMilitary += army.manpower;
                }
            }

            {
                // Only direct subordinates of top can rebel. Deeper lords join a breakaway only as
                // part of a rebel vassal's subtree.
                List<Slot> rebels = new List<Slot>();
                foreach (Slot sub in top.subs)
                {
                    if (sub.person == null)
                    {
                        continue;
                    }
                    nTotal += 1;
                    // With top vacant there is no ruler to dislike, so no vassal counts as rebel.
                    if (top.person != null)
                    {
                        float like = sub.person.getLiking(top.person);
                        if (like < -10.0f)
                        {
                            rebelMilitary += sub.getMilitaryManpowerUnder();
                            rebels.Add(sub);
                        }
                    }
                }
                float loyalMilitary = totalMilitary - rebelMilitary;
                this.data_loyalMilitary = loyalMilitary;
                this.data_rebelMilitary = rebelMilitary;
                this.data_totalMilitary = totalMilitary;

                if (rebelMilitary > loyalMilitary)
                {
                    // The warning appears only when insurrection is still below one step, which is
                    // the first turn of a rise from 0. Later turns of the same rise stay silent.
                    if (insurrection < param_insurrectionChange)
                    {
                        if (world.graphicsOn && isWatched())
                        {
                            string s = "their leader";
                            if (top.person != null)
                            {
                                s = top.person.getRankAndName();
                            }
                            PopupNews n = world.prefabStore.getNews("REBELLION BREWING\nDiscontented lords from " + getName() + " are talking of open revolt against " + s + ". Civil war may soon follow.");
                            world.ui.addBlocker(n.gameObject);
                        }
                    }
                    insurrection += param_insurrectionChange;
                    if (insurrection >= 1f)
                    {
                        // Every rebel vassal leaves at once, each with its own subtree.
                        foreach (Slot s in rebels)
                        {
                            if (world.graphicsOn)
                            {
                                PopupNews n = world.prefabStore.getNews(s.person.getRankAndName() + " from society " + getName() + " has raised their flag in rebellion and declared independence.");
                                world.ui.addBlocker(n.gameObject);
                            }

                            breakaway(s);
                            // breakaway has moved the slot, so s.soc now refers to the newly
                            // created realm.
                            Society newSoc = s.soc;

                            // Each rebel gets its own new society and its own war against the
                            // parent.
                            world.globalDiplomacy.startWar(this, newSoc);
                        }
                        // Reset after the split so the remaining realm starts fresh.
                        insurrection = 0f;
                    }
                }
                else
                {
                    // Loyalists outweighing or equalling rebels drains insurrection by one step,
                    // so a brief crisis fades.
                    insurrection -= param_insurrectionChange;
                    if(insurrection < 0f)
                    {
                        insurrection = 0f; 
                    }
                }
            }
        }

        /// <summary>
        /// Only vacant slots with no subordinates are refilled at random. Vacant higher offices are
        /// filled by elections or promotions from below instead.
        /// </summary>
        public void checkFillEmptySlots()
        {
            foreach (Slot s in allSlots)
            {
                if (s.subs.Count != 0)
                {
                    continue;
                }
                if (s.person != null)
                {
                    continue;
                }

                if (Eleven.random.NextDouble() < param_pFillEmpty)
                {
                    populate(s);
                }
            }
        }

        /// <summary>
        /// The realm takes its capital's name whenever it has one, so the name changes when the
        /// capital changes.
        /// </summary>
        public override string getName()
        {
            if(capital != null)
            {
                return capital.name;
            }
            return name; 
        }

        /// <summary>
        /// A realm is gone once it has been removed from the world's list or has lost its tree.
        /// absorbOtherSociety empties allSlots and nulls top, which makes an absorbed realm count
        /// as gone.
        /// </summary>
        public override bool isGone()
        {
            if (!map.world.societies.Contains(this)){
                return true;
            }
            if(top == null || this.allSlots.Count == 0)
            {
                return true;
            }
            return false; 
        }

        /// <summary>
        /// The realm is watched when any of its occupants is enthralled; this decides whether
        /// several popups appear.
        /// </summary>
        public override bool isWatched()
        {
            foreach (Slot s in allSlots)
            {
                if (s.person != null)
                {
                   if(s.person.enthralled)
                    {
                        return true;
                    }
                }
            }
            return false; 
        }

        /// <summary>
        /// Order matters: a vote resolved this turn clears currentVote, so votingAdd can open the
        /// next queued issue on the same turn.
        /// </summary>
        public void voting()
        {
            votingCurrent();
            votingGenerate();
            votingAdd();
        }

        /// <summary>
        /// Counts down the open vote. When the count reaches 0, the victor index is passed to the
        /// issue's takeResponse, and the vote is cleared.
        /// </summary>
        public void votingCurrent()
        {
            if (currentVote != null)
            {
                daysTillVotingResolved -= 1;
                if (daysTillVotingResolved > 0)
                {
                    return;
                }

                // A vote without a response issue is just discarded when it ends.
                if (currentVote.responseIssue != null)
                {
                    currentVote.responseIssue.takeResponse(currentVote.getVictor());
                    if (world.graphicsOn)
                    {
                        // The result popup appears only if the main enthralled person was among
                        // the voters.
                        bool watched = false;
                        foreach (Person v in currentVote.voters)
                        {
                            if (v == map.mainEnthralled)
                            {
                                watched = true;
                            }
                        }
                        if (watched)
                        {
                            string s = "VOTE CONCLUDED:";
                            s += "The people of " + this.getName() + " have concluded the current round of voting.";

                            int victor = currentVote.getVictor();
                            // A victor of -1 marks a split vote.
                            if (victor == -1)
                            {
                                s += "\nVote ended split, no decision was made.";
                            }
                            else
                            {
                                s += "\nResult chosen: " + currentVote.responseIssue.getOpts()[currentVote.getVictor()];
                            }

                            PopupNews p = world.prefabStore.getNews(s);
                            world.ui.addBlocker(p.gameObject);
                        }
                    }
                }
                // Cleared whether or not a response was applied, so the next issue can start.
                currentVote = null;
            }
        }

        /// <summary>
        /// While a vote runs, the call timer is pinned at daysBetweenVoting; it counts down only
        /// between votes. When it expires, new issues are generated only if the queue is empty.
        /// </summary>
        public void votingGenerate()
        {
            if (currentVote != null)
            {
                daysTillVoteCalled = daysBetweenVoting;
                return;
            }
            daysTillVoteCalled -= 1;
            if (daysTillVoteCalled > 0)
            {
                return;
            }

            if (votingIssues.Count > 0)
            {
                return; // If there are queued voting issues, no more generated until they are dealt with. 
            }
            addVotingIssues();

        }

        /// <summary>
        /// Opens a vote on the first still-valid queued issue and drops invalid ones on the way.
        /// All voters cast their votes at once, and the player sees the ballot if their enthralled
        /// person is among the voters.
        /// </summary>
        public void votingAdd()
        {
            if (currentVote != null)
            {
                return;
            }

            // Every vote is set up with the top slot as its initiator.
            Slot initiate = top; 

            VotingIssue current;
            while (votingIssues.Count > 0)
            {
                current = votingIssues[0];
                // The issue is removed before its validity check, so a stale issue is dropped
                // rather than retried.
                votingIssues.Remove(current);
                if (current.isStillValid())
                {
                    currentVote = new Vote();
                    currentVote.setup(current, initiate);
                    // Opening a vote restarts both the resolution countdown and the gap before the
                    // next call.
                    daysTillVotingResolved = daysForVoting;
                    daysTillVoteCalled = daysBetweenVoting;
                    break;
                }
            }

            // Queue empty or all issues stale: no vote this turn.
            if (currentVote == null)
            {
                return;
            }

            bool watched = false;
            Person watchedPerson = null;
            foreach (Person p in currentVote.voters)
            {
                if (p == map.mainEnthralled)
                {
                    watchedPerson = p;
                    watched = true;
                }
                currentVote.vote(p);
            }
            if (watched)
            {
                GraphicalVote gv = world.prefabStore.getGraphicalVote(currentVote, watchedPerson);
                world.ui.addBlocker(gv.gameObject);
            }
        }

        /// <summary>
        /// Queues one issue per call, chosen by policyIndex, which advances first and wraps 4 to 0.
        /// Without a capital nothing is queued, but the index still advances, so that issue kind is
        /// skipped this round.
        /// </summary>
        public void addVotingIssues()
        {
            policyIndex += 1;
            if (policyIndex > 4)
            {
                policyIndex = 0;
            }
            if (this.capital == null)
            {
                return;
            }

            if (policyIndex == 0)
            {
                Issue_CloseGates icg = new Issue_CloseGates();
                icg.city = this;
                votingIssues.Add(icg);
            }
            else if (policyIndex == 1)
            {
                // At peace with no target, the realm first votes on a target. With a target, an
                // Offensive posture (3) votes on declaring war, and any other posture votes on
                // military preparation. At war, it votes on continuing.
                if (world.globalDiplomacy.getWarsForSociety(this).Count == 0)
                {
                    if (offensiveTarget == null)
                    {
                        Issue_WarTargetOffensive iwto = genOffensiveTargetIssue();
                        if (iwto != null)
                        {
                            votingIssues.Add(iwto);
                        }
                    }
                    else
                    {
                        if (this.policy_militaryPosture == 3)
                        {
                            Issue_DeclareWar idw = new Issue_DeclareWar();
                            idw.us = this;
                            idw.warTarget = this.offensiveTarget;
                            votingIssues.Add(idw);
                        }
                        else
                        {
                            Issue_MilitaryPrep imp = new Issue_MilitaryPrep();
                            imp.city = this;
                            votingIssues.Add(imp);
                        }
                    }
                }
                else
                {
                    Issue_MilitaryContinue imc = new Issue_MilitaryContinue();
                    imc.city = this;
                    votingIssues.Add(imc);
                }
            }
            else if (policyIndex == 2)
            {
                Issue_WarTargetOffensive iwto = genOffensiveTargetIssue();
                if (iwto != null)
                {
                    votingIssues.Add(iwto);
                }
            }
            else if (policyIndex == 3)
            {
                Issue_WarTargetDefensive iwtd = genWarDefensiveIssue();
                if (iwtd != null)
                {
                    votingIssues.Add(iwtd);
                }
            }
            else if (policyIndex == 4)
            {
                Issue_VotingRights ivr = new Issue_VotingRights();
                ivr.city = this;
                votingIssues.Add(ivr);
            }
        }

        /// <summary>
        /// Ranks neighbours as war targets by weakness and offers up to four. Each neighbour's
        /// military strength is scaled down when it is a realm with a cautious posture, and its
        /// value is 100 divided by that strength. A neighbour of strength 50 scores 2. One of
        /// strength 200 with posture 1 counts as 80 and scores 1.25. A strength of 0 gives positive
        /// infinity, which ranks first.
        /// </summary>
        public Issue_WarTargetOffensive genOffensiveTargetIssue()
        {
            Issue_WarTargetOffensive owt = new Issue_WarTargetOffensive();
            owt.parentSoc = this;
            SocialGroup[] soc = new SocialGroup[neighbours.Count];
            float[] values = new float[neighbours.Count];
            int i = -1;
            foreach (SocialGroup n in neighbours)
            {
                i += 1;
                // The neighbour is recorded before any filter. A skipped neighbour keeps value 0,
                // and since the picker needs a value above 0, it is never chosen.
                soc[i] = n;
                if (owt.targets.Contains(n))
                {
                    continue;
                }
                if (n.untargettable)
                {
                    continue;
                }

                if (n == this)
                {
                    continue;
                }
                float str = n.getTotalMilitaryStrength();

                Society s;
                if (n is Society)
                {
                    s = (Society)n;
                    if (s.policy_militaryPosture == 2)
                    {
                        str *= 0.7f;
                    }
                    else if (s.policy_militaryPosture < 2)
                    {
                        str *= 0.4f;
                    }
                }
                // Shortest map distance from any settlement of this realm to the neighbour's
                // settlements or manned armies. It stays -1 when none can be measured, which
                // excludes the neighbour.
                float dist = -1f;
                foreach (Settlement sett in world.map.settlements)
                {
                    if (sett.socialGroup != this)
                    {
                        continue;
                    }
                    foreach (Settlement other in world.map.settlements)
                    {
                        if (other.socialGroup != n)
                        {
                            continue;
                        }
                        float d = world.map.getDist(sett.hex, other.hex);
                        if (dist == -1f || d < dist)
                        {
                            dist = d;
                        }
                    }
                    foreach (Army a in world.map.armies)
                    {
                        if (a.manpower == 0)
                        {
                            continue;
                        }
                        if (a.society != n)
                        {
                            continue;
                        }
                        float d = world.map.getDist(sett.hex, a.hex);
                        if (dist == -1f || d < dist)
                        {
                            dist = d;
                        }
                    }
                }
                if (dist == -1f)
                {
                    continue;
                }
                dist += 3f;

                values[i] = 100f / str;
            }
            // Four rounds, each taking the highest-valued neighbour not yet chosen; ties keep the
            // earlier neighbour. Fewer than four eligible neighbours give fewer options.
            for (int it = 0; it < 4; it++)
            {
                SocialGroup bestTarget = null;
                float bestValue = 0f;
                for (int xx = 0; xx < values.Length; xx++)
                {
                    if (soc[xx] == this)
                    {
                        continue;
                    }
                    if (owt.targets.Contains(soc[xx]))
                    {
                        continue;
                    }
                    if (values[xx] > bestValue)
                    {
                        bestValue = values[xx];
                        bestTarget = soc[xx];
                    }
                }
                if (bestTarget != null)
                {
                    owt.targets.Add(bestTarget);
                    owt.opts.Add(bestTarget.getName());
                }
            }
            // An issue with no options would have nothing to vote on, so null is returned and the
            // caller queues nothing.
            if (owt.opts.Count > 0)
            {
                return owt;
            }
            return null;
        }

        /// <summary>
        /// Builds the defensive-target issue with the same filters and distance test as the
        /// offensive one. Here the value is the scaled strength itself, so the strongest neighbours
        /// are offered first. A strength-200 neighbour with posture 2 scores 140 and beats a
        /// strength-100 one with posture 3 at 100.
        /// </summary>
        public Issue_WarTargetDefensive genWarDefensiveIssue()
        {
            Issue_WarTargetDefensive dwt = new Issue_WarTargetDefensive();
            dwt.parentSoc = this;
            SocialGroup[] soc = new SocialGroup[neighbours.Count];
            float[] values = new float[neighbours.Count];
            int i = -1;
            foreach (SocialGroup n in neighbours)
            {
                i += 1;
                soc[i] = n;
                if (dwt.targets.Contains(n))
                {
                    continue;
                }

                if (n == this)
                {
                    continue;
                }
                if (n.untargettable)
                {
                    continue;
                }

                float str = n.getTotalMilitaryStrength();

                Society s;
                if (n is Society)
                {
                    s = (Society)n;
                    if (s.policy_militaryPosture == 2)
                    {
                        str *= 0.7f;
                    }
                    else if (s.policy_militaryPosture < 2)
                    {
                        str *= 0.4f;
                    }
                }
                float dist = -1f;
                foreach (Settlement sett in world.map.settlements)
                {
                    if (sett.socialGroup != this)
                    {
                        continue;
                    }
                    foreach (Settlement other in world.map.settlements)
                    {
                        if (other.socialGroup != n)
                        {
                            continue;
                        }
                        float d = world.map.getDist(sett.hex, other.hex);
                        if (dist == -1f || d < dist)
                        {
                            dist = d;
                        }
                    }
                    foreach (Army a in world.map.armies)
                    {
                        if (a.manpower == 0)
                        {
                            continue;
                        }
                        if (a.society != n)
                        {
                            continue;
                        }
                        float d = world.map.getDist(sett.hex, a.hex);
                        if (dist == -1f || d < dist)
                        {
                            dist = d;
                        }
                    }
                }
                if (dist == -1f)
                {
                    continue;
                }
                dist += 3f;

                values[i] = str;
            }
            for (int it = 0; it < 4; it++)
            {
                SocialGroup bestTarget = null;
                float bestValue = 0f;
                for (int xx = 0; xx < values.Length; xx++)
                {
                    if (soc[xx] == this)
                    {
                        continue;
                    }
                    if (dwt.targets.Contains(soc[xx]))
                    {
                        continue;
                    }
                    if (values[xx] > bestValue)
                    {
                        bestValue = values[xx];
                        bestTarget = soc[xx];
                    }
                }
                if (bestTarget != null)
                {
                    dwt.targets.Add(bestTarget);
                    dwt.opts.Add(bestTarget.getName());
                }
            }
            if (dwt.opts.Count > 0)
            {
                return dwt;
            }
            return null;
        }

        /// <summary>
        /// Holds one election for every slot at the given rank. Each slot's candidate is the
        /// occupant of its subordinate slots with the highest positive peerSupport; the earlier one
        /// wins a tie. The candidate takes a vacant seat outright. An incumbent is replaced only
        /// when the candidate clears the threshold from param_supportFactorRequiredForReplacement,
        /// and then the two swap seats.
        /// </summary>
        public void election(int rank)
        {
            foreach (Slot slot in allSlots)
            {
                if (slot.rank != rank)
                {
                    continue;
                }
                Person victor = null;
                // Starting at 0 with a strict comparison, subordinates whose peerSupport is 0 or
                // below never stand.
                float topSupport = 0f;
                foreach (Slot sub in slot.subs)
                {
                    if (sub.person != null)
                    {
                        if (sub.person.peerSupport > topSupport)
                        {
                            topSupport = sub.person.peerSupport;
                            victor = sub.person;
                        }
                    }
                }
                if (victor != null)
                {
                    if (slot.person == null)
                    {
                        // The winner's old seat becomes vacant and can later be filled by
                        // promotion or at random.
                        personMovesSlot(victor, slot);
                        if (world.graphicsOn && world.isWatched(victor))
                        {
                            string s = victor.personName + " has been promoted to " + victor.getRank();
                            s += "\nThere was no previous occupant to the position.";
                            PopupNews news = world.prefabStore.getNews(s);
                            world.ui.addBlocker(news.gameObject);
                        }
                    }
                    else
                    {
                        float supportRequiredForReplacement = param_supportFactorRequiredForReplacement * slot.person.underlingSupport;
                        if (slot.person.underlingSupport < 0f)
                        {
                            // For negative support the factor divides instead of multiplies, so an
                            // unpopular incumbent sets a lower bar. With underlingSupport -6 and
                            // factor 2 the bar is -3.
                            supportRequiredForReplacement = slot.person.underlingSupport / param_supportFactorRequiredForReplacement;
                        }

                        if (topSupport > supportRequiredForReplacement)
                        {
                            Person oldPerson = slot.person;
                            // A swap rather than a move: the defeated incumbent takes the winner's
                            // former subordinate seat.
                            peopleSwitch(slot.person, victor);
                            if (world.graphicsOn)
                            {
                                if (world.isWatched(oldPerson) || world.isWatched(victor))
                                {
                                    string s = victor.personName + " has been promoted to " + victor.getRank();
                                    s += "\nThey replace " + oldPerson.personName + " for this role. ";
                                    s += oldPerson.personName + " is now " + oldPerson.getRank() + ".";
                                    PopupNews news = world.prefabStore.getNews(s);
                                    world.ui.addBlocker(news.gameObject);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used when elections are off: every vacant slot in allSlots is filled by its subordinate
        /// with the highest positive peerSupport, whatever its rank. Each promotion vacates the
        /// promoted person's old seat, which this same pass may fill from below if that seat is
        /// reached later in allSlots.
        /// </summary>
        public void checkEmptySlotPromotions()
        {
            foreach (Slot slot in allSlots)
            {
                if (slot.person != null)
                {
                    continue; 
                }
                Person victor = null;
                float topSupport = 0f;
                foreach (Slot sub in slot.subs)
                {
                    if (sub.person != null)
                    {
                        if (sub.person.peerSupport > topSupport)
                        {
                            topSupport = sub.person.peerSupport;
                            victor = sub.person;
                        }
                    }
                }
                if (victor != null)
                {
                    if (slot.person == null)
                    {
                        personMovesSlot(victor, slot);
                        if (world.graphicsOn && world.isWatched(victor))
                        {
                            string s = victor.personName + " has been promoted to " + victor.getRank();
                            s += "\nThere was no previous occupant to the position.";
                            PopupNews news = world.prefabStore.getNews(s);
                            world.ui.addBlocker(news.gameObject);
                        }
                    }
                    else
                    {
                        World.Log("Error in promotions: Supposedly unfilled slot wasn't. Soc, check empty slot promotions"); 
                    }
                }
            }
        }

        /// <summary>
        /// Collects the on-screen objects of the slots that currently have one.
        /// </summary>
        public List<GraphicalSlot> slots()
        {
            List<GraphicalSlot> slots = new List<GraphicalSlot>();
            foreach (Slot s in allSlots)
            {
                if (s.outer != null)
                {
                    slots.Add(s.outer);
                }
            }
            return slots;
        }

        /// <summary>
        /// Destroys every slot and person graphic, then asks the prefab store to create fresh ones
        /// for all slots and occupants.
        /// </summary>
        public void forceBindAllSlots()
        {
            unbindAllSlots();
            foreach (Slot slot in allSlots)
            {
                world.prefabStore.getSlot(world, slot);
                if (slot.person != null)
                {
                    world.prefabStore.getPerson(world, slot.person);
                }
            }
        }

        /// <summary>
        /// Unlike forceBindAllSlots, creates graphics only for slots and occupants that lack one.
        /// </summary>
        public void bindAllSlots()
        {
            foreach (Slot slot in allSlots)
            {
                if (slot.outer == null)
                {
                    world.prefabStore.getSlot(world, slot);
                }
                if (slot.person != null && slot.person.outer == null)
                {
                    world.prefabStore.getPerson(world, slot.person);
                }
            }
        }

        /// <summary>
        /// Destroys the GameObjects behind slot and person graphics. Restructuring methods call
        /// this before the tree changes shape.
        /// </summary>
        public void unbindAllSlots()
        {
            foreach (Slot slot in allSlots)
            {
                if (slot.outer != null)
                {
                    MonoBehaviour.Destroy(slot.outer.gameObject);
                }
                if (slot.person != null && slot.person.outer != null)
                {
                    MonoBehaviour.Destroy(slot.person.outer.gameObject);
                }
            }
        }

        /// <summary>
        /// Builds a new random tree under a fresh top, adds helper slots in proportion to the
        /// tree's size, then staffs every slot. It expects an empty realm, since top is replaced
        /// and slots are appended to allSlots.
        /// </summary>
        public void populate(int[] rankMin, int[] rankRange)
        {
            top = new Slot(this);
            allSlots.Add(top);
            recursiveAdd(top, rankMin, rankRange, 0);
            // The tree size is captured before helper slots are added, so helpers are not counted
            // toward their own number.
            int currCount = allSlots.Count;
            for (int i = 0; i < currCount * param_nAuxPerRanked; i++)
            {
                Slot s = new Slot(this);
                nonRanked.Add(s);
                allSlots.Add(s);
                s.rank = -1;
            }
            foreach (Slot slot in allSlots)
            {
                slot.person = new Person(slot);
                slot.person.world = world;
                if (slot.rank == -1)
                {
                    slot.baseIncome = 1f; 
                }else
                {
                    // Base income falls 3 per rank from 17 at rank 0: rank 3 gets 8 and rank 5
                    // gets 2. Helper slots get a flat 1.
                    slot.baseIncome = 5 - slot.rank;
                    slot.baseIncome *= 3; 
                    slot.baseIncome += 2; 
                }
                // Traits are rolled until one of three things happens: param_nTraitsMax is
                // reached, a roll misses, or Trait.getRandom returns null when given the traits
                // already held.
                while (slot.person.traits.Count < param_nTraitsMax)
                {
                    if (Eleven.random.NextDouble() < param_pAddTrait)
                    {
                        Trait newTrait = Trait.getRandom(slot.person.traits);
                        if (newTrait != null)
                        {
                            slot.person.traits.Add(newTrait);
                        }
                        else
                        {
                            break;
                        }
                    }else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the realm a lone vacant top slot, with no helper slots and no person.
        /// </summary>
        public void singleSlotPopulate()
        {
            top = new Slot(this);
            allSlots.Add(top);
        }

        /// <summary>
        /// Puts a freshly made person in every slot, replacing any occupant.
        /// </summary>
        public void populateAllSlots()
        {
            foreach (Slot s in allSlots)
            {
                populate(s);
            }
        }

        /// <summary>
        /// Staffs one slot with the same income and trait rules as populate(int[], int[]).
        /// </summary>
        public void populate(Slot slot)
        {
            slot.person = new Person(slot);
            slot.person.world = world;
            if (slot.rank == -1)
            {
                slot.baseIncome = 1f;
            }
            else
            {
                slot.baseIncome = 5 - slot.rank;
                slot.baseIncome *= 3;
                slot.baseIncome += 2;
            }
            while (slot.person.traits.Count < param_nTraitsMax)
            {
                if (Eleven.random.NextDouble() < param_pAddTrait)
                {
                    Trait newTrait = Trait.getRandom(slot.person.traits);
                    if (newTrait != null)
                    {
                        slot.person.traits.Add(newTrait);
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        public void recursiveAdd(Slot master, int[] rankMin, int[] rankRange, int depth)
        {
            // rankMin.Length bounds the recursion, so a tree is at most that many levels below
            // top.
            if (depth >= rankMin.Length)
            {
                return;
            }

            // The count at each depth is rankMin + 0..rankRange inclusive, capped at
            // param_maxPerRank children. The two arrays must be at least as long as the depth
            // limit implied by rankMin.Length.
            int count = rankMin[depth] + Eleven.random.Next(rankRange[depth] + 1);
            if (count > param_maxPerRank)
            {
                count = param_maxPerRank;
            }
            for (int i = 0; i < count; i++)
            {
                Slot s = new Slot(this);
                master.subs.Add(s);
                s.master = master;
                allSlots.Add(s);
                // maxRank records the deepest depth that received at least one slot.
                if (depth + 1 > maxRank)
                {
                    maxRank = depth + 1; 
                }
                recursiveAdd(s, rankMin, rankRange, depth + 1);
            }

        }

        /// <summary>
        /// Moves a person into a slot and leaves their old seat vacant. Any occupant of the target
        /// slot is overwritten. If the player's view is focused on the old seat's visible graphic,
        /// focus and camera follow to the new slot's graphic, which must then exist. The person's
        /// graphic is reparented under the new slot at a fixed offset.
        /// </summary>
        public void personMovesSlot(Person p, Slot s)
        {
            if(p.slot.outer != null && p.slot.outer.visible && p.slot.outer.world.ui.focalSlot == p.slot.outer)
            {
                p.slot.outer.world.ui.focalSlot = s.outer;
                s.outer.centre(); 
            }
            s.person = p;
            p.slot.person = null; 
            p.slot = s;
            if (p.outer != null)
            {
                p.outer.transform.parent = null;
                p.outer.transform.SetParent(s.outer.transform);
                p.outer.transform.localPosition = new Vector3(0, 0, 0.3f);
            }
        }

        /// <summary>
        /// Exchanges the seats of two people. Both old slots are captured before any field changes,
        /// because reassigning p.slot would otherwise lose where q must go. UI focus follows
        /// whichever person was focused. Graphics are reparented only when p has one, and q's
        /// graphic is then used too.
        /// </summary>
        public void peopleSwitch(Person p, Person q)
        {
            Slot oldPSlot = p.slot;
            Slot oldQSlot = q.slot;

            if (p.slot.outer != null && p.slot.outer.visible)
            {
                if(p.slot.outer.world.ui.focalSlot == p.slot.outer)
                {
                    p.slot.outer.world.ui.focalSlot = q.slot.outer;
                    q.slot.outer.centre();
                }else if(q.slot.outer.world.ui.focalSlot == q.slot.outer)
                {
                    q.slot.outer.world.ui.focalSlot = p.slot.outer;
                    p.slot.outer.centre(); 
                }
            }

            p.slot.person = null;
            q.slot.person = null; 

            oldQSlot.person = p;
            p.slot = oldQSlot;

            oldPSlot.person = q;
            q.slot = oldPSlot;

            if (p.outer != null)
            {
                p.outer.transform.parent = null;
                q.outer.transform.parent = null;
                p.outer.transform.SetParent(oldQSlot.outer.transform);
                p.outer.transform.localPosition = new Vector3(0, 0, 0.3f);
                q.outer.transform.SetParent(oldPSlot.outer.transform);
                q.outer.transform.localPosition = new Vector3(0, 0, 0.3f);
            }
        }


        /// <summary>
        /// Any defeat clears both targets. The AI returns to peace only once no war involving this
        /// realm remains.
        /// </summary>
        public override void loseWar(War war)
        {
            defensiveTarget = null;
            offensiveTarget = null;
            if (world.globalDiplomacy.getWarsForSociety(this).Count == 0)
            {
                aiWar.setBackToPeace();
            }
        }

        /// <summary>
        /// Only an attacking winner gains anything. It ends every war of the first victim and, if
        /// that victim is a realm, absorbs it. A defender that wins just clears its targets.
        /// </summary>
        public override void winWar(War war)
        {
            defensiveTarget = null;
            offensiveTarget = null;
            if (war.attackers.Contains(this))
            {
                world.globalDiplomacy.endAllWarsFor(war.victims[0]);
                SocialGroup defeated = war.victims[0];
                if (defeated is Society)
                {
                    absorbOtherSociety((Society)war.victims[0]);
                    if (world.graphicsOn)
                    {
                        if (isWatched() || defeated.isWatched())
                        {
                            string s = this.getName() + " has vassalised " + defeated.getName() + ", taking their " +
                                " settlements and territory, and incorporating their lords as new subordinates.";
                            PopupNews news = world.prefabStore.getNews(s);
                            world.ui.addBlocker(news.gameObject);
                        }
                    }
                }
            }
            if (world.globalDiplomacy.getWarsForSociety(this).Count == 0)
            {
                aiWar.setBackToPeace();
            }
        }


        /// <summary>
        /// Called when a war ends without a winner; peace is restored in the AI once no wars
        /// remain.
        /// </summary>
        public override void endWar(War war)
        {
            if (world.globalDiplomacy.getWarsForSociety(this).Count == 0)
            {
                aiWar.setBackToPeace();
            }
        }

        /// <summary>
        /// Grafts a defeated realm's tree under this realm's highest vacancy and takes over its
        /// settlements and armies. The defeated realm ends with no slots and no top, so isGone
        /// reports it gone. It returns early, changing nothing, when there is no vacancy or the
        /// other top's rank plus one reaches the profile's rank-name count.
        /// </summary>
        public void absorbOtherSociety(Society other)
        {
            duplicationCheck(); 

            if (other == this)
            {
                throw new System.Exception("Society attempting to absorb self");
            }
            Slot newTop = findHighestVacancy();
            if (newTop == null)
            {
                return; // Can't absorb
            }
            // Rebalancing first moves under-lords up to the other realm's top, so the grafted
            // vassal brings a broader, shallower tree.
            other.checkRebalanceSubs(other.top); // Want to grab a better vassal with more underlings where possible.

            int rankIncrease = other.top.rank + 1;
            if (rankIncrease >= profile.rankNames.Length)
            {
                return; // Can't absorb
            }

            other.top.master = newTop;
            if (newTop.subs.Contains(other.top))
            {
                throw new System.Exception("Already contain other as sub");
            }
            newTop.subs.Add(other.top);

            // All absorbed ranks rise by the vacancy's rank plus one. With a vacancy at rank 2
            // they rise by 3, so rank 1 becomes 4 and rank 3 becomes 6.
            int minHeight = newTop.rank + 1; // At a minimum, the heights the other society's people have should all rise by some amount. 

            List<Slot> remains = new List<Slot>(); // For lords that don't make it in.
            foreach (Slot s in other.allSlots)
            {
                // The vacancy is looked up before this slot is counted, so it reflects the slots
                // placed so far.
                Slot vacant = findHighestVacancy();
                if (s.soc == this)
                {
                    World.Log("Already incorporated");
                    continue;
                }
                if (allSlots.Contains(s))
                {
                    World.Log("Invaded soc already incorportated partially");
                } else
                {
                    allSlots.Add(s);
                }
                s.soc = this;
                if (s.rank != -1)
                {
                    s.rank += minHeight;
                    // A lifted rank at or beyond the title count (6 or more here) is too high for
                    // the tree. The slot is re-hung under the current vacancy, or kept for a
                    // separate realm when there is none.
                    if (s.rank >= rankNames.Length)
                    {
                        if(vacant == null)
                        {
                            remains.Add(s);
                        }else {
                            if (s.master != null)
                            {
                                s.master.subs.Remove(s);
                                s.master = null;
                            }
                            s.master = vacant;

                            if (vacant == s)
                            {
                                throw new System.Exception("Attempted master WAS the new add");
                            }
                            vacant.subs.Add(s);
                        }
                    }
                }
            }
            foreach (Settlement settlement in world.map.settlements)
            {
                if (settlement.socialGroup == other)
                {
                    settlement.socialGroup = this;
                }
            }
            foreach (Army a in world.map.armies)
            {
                if (a.society == other)
                {
                    a.society = this;
                }
            }
            // Emptying the other realm's lists ends its per-turn processing and marks it gone. Its
            // slots now appear only in this realm's allSlots.
            other.allSlots.Clear(); // To make sure the other society isn't spawning loads of subordinates.
            other.top = null;

            foreach(Slot w in allSlots)
            {
                foreach(Slot q in w.subs)
                {
                    if (q == null)
                    {
                        throw new System.Exception("Added a null sub for some reason");
                    }
                }
            }

            // If the player was looking at either realm, the UI drops back to the world map, since
            // that realm's slot view no longer matches the tree.
            if (world.ui.focalSociety == this || world.ui.focalSociety == other)
            {
                if (world.ui.state != UIMaster.StateValue.STATE_WORLD)
                {
                    world.ui.setStateWorldMap();
                }
            }
            unbindAllSlots();

            // Ranks of every tree slot are recomputed from the new structure, replacing the lifted
            // values set above.
            foreach (Slot d in allSlots)
            {
                if (d.rank != -1)
                {
                    d.rank = d.computeRankDepthFromSubs(); // In case I messed up rank stuff above. 
                }
            }
            duplicationCheck(); 
            // Territory is reassigned after settlement ownership changes so map ownership matches.
            world.map.assignTerritory();
            if (remains.Count > 0)
            {
                buildSocietyFromRemains(remains); // Remains are people who weren't able to attach onto the top part of the society being absorbed. 
            }
        }

        /// <summary>
        /// Chooses where a new subordinate can hang: the highest-ranked tree slot that is below the
        /// top title and has fewer than param_maxPerRank subordinates. Among equal ranks it takes
        /// the one with the fewest subordinates, and the earlier slot on a full tie. Example: a
        /// rank 3 slot with 5 subs, a rank 2 slot with 2 and another rank 2 slot with 1 give the
        /// last one. It returns null if no slot qualifies.
        /// </summary>
        public Slot findHighestVacancy()
        {
            int rank = -1;
            Slot optimalSlot = null;
            foreach (Slot s in allSlots)
            {
                if (s.rank == -1)
                {
                    continue;
                }
                if (s.rank == rankNames.Length - 1)
                {
                    continue;
                }
                if (s.subs.Count >= param_maxPerRank)
                {
                    continue;
                }

                if (rank == -1 || s.rank > rank)
                {
                    rank = s.rank;
                    optimalSlot = s;
                }
                else if (s.rank == rank && s.subs.Count < optimalSlot.subs.Count)
                {
                    rank = s.rank;
                    optimalSlot = s;
                }
            }
            return optimalSlot;
        }

        /// <summary>
        /// Unions the hexes of every settlement this realm owns; the set removes overlaps.
        /// </summary>
        public HashSet<Hex> getTerritory()
        {
            HashSet<Hex> territory = new HashSet<Hex>(); 
            foreach(Settlement s in world.map.settlements)
            {
                if(s.socialGroup == this)
                {
                    foreach(Hex h in s.territory)
                    {
                        territory.Add(h);
                    }
                }
            }
            return territory; 
        }

        /// <summary>
        /// Splits a slot and its whole subtree into a new realm that shares this realm's profile.
        /// The new realm is registered with the world first, and the slot becomes its top. If the
        /// slot's demense is a City, that city becomes the new capital. The slot is detached from
        /// its master, and recurBreakaway moves the subtree, the slots living at each demense,
        /// those settlements and their armies. Ranks in both realms are then recomputed and
        /// territory reassigned.
        /// </summary>
        public Society breakaway(Slot slot)
        {
            duplicationCheck();

            Society oldSoc = slot.soc;
            Society newSoc = new Society(world, map);
            world.societies.Add(newSoc);

            newSoc.top = slot;
            newSoc.profile = oldSoc.profile; 
            if ( slot.demense != null && slot.demense is City)
            {
                newSoc.capital = (City)slot.demense; 
            }

            if (slot.demense != null)
            {
                // Slots living at the demense leave whichever realm lists them and join the new
                // one, keeping the no-duplicates rule.
                foreach (Slot s in slot.demense.residents)
                {
                    s.soc.allSlots.Remove(s);
                    s.soc = newSoc;
                    newSoc.allSlots.Add(s);
                }
            }

            if(slot.master != null)
            {
                slot.master.subs.Remove(slot);
                slot.master = null; 
            }

            recurBreakaway(slot, newSoc, oldSoc);


            if (world.ui.focalSociety == this || world.ui.focalSociety == newSoc)
            {
                if (world.ui.state != UIMaster.StateValue.STATE_WORLD)
                {
                    world.ui.setStateWorldMap();
                }
            }
            // Graphics of both realms are destroyed because their slot trees no longer match what
            // was drawn.
            unbindAllSlots();
            newSoc.unbindAllSlots();
            if (world.map.outer != null)
            {
                world.map.outer.checkAllData();
            }
            foreach (Slot q in newSoc.allSlots)
            {
                if (q.rank == -1)
                {
                    continue;
                }
                q.rank = q.computeRankDepthFromSubs();
            }
            foreach (Slot q in oldSoc.allSlots)
            {
                if (q.rank == -1)
                {
                    continue;
                }
                q.rank = q.computeRankDepthFromSubs();
            }
            world.map.assignTerritory();
            duplicationCheck();

            return newSoc;
        }

        /// <summary>
        /// Throws if any slot appears in the allSlots of two different realms. Non-realm groups are
        /// skipped. Every ordered pair of realms is compared, so each slot is checked against every
        /// other realm.
        /// </summary>
        public void duplicationCheck()
        {
            foreach (SocialGroup s in world.societies)
            {
                if (!(s is Society))
                {
                    continue;
                }

                foreach (SocialGroup st in world.societies)
                {
                    if (!(st is Society))
                    {
                        continue;
                    }
                    if (st == s)
                    {
                        continue; 
                    }

                    foreach (Slot n in ((Society)s).allSlots)
                    {
                        if (((Society)st).allSlots.Contains(n))
                        {
                            throw new System.Exception(); 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves one slot into the new realm, then does the same for its subordinates, depth first.
        /// Each subordinate's rank is first set to its master's rank plus one; breakaway later
        /// recomputes these from the tree. The first City demense met becomes the capital if none
        /// was set. Armies whose home settlement is a moved demense change allegiance with it.
        /// </summary>
        private void recurBreakaway(Slot slot, Society soc, Society oldSoc)
        {
            if (!soc.allSlots.Contains(slot))
            {
                soc.allSlots.Add(slot);
            }else
            {
                Debug.Log("Breakaway tried to double-add a slot to allSlots"); 
            }
            oldSoc.allSlots.Remove(slot);
            slot.soc = soc;
            if (slot.demense != null)
            {
                foreach (Slot s in slot.demense.residents)
                {
                    s.soc.allSlots.Remove(s);
                    s.soc = soc;
                    soc.allSlots.Add(s);
                }
                if(soc.capital == null && slot.demense is City)
                {
                    soc.capital = (City)slot.demense;
                }
                slot.demense.socialGroup = soc;
                foreach (Army a in world.map.armies)
                {
                    if (a.homeSettlement == slot.demense)
                    {
                        a.society = soc; 
                    }
                }
            }
            foreach (Slot sub in slot.subs)
            {
                sub.rank = slot.rank + 1;
                recurBreakaway(sub, soc, oldSoc); 
            }
        }

        /// <summary>
        /// Forms a new realm from slots that found no place in the absorbing tree. The capital is
        /// the demense of the remaining lord with the highest reputation. With reputations 5 and 9,
        /// the demense of the lord with 9 is chosen, and the first slot holding a demense is taken
        /// even with no person in it. Top is that capital's lord slot, or the first remain when
        /// none holds a demense.
        /// </summary>
        public Society buildSocietyFromRemains(List<Slot> remains)
        {
            World.Log("Building society from remains " + remains.Count);

            Society soc = new Society(world, map);
            world.societies.Add(soc);
            soc.profile = profile;

            Settlement bestCap = null;
            float bestCapRep = 0f;
            foreach (Slot s in remains)
            {
                if (s.demense != null)
                {
                    // The first slot with a demense is accepted unconditionally; later ones win
                    // only with a person whose reputation is strictly higher.
                    if (bestCap == null || (s.person != null && s.person.reputation > bestCapRep))
                    {
                        bestCap = s.demense;
                        if (s.person != null)
                        {
                            bestCapRep = s.person.reputation;
                        }
                    }
                }
            }
            soc.capital = bestCap;

            if (bestCap != null)
            {
                soc.top = bestCap.lordSlot;
            }
            else
            {
                soc.top = remains[0];
            }

            foreach (Slot s in remains)
            {
                // Remains leave this realm's list before joining the new one, so duplicationCheck
                // stays satisfied.
                allSlots.Remove(s);
                if (s.master != null)
                {
                    s.master.subs.Remove(s);
                }
                s.soc = soc;
                s.master = null;
                // Every remaining slot is cut loose first so that the new tree can be rebuilt from
                // vacancies. The subordinates it leaves behind lose their link to it.
                foreach (Slot sub in s.subs)
                {
                    sub.master = null;
                }
                s.subs.Clear();
                if (s.demense != null)
                {
                    s.demense.socialGroup = soc;
                }
            }
            // Top is added first, so findHighestVacancy below has at least one slot to hang others
            // under.
            soc.allSlots.Add(soc.top);

            // Slots with belongsTo set join as they are. Any other slot goes under the highest
            // vacancy among the slots already placed, and is deleted when there is none.
            foreach (Slot s in remains)
            {
                if (s == soc.top)
                {
                    continue;
                }
                if (s.belongsTo != null)
                {
                    soc.allSlots.Add(s);
                    continue;
                }
                Slot vacancy = soc.findHighestVacancy();
                if (vacancy == null)
                {
                    s.deleteSelf();
                    World.Log("Flaw when attempting to rebuild society from remains");
                    continue;
                }
                else
                {
                    vacancy.subs.Add(s);
                    s.master = vacancy;
                    soc.allSlots.Add(s);
                    World.Log("Success when rebuilding");
                }
            }

            return soc;
        }

        /// <summary>
        /// After the base handling, a war is opened with the attacker as aggressor unless the two
        /// groups are already at war.
        /// </summary>
        public override void attackedBy(SocialGroup other)
        {
            base.attackedBy(other);
            if (world.globalDiplomacy.getWarBetween(this, other).Count == 0)
            {
                world.globalDiplomacy.startWar(other, this);
            }

        }

        /// <summary>
        /// Recomputes every tree rank, then for each slot pulls deeper subordinates up and shifts
        /// subordinates sideways between peers. After any change, all ranks are recomputed again so
        /// later checks see the current depths. Helper slots keep rank -1 throughout.
        /// </summary>
        public void checkRebalanceAll()
        {
            foreach (Slot s in allSlots)
            {
                if (s.rank != -1)
                {
                    s.rank = s.computeRankDepthFromSubs();
                }
            }
            foreach (Slot s in allSlots)
            {
                bool b = checkRebalanceSubs(s);
                if (b)
                {
                    foreach (Slot qq in allSlots)
                    {
                        if (qq.rank != -1)
                        {
                            qq.rank = qq.computeRankDepthFromSubs();
                        }
                    }
                }
                b = checkShiftSubs(s);
                if (b)
                {
                    foreach (Slot qq in allSlots)
                    {
                        if (qq.rank != -1)
                        {
                            qq.rank = qq.computeRankDepthFromSubs();
                        }
                    }
                }
            }
        }

        public bool checkRebalanceSubs(Slot upper)
        {
            /*
             * A slightly unparsimonious method that looks for a tall chain and if the lord on top has room for more underlings, brings a subordinate to them. 
             * Iterates to a maximum limit. 
             * 
             * Rank reassignment is computed externally to this.  
             */

            bool ret = false;
            // At most five promotions per call, and none once upper holds param_maxPerRank
            // subordinates.
            for (int it = 0; it < 5; it++)
            {
                int minCount = upper.subs.Count;
                if (minCount >= param_maxPerRank)
                {
                    return ret;
                }

                Slot chosenDonor = null;

                // The donor is the last subordinate, in list order, that has subordinates of its
                // own.
                foreach (Slot m in upper.subs)
                {
                    if (m.subs.Count > 0)
                    {
                        minCount = m.subs.Count;
                        chosenDonor = m; // Pick a subordinate that has subordinates of their own. 
                    }
                }
                if (chosenDonor == null)
                {
                    return ret;
                }

                {
                    // Liking starts at -200, so a grandchild liked at -200 or less is never
                    // promoted. When either slot is vacant, liking counts as 0.
                    float bestLiking = -200f;

                    {
                        Slot bestGuy = null;

                        foreach (Slot subSub in chosenDonor.subs)
                        {
                            float p = 0f;
                            if (upper.person != null && subSub.person != null)
                            {
                                p = upper.person.getLiking(subSub.person);
                            }
                            if (p > bestLiking)
                            {
                                bestLiking = p;
                                bestGuy = subSub;
                            }
                        }
                        if (bestGuy != null)
                        {
                            if (this.isWatched() && world.graphicsOn && bestGuy.person != null)
                            {
                                string s = bestGuy.person.getRankAndName() + " has been promoted to rebalance the heirarchy.";
                                PopupNews n = world.prefabStore.getNews(s);
                                world.ui.addBlocker(n.gameObject);
                            }
                            // Example: upper has 2 subordinates and the second has 3. The
                            // grandchild upper likes best moves up, leaving upper with 3 and the
                            // donor with 2.
                            bestGuy.master.subs.Remove(bestGuy); // Move the best option one up the chain. 
                            bestGuy.master = upper;
                            upper.subs.Add(bestGuy);
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Among upper's subordinates, finds the first with the most subordinates and the first
        /// with the fewest. It moves one subordinate across only when the first is exactly full at
        /// param_maxPerRank and the second has none. Example with a cap of 5: subordinates holding
        /// 5 and 0 give one move, leaving 4 and 1, while 4 and 0 give none.
        /// </summary>
        public bool checkShiftSubs(Slot upper)
        {
            /*
             * When one subordinate is full and another has no underlings, an underling of the full one is transfered to the empty one. 
             */

            int max = 0;
            Slot bestout = null;

            Slot bestin = null;
            int minCount = 1000;

            foreach (Slot m in upper.subs)
            {
                if (m.subs.Count > max)
                {
                    max = m.subs.Count;
                    bestout = m;
                }
                if (m.subs.Count < minCount)
                {
                    minCount = m.subs.Count;
                    bestin = m;
                }
            }
            // Fewer than two subordinates, or all with equal counts, leaves the same slot as both
            // candidates, so nothing moves.
            if (bestout == null || bestin == null || bestin == bestout)
            {
                return false;
            }

            if (bestout.subs.Count == param_maxPerRank && bestin.subs.Count == 0)
            {
                // The last-listed subordinate of the full slot is the one transferred.
                Slot temp = bestout.subs[bestout.subs.Count - 1];
                bestout.subs.Remove(temp);
                bestin.subs.Add(temp);
                temp.master = bestin;
                if (this.isWatched() && world.graphicsOn && temp.person != null)
                {
                    string s = temp.person.getRankAndName() + " has been laterally transfered to balanced the society";
                    PopupNews n = world.prefabStore.getNews(s);
                    world.ui.addBlocker(n.gameObject);
                }
                return true;
            }
            return false;
        }
    }
}

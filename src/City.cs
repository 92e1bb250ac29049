using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// A lord's city. Its people grow on the food its farms send and shrink without it; it keeps
    /// and pays the army homed at it, sends out a trader, and can be pillaged.
    /// </summary>
    public class City : Settlement
    {
        public float population;
        public float foodReceived;
        public Army_Army army;
        public Army_Trader trader;
        public Issue_TradingTarget tradeIssue;

        public float param_baseFood = 20f;
        public float param_foodPerPop = 0.1f;
        public float param_growth = 0.01f;
        public float param_starve = 0.02f;
        public float param_armyPerPop = 0.02f;
        public float param_maxArmyPerPop = 0.3f;
        public float param_pillageLoss = 0.3f;
        public float param_pRefugees = 0.5f;
        public float param_traderFood = 30f;
        public float param_traderShadow = 0.05f;

        public City(Hex hex, SocialGroup owner) : base(hex, owner)
        {
            exertTerritory = true;
            cityDefence = 5;
            name = TextStore.getCityName();
        }

        /// <summary>
        /// The same value as socialGroup.
        /// </summary>
        public SocialGroup society
        {
            get { return socialGroup; }
            set { socialGroup = value; }
        }

        public override void turnTick()
        {
            base.turnTick();

            if (socialGroup is Society)
            {
                policy_closedGates = ((Society)socialGroup).policy_closedGates;
            }

            float food = foodReceived + param_baseFood;
            foodReceived = 0;
            if (food >= population * param_foodPerPop)
            {
                population *= 1 + param_growth;
            }
            else
            {
                population *= 1 - param_starve;
            }

            if (socialGroup is Society)
            {
                checkArmy((Society)socialGroup);
                checkTrader((Society)socialGroup);
            }
        }

        /// <summary>
        /// The army homed here is raised if gone and paid from the society's military spending,
        /// up to a share of the population.
        /// </summary>
        public void checkArmy(Society soc)
        {
            if (army == null || army.dead)
            {
                army = new Army_Army(hex.map.world, hex.map, hex, soc);
                army.homeSettlement = this;
                army.name = "Army of " + name;
                hex.map.armies.Add(army);
            }
            army.manpower += population * soc.spending_military * param_armyPerPop;
            if (army.manpower > population * param_maxArmyPerPop)
            {
                army.manpower = population * param_maxArmyPerPop;
            }
        }

        /// <summary>
        /// While the gates are open the city keeps one trader; an idle one puts the choice of a
        /// trading partner to the society's vote.
        /// </summary>
        public void checkTrader(Society soc)
        {
            if (tradeIssue != null && !soc.votingIssues.Contains(tradeIssue) && (soc.currentVote == null || soc.currentVote.responseIssue != tradeIssue))
            {
                tradeIssue = null;
            }
            if (policy_closedGates)
            {
                return;
            }
            if (trader == null || trader.dead)
            {
                trader = new Army_Trader(hex.map.world, hex.map, hex, soc);
                trader.parentCity = this;
                trader.homeSettlement = this;
                hex.map.armies.Add(trader);
            }
            if (trader.tradingTarget != null || trader.hex != hex || tradeIssue != null)
            {
                return;
            }

            Issue_TradingTarget issue = new Issue_TradingTarget();
            issue.trader = trader;
            List<Settlement> options = new List<Settlement>();
            foreach (Settlement s in hex.map.settlements)
            {
                if (s is City && s.socialGroup != socialGroup && !s.policy_closedGates)
                {
                    options.Add(s);
                }
            }
            options.Sort((a, b) => hex.map.getDist(hex, a.hex).CompareTo(hex.map.getDist(hex, b.hex)));
            for (int i = 0; i < options.Count && i < 4; i++)
            {
                issue.targets.Add(options[i]);
                issue.opts.Add(options[i].name);
            }
            if (issue.targets.Count > 0)
            {
                tradeIssue = issue;
                soc.votingIssues.Add(issue);
            }
        }

        /// <summary>
        /// Trade brings food; an enshadowed trader also darkens the city and its lord.
        /// </summary>
        public override void traderArrives(Army_Trader trader)
        {
            if (policy_closedGates)
            {
                return;
            }
            foodReceived += param_traderFood;
            if (trader.enshadowed)
            {
                shadow = Mathf.Min(1f, shadow + param_traderShadow);
                if (lordSlot != null && lordSlot.person != null)
                {
                    lordSlot.person.shadow = Mathf.Min(1f, lordSlot.person.shadow + param_traderShadow);
                }
            }
        }

        /// <summary>
        /// Part of the people die or flee as refugees (the map has set the pillage timer). A
        /// captured capital ends the war it was taken in.
        /// </summary>
        public override void bePillaged(Army pillager)
        {
            Map map = hex.map;
            lastBeseiged = map.day;
            float lost = population * param_pillageLoss;
            population -= lost;

            foreach (SocialGroup g in map.societies)
            {
                if (g is Soc_Refugees)
                {
                    Army_Refugee refugees = new Army_Refugee(map.world, map, hex, (Soc_Refugees)g, socialGroup);
                    refugees.population = lost * param_pRefugees;
                    map.armies.Add(refugees);
                    break;
                }
            }

            if (map.world.graphicsOn && watched())
            {
                PopupNews news = map.world.prefabStore.getNews(name + " has been pillaged by " + pillager.society.getName() + ". Its people flee.");
                map.world.ui.addBlocker(news.gameObject);
            }

            if (socialGroup is Society && ((Society)socialGroup).capital == this)
            {
                List<War> wars = map.globalDiplomacy.getWarBetween(pillager.society, socialGroup);
                if (wars.Count > 0)
                {
                    map.globalDiplomacy.declareVictoryCapitalCaptured(pillager.society, wars[0], this);
                }
            }
        }
    }
}

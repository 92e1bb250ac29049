/*
 * Runs whole turns of the simulation on small worlds and checks what they lead to: conquest and
 * absorption, rebuilding a society from absorbed slots, revolts, worm-nest spread, army targeting,
 * trade cycles, refugees, crises and closed gates. Tests build maps with the Play helpers, often
 * tick one world turn, then set manpower, ownership or parameters by hand before the step under
 * test. Turn loops stop at the first turn that shows the expected change, with a cap so a failing
 * run still ends.
 */
using System.Collections.Generic;
using Assets.Code;
using Xunit;

namespace Tests
{
    public class TurnTests
    {
        /// <summary>
        /// A city that counts each trader arrival before passing it to the base handling. This lets
        /// the trade test read how often each end of the route was reached.
        /// </summary>
        class Market : City
        {
            public int arrivals;

            public Market(Hex hex, SocialGroup owner) : base(hex, owner)
            {
            }

            public override void traderArrives(Army_Trader trader)
            {
                arrivals++;
                base.traderArrives(trader);
            }
        }

        [Fact]
        public void aWarEndsWhenTheCapitalFallsAndTheLoserIsAbsorbed()
        {
            World w = Play.smallWorld(16, 6);
            Society a = Play.society(w, 1, 2);
            Society b = Play.society(w, 9, 2);
            w.turnTick();
            // b raises no troops, and every army is set so only a's have men. That makes the war a
            // one-sided march on b's capital.
            b.spending_military = 0;
            foreach (Army army in w.map.armies)
            {
                army.manpower = army.society == a ? 1000 : 0;
            }
            w.globalDiplomacy.startWar(a, b);
            // Runs up to 40 turns, stopping as soon as b is gone. The checks then expect the war
            // list emptied and b's former capital held by a with a pillage timer running.
            for (int i = 0; i < 40 && !b.isGone(); i++)
            {
                w.turnTick();
            }
            Assert.True(b.isGone());
            Assert.Empty(w.globalDiplomacy.wars);
            Assert.Same(a, w.map.grid[9, 2].settlement.socialGroup);
            Assert.True(w.map.grid[9, 2].settlement.pillageTimer > 0);
        }

        [Fact]
        public void theRemainsOfAnAbsorbedSocietyFormATreeOfTheirOwn()
        {
            World w = Play.smallWorld(16, 6);
            Society a = Play.society(w, 1, 2);
            Society b = Play.society(w, 9, 2);
            Slot lord = b.top;
            Slot vassal = lord.subs[0];
            // A third-level slot under the vassal, registered in b's slot list but left out of the
            // remains passed below.
            Slot page = new Slot(b);
            page.master = vassal;
            vassal.subs.Add(page);
            b.allSlots.Add(page);
            lord.person.reputation = 20;
            // As absorption leaves its lords when no vacancy takes them.
            lord.master = a.top;
            a.top.subs.Add(lord);
            // Slots move wholesale to a. The rebuild must therefore take lord and vassal back out
            // of a's list and a's top.
            foreach (Slot s in b.allSlots)
            {
                s.soc = a;
                a.allSlots.Add(s);
            }
            b.allSlots.Clear();
            b.top = null;
            // The expected result is lord on top with vassal under it, both out of a. page, which
            // is not in the remains, is left with a null master.
            Society rebuilt = a.buildSocietyFromRemains(new List<Slot> { lord, vassal });
            Assert.False(rebuilt.isGone());
            Assert.Same(lord, rebuilt.top);
            Assert.Same(lord, vassal.master);
            Assert.Contains(vassal, rebuilt.allSlots);
            Assert.DoesNotContain(lord, a.allSlots);
            Assert.DoesNotContain(lord, a.top.subs);
            Assert.Null(page.master);
            lord.checkGraphIntegrity();
        }

        [Fact]
        public void aRevoltSpendsTheInsurrectionThatRaisedIt()
        {
            World w = Play.smallWorld(10, 4);
            Society a = Play.society(w, 1, 1);
            w.turnTick();
            Slot rebel = a.top.subs[0];
            // Only the rebel's home army keeps men, and the rebel suspects the ruler. With
            // insurrection at 0.99, one stability pass moves the rebel into another society and
            // resets insurrection to 0.
            foreach (Army army in w.map.armies)
            {
                army.manpower = army.homeSettlement == rebel.demense ? 100 : 0;
            }
            rebel.person.suspects.Add(a.top.person);
            a.insurrection = 0.99f;
            a.computeStability();
            Assert.NotSame(a, rebel.soc);
            Assert.Equal(0, a.insurrection);
        }

        [Fact]
        public void wormsBuildNewNestsAwayFromEveryCamp()
        {
            World w = Play.smallWorld(30, 8);
            Soc_Barb worms = new Soc_Barb(w.map);
            w.map.societies.Add(worms);
            // Nests sit 11 columns apart. buildCamp is retried up to 200 times until a fourth
            // settlement appears at least param_campSpreadMin from each of the three.
            foreach (int x in new int[] { 2, 13, 24 })
            {
                w.map.settlements.Add(new Loc_WormNest(w.map.grid[x, 4], worms));
            }
            w.map.assignTerritory();
            w.map.day = 100;
            for (int i = 0; i < 200 && w.map.settlements.Count == 3; i++)
            {
                worms.buildCamp();
            }
            Assert.Equal(4, w.map.settlements.Count);
            Hex built = w.map.settlements[3].hex;
            Assert.All(w.map.settlements.GetRange(0, 3), s => Assert.True(w.map.getDist(s.hex, built) >= worms.param_campSpreadMin));
        }

        [Fact]
        public void armiesGoHomeWhenTheirWarEndsAndWhenTheEnemyHoldsNoSettlement()
        {
            World w = Play.smallWorld(16, 6);
            Society a = Play.society(w, 1, 2);
            Soc_Barb worms = new Soc_Barb(w.map);
            w.map.societies.Add(worms);
            Loc_WormNest nest = new Loc_WormNest(w.map.grid[13, 2], worms);
            w.map.settlements.Add(nest);
            w.turnTick();
            w.globalDiplomacy.startWar(a, worms);
            w.turnTick();
            List<Army> armies = w.map.armies.FindAll(army => army.society == a && army.isMilitary());
            Assert.NotEmpty(armies);
            Assert.All(armies, army => Assert.Same(nest.hex, army.moveTarget));
            // Pillaging the nest leaves the worms no settlement. The next turn ends the war and
            // points each army back at its home settlement.
            nest.bePillaged(armies[0]);
            w.turnTick();
            Assert.Empty(w.globalDiplomacy.wars);
            Assert.All(armies, army => Assert.Same(army.homeSettlement.hex, army.moveTarget));

            // A second war, against a group holding only an army and no settlement, also leaves
            // the armies aimed at home.
            Soc_Dark dark = new Soc_Dark(w.map);
            w.map.societies.Add(dark);
            Play.army(new Army_Darkling(w, w.map, w.map.grid[14, 5], dark), 5);
            w.globalDiplomacy.startWar(a, dark);
            w.turnTick();
            Assert.All(armies, army => Assert.Same(army.homeSettlement.hex, army.moveTarget));
        }

        [Fact]
        public void pillagingTheNestOfWormsThatTookAFarmGivesTheFarmBackAndEndsTheWar()
        {
            World w = Play.smallWorld(16, 6);
            Society a = Play.society(w, 1, 2);
            Soc_Barb worms = new Soc_Barb(w.map);
            w.map.societies.Add(worms);
            Loc_Farm farm = new Loc_Farm(w.map.grid[6, 2], a);
            w.map.settlements.Add(farm);
            Loc_WormNest nest = new Loc_WormNest(w.map.grid[8, 2], worms);
            w.map.settlements.Add(nest);
            w.map.assignTerritory();
            Army_Army worm = Play.army(new Army_Army(w, w.map, w.map.grid[15, 5], worms), 5);
            worms.armies.Add(worm);
            // One turn with the worm army present hands the farm to the worms before the war
            // starts.
            w.turnTick();
            Assert.Same(worms, farm.socialGroup);
            w.globalDiplomacy.startWar(a, worms);
            // Turns run until the nest leaves the settlement list, then one more turn passes
            // before the checks. The checks expect the farm back with a, the worm army dead and no
            // war left.
            for (int i = 0; i < 30 && w.map.settlements.Contains(nest); i++)
            {
                w.turnTick();
            }
            w.turnTick();
            Assert.DoesNotContain(nest, w.map.settlements);
            Assert.Same(a, farm.socialGroup);
            Assert.True(worm.dead);
            Assert.Empty(w.globalDiplomacy.wars);
        }

        [Fact]
        public void aSocietyThatLosesItsCapitalTakesItsOwnLargestCity()
        {
            World w = Play.smallWorld(10, 4);
            Society a = Play.society(w, 1, 1);
            Society b = Play.society(w, 6, 1);
            ((City)b.capital).population = 5000;
            // b's capital gets 5000 people, so the largest city on the map is foreign.
            // checkCapital must still choose a's own city at (3,1) after a loses its capital to b.
            Settlement lost = a.capital;
            lost.socialGroup = b;
            a.checkCapital();
            Assert.Same(w.map.grid[3, 1].settlement, a.capital);
        }

        [Fact]
        public void combatWoundsBothSidesAndTheFallenLeaveTheMap()
        {
            World w = Play.smallWorld(8, 4);
            Society a = Play.society(w, 1, 1);
            Society b = Play.society(w, 5, 1);
            w.globalDiplomacy.startWar(a, b);
            Hex field = w.map.grid[4, 3];
            Army strong = Play.army(new Army_Army(w, w.map, field, a), 100);
            Army weak = Play.army(new Army_Army(w, w.map, field, b), 8);
            Army trader = Play.army(new Army_Trader(w, w.map, field, a), 5);
            // One combat pass on a shared hex takes 100 men to 98 and a's trader from 5 to 3. b's
            // 8 men die and their army leaves the list, and the hex records today as its last
            // combat death.
            w.map.resolveCombat();
            Assert.Equal(98, strong.manpower);
            Assert.Equal(3, trader.manpower);
            Assert.True(weak.dead);
            Assert.DoesNotContain(weak, w.map.armies);
            Assert.Equal(w.map.day, field.lastCombatDeath);
        }

        [Fact]
        public void aTraderGoesOutAndBackForItsCyclesThenIdlesAtHome()
        {
            World w = Play.smallWorld(12, 4);
            Society a = Play.society(w, 1, 1);
            Market home = new Market(w.map.grid[1, 3], a);
            Market away = new Market(w.map.grid[8, 3], a);
            w.map.settlements.Add(home);
            w.map.settlements.Add(away);
            Army_Trader trader = Play.army(new Army_Trader(w, w.map, home.hex, a), 5);
            trader.parentCity = home;
            trader.tradingTarget = away;
            // Two cycles out and back: after 40 ticks each market has seen two arrivals, the
            // target is cleared and the trader waits on its home hex.
            trader.nCyclesLeft = 2;
            for (int i = 0; i < 40; i++)
            {
                trader.turnTick();
            }
            Assert.Equal(2, away.arrivals);
            Assert.Equal(2, home.arrivals);
            Assert.Null(trader.tradingTarget);
            Assert.Same(home.hex, trader.hex);
        }

        [Fact]
        public void refugeesOfAPillagedCityWalkToAnotherCityOfTheirs()
        {
            World w = Play.smallWorld(12, 4);
            w.map.societies.Add(new Soc_Refugees(w.map));
            Society a = Play.society(w, 1, 1);
            City refuge = (City)w.map.grid[3, 1].settlement;
            Play.army(new Army_Army(w, w.map, a.capital.hex, new Soc_Barb(w.map)), 50);
            // Pillaging the capital leaves it at 350 and spawns 75 refugees. They walk for at most
            // five ticks until they are absorbed, and the refuge city then reads 575.
            w.map.resolveCombat();
            Army_Refugee refugees = null;
            foreach (Army army in w.map.armies)
            {
                if (army is Army_Refugee)
                {
                    refugees = (Army_Refugee)army;
                }
            }
            Assert.Equal(350, ((City)a.capital).population);
            Assert.Equal(75, refugees.population);
            for (int i = 0; i < 5 && !refugees.dead; i++)
            {
                refugees.turnTick();
            }
            Assert.True(refugees.dead);
            Assert.Equal(575, refuge.population);
        }

        [Fact]
        public void theCrisisManagerPlacesWormNestsAndStartsOutbreaks()
        {
            World w = Play.smallWorld(20, 8);
            Society a = Play.society(w, 1, 1);
            Society lost = new Society(w, w.map);
            lost.populate(new int[] { 1 }, new int[] { 0 });
            w.map.societies.Add(lost);
            w.map.societies.Add(new Soc_Neutrals(w.map));
            w.map.crisisManager = new CrisisManager(w, w.map, w.ui);
            // Barbarian spawning is made certain, then up to 300 crisis ticks run until a's
            // capital carries a disease. By then a barbarian society and a worm nest on barbarian
            // land must also exist.
            w.map.crisisManager.param_pSpawnBarbs = 1;
            for (int i = 0; i < 300 && a.capital.diseases.Count == 0; i++)
            {
                w.map.crisisManager.turnTick();
            }
            Assert.NotEmpty(a.capital.diseases);
            Assert.Contains(w.map.societies, g => g is Soc_Barb);
            Assert.Contains(w.map.settlements, s => s is Loc_WormNest && s.hex.owner is Soc_Barb);
        }

        [Fact]
        public void closedGatesStopTradersSpawning()
        {
            World w = Play.smallWorld(8, 4);
            Society a = Play.society(w, 1, 1);
            Soc_Neutrals traders = new Soc_Neutrals(w.map);
            Issue_CloseGates gates = new Issue_CloseGates();
            gates.city = a;
            // Response 0 closes the gates, so no trader exists after the settlements and the
            // neutral traders tick. Response 1 reopens them, and one capital tick puts a trader on
            // the capital's hex.
            gates.takeResponse(0);
            foreach (Settlement s in w.map.settlements)
            {
                s.turnTick();
            }
            traders.turnTick();
            Assert.True(a.capital.policy_closedGates);
            Assert.DoesNotContain(w.map.armies, army => army is Army_Trader);
            gates.takeResponse(1);
            a.capital.turnTick();
            Assert.Contains(w.map.armies, army => army is Army_Trader && army.hex == a.capital.hex);
        }
    }
}

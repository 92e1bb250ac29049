/*
 * Defines the diseases carried in the disease lists of settlements, armies and people, and
 * advanced through their turnTick methods. Disease is an abstract base with a static registry that
 * load fills with one shared instance of each kind, so every carrier holds the same object and
 * Contains checks match it. Each army or city tick spreads the disease to armies on the same hex,
 * and possibly to the settlement on an army's hex. It returns true on a roll against the matching
 * delete chance, the same roll on which the city tick announces a cure. Discord wears down
 * politics and relationships, while the Plague shrinks manpower and population.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
    public abstract class Disease
    {
        /// <summary>
        /// Filled only by load. createDisease indexes it at random, so load must run first. A
        /// second load call appends a duplicate pair and replaces the static fields.
        /// </summary>
        public static List<Disease> allDiseases = new List<Disease>();
        public static Disease_Plague plague;
        public static Disease_Discord discord;
        public abstract String getName();
        public abstract String getDesc();
        public abstract bool turnTickCity(Settlement city);
        public abstract bool turnTickPerson(Person person);
        public abstract bool turnTickArmy(Army army);

        protected Disease()
        {
        }

        public static void load()
        {
            plague = new Disease_Plague();
            allDiseases.Add(plague);
            discord = new Disease_Discord();
            allDiseases.Add(discord);
        }
    }

    public class Disease_Discord : Disease
    {
        /// <summary>
        /// Per-tick chance that the person tick returns true; 0.05 gives a mean of about 20 ticks.
        /// </summary>
        public double param_personDeleteChance = 0.05;
        public double param_armyDeleteChance = 0.03;
        public double param_cityDeleteChance = 0.05;
        public float param_cityPopDamage = 0.98f;
        /// <summary>
        /// Chance per tick for each eligible army on the same hex to catch Discord; an army already
        /// carrying it or immune to it is skipped before the roll.
        /// </summary>
        public double param_pInfectArmy = 0.5;
        public double param_pInfectCity = 0.5;

        public override String getDesc()
        {
            return "A disruption of the bodily biles causes anger, hostility and mistrust. Spread from person to person " +
                " it slowly reduces orderly empires to wartorn wastelands.";
        }

        public override String getName()
        {
            return "Discord";
        }

        public override bool turnTickPerson(Person person)
        {
            float x;

            // The product of two uniforms scaled by 0.1 gives a drift in [0, 0.1) skewed toward
            // zero, with mean 0.025, so the military leaning rises slowly and is clamped at 1.
            x = (float)(Eleven.random.NextDouble() * Eleven.random.NextDouble() * 0.1f);
            person.politics[Person.policy_military] += x;
            if (person.politics[Person.policy_military] > 1)
                person.politics[Person.policy_military] = 1f;
            
            x = (float)(Eleven.random.NextDouble() * Eleven.random.NextDouble() * 0.1f);
            person.politics[Person.policy_isolation] += x;
            if (person.politics[Person.policy_isolation] > 1)
                person.politics[Person.policy_isolation] = 1f;


            // Each occupied slot in the social circle loses liking by the same skewed draw scaled
            // to 25, a mean of 6.25 per tick per contact.
            foreach (Slot s in person.slot.getSocialCircle())
            {
                if (s.person == null)
                    continue;
                x = (float)(Eleven.random.NextDouble() * Eleven.random.NextDouble() * 25);
                person.getRel(s.person).changeLiking(-x);
            }

            if (Eleven.random.NextDouble() < param_personDeleteChance)
            {
                return true;
            }


            return false;
        }

        public override bool turnTickArmy(Army army)
        {
            // Spreads to armies sharing this army's hex; the Contains checks stop an army from
            // getting Discord twice.
            foreach (Army a in army.world.map.armies)
            {
                if (a.hex == army.hex)
                {
                    if (a.immunities.Contains(this))
                        continue;
                    if (a.diseases.Contains(this))
                        continue;
                    if(Eleven.random.NextDouble()<param_pInfectArmy)
                    {
                        a.diseases.Add(this);
                    }
                }
            }

            // An army standing on a settlement may pass Discord to it, with a popup only when the
            // settlement is watched and graphics are on.
            if (army.hex.settlement != null)
            {
                Settlement city = army.hex.settlement;

                if (city.immunities.Contains(this) == false && city.diseases.Contains(this) == false)
                {
                    if (Eleven.random.NextDouble() < param_pInfectCity)
                    {
                        city.diseases.Add(this);
                        if (city.watched() && army.world.graphicsOn)
                        {
                            String s = "DISEASE SPREADS";
                            s += "\n" + getName() + " has spread to " + city.name;
                            s += "\n" + getDesc();

                            PopupNews widget = army.world.prefabStore.getNews(s);
                            army.world.ui.addBlocker(widget.gameObject);
                        }
                    }
                }
            }

            // The clearing roll comes before the cloud, so a tick that returns true leaves no new
            // cloud behind.
            if (Eleven.random.NextDouble() < param_armyDeleteChance)
            {
                return true;
            }

            // A cloud is only created on a hex without one; an existing cloud of any kind is kept.
            if (army.hex.cloud == null)
                army.hex.cloud = new Cloud_Plague(army.hex);

            return false;
        }

        public override bool turnTickCity(Settlement settlement)
        {
            foreach (Army a in settlement.hex.map.armies)
            {
                if (a.hex == settlement.hex)
                {
                    if (a.immunities.Contains(this))
                        continue;
                    if (a.diseases.Contains(this))
                        continue;
                    if (Eleven.random.NextDouble() < param_pInfectArmy)
                    {
                        a.diseases.Add(this);
                    }
                }
            }

            // Any settlement can be cleared by this roll, but only City settlements announce it.
            if (Eleven.random.NextDouble() < param_cityDeleteChance)
            {
                if (settlement is City)
                {
                    if (settlement.hex.map.world.graphicsOn && settlement.watched())
                    {
                        String s = "DISEASE CURED";
                        s += "\n" + getName() + " is no longer present in " + settlement.name;

                        PopupNews widget = settlement.hex.map.world.prefabStore.getNews(s);
                        settlement.hex.map.world.ui.addBlocker(widget.gameObject);
                    }
                }
                return true;
            }

            if (settlement.hex.cloud == null)
                settlement.hex.cloud = new Cloud_Plague(settlement.hex);

            return false;
        }

    }

    public class Disease_Plague : Disease
    {
        public double param_armyDeleteChance = 0.03;
        public double param_cityDeleteChance = 0.05;
        /// <summary>
        /// Multiplier applied to city population and army manpower each tick; ten ticks at 0.98
        /// leave about 82% (0.98^10 ≈ 0.817).
        /// </summary>
        public float param_cityPopDamage = 0.98f;
        /// <summary>
        /// NextDouble is always below 1.0, so every army or city on the hex that is neither immune
        /// nor already sick catches the Plague.
        /// </summary>
        public double param_pInfectArmy = 1.0;
        public double param_pInfectCity = 1.0;

        public override String getDesc()
        {
            return "A horrific creeping pestilence, the plague sweeps across cities, killing thousands. It spreads " +
                " virulently, carried by traders, refugees and armies.";
        }

        public override String getName()
        {
            return "The Plague";
        }

        public override bool turnTickPerson(Person person)
        {
            // The Plague never stays on a person: the tick returns true at once and has no other
            // effect.
            return true;
        }

        public override bool turnTickArmy(Army army)
        {
            // Manpower shrinks by 2% every tick the army carries the Plague, before any spread or
            // clearing roll.
            army.manpower *= param_cityPopDamage;
            foreach (Army a in army.world.map.armies)
            {
                if (a.hex == army.hex)
                {
                    if (a.immunities.Contains(this))
                        continue;
                    if (a.diseases.Contains(this))
                        continue;
                    if(Eleven.random.NextDouble()<param_pInfectArmy)
                    {
                        a.diseases.Add(this);
                    }
                }
            }

            if (army.hex.settlement != null)
            {
                Settlement city = army.hex.settlement;

                if (city.immunities.Contains(this) == false && city.diseases.Contains(this) == false)
                {
                    if (Eleven.random.NextDouble() < param_pInfectCity)
                    {
                        city.diseases.Add(this);
                        if (city.watched() && army.world.graphicsOn)
                        {
                            String s = "DISEASE SPREADS";
                            s += "\n" + getName() + " has spread to " + city.name;
                            s += "\n" + getDesc();

                            PopupNews widget = army.world.prefabStore.getNews(s);
                            army.world.ui.addBlocker(widget.gameObject);
                        }
                    }
                }
            }

            if (Eleven.random.NextDouble() < param_armyDeleteChance)
            {
                return true;
            }

            if (army.hex.cloud == null)
                army.hex.cloud = new Cloud_Plague(army.hex);

            return false;
        }

        public override bool turnTickCity(Settlement settlement)
        {
            foreach (Army a in settlement.hex.map.armies)
            {
                if (a.hex == settlement.hex)
                {
                    if (a.immunities.Contains(this))
                        continue;
                    if (a.diseases.Contains(this))
                        continue;
                    if(Eleven.random.NextDouble()<param_pInfectArmy)
                    {
                        a.diseases.Add(this);
                    }
                }
            }

            // Only City settlements lose population; other settlements just pass on the disease
            // and get the cloud.
            if (settlement is City)
                ((City)settlement).population *= param_cityPopDamage;

            // At 0.05, a city carries the Plague for about 20 ticks on average and loses roughly
            // 2% of its population in each of them.
            if (Eleven.random.NextDouble() < param_cityDeleteChance)
            {
                if (settlement is City)
                {
                    if (settlement.hex.map.world.graphicsOn && settlement.watched())
                    {
                        String s = "DISEASE CURED";
                        s += "\n" + getName() + " is no longer present in " + settlement.name;

                        PopupNews widget = settlement.hex.map.world.prefabStore.getNews(s);
                        settlement.hex.map.world.ui.addBlocker(widget.gameObject);
                    }
                }
                return true;
            }

            if (settlement.hex.cloud == null)
                settlement.hex.cloud = new Cloud_Plague(settlement.hex);

            return false;
        }


    }
}

/*
 * Keeps the list of active wars and settles how they start and end. Each War holds attacker and
 * victim lists, and the lookups walk the whole list and match a society on either side. Each way
 * of ending a war removes it from the list and then notifies the sides through winWar/loseWar or
 * endWar on SocialGroup. A PEACE popup is shown when graphics are on and any participant is
 * watched. The popups read the first attacker and the first victim, so a war must keep at least
 * one of each until its message is built.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
    public class GlobalDiplomacy
    {
        public World world;
        public List<War> wars = new List<War>();
        public GlobalDiplomacy(World w)
        {
            this.world = w;
        }
        public void turnTick()
        {
        }
        /// <summary>
        /// Two groups are hostile if a war links them in either direction or either side counts
        /// itself hostile. A group is never hostile to itself, and a single null argument throws.
        /// </summary>
        public bool isHostile(SocialGroup a, SocialGroup b)
        {
            if (a == b)
                return false;
            if (a == null || b == null)
                throw new Exception();
            if (getWarBetween(a, b).Count > 0)
                return true;
            return a.hostileTo(b) || b.hostileTo(a);
        }

        /// <summary>
        /// Each new war has exactly one attacker and one victim. Wars are not merged, so two calls
        /// for the same pair give two entries.
        /// </summary>
        public void startWar(SocialGroup att, SocialGroup def)
        {
            War war = new War();
            war.attackers.Add(att);
            war.victims.Add(def);
            wars.Add(war);

            if (world.graphicsOn)
            {
                if (att.isWatched() || def.isWatched())
                {
                    PopupNews widget = world.prefabStore.getNews("WAR!\nWar erupts as " + att.getName() + " declares war on " + def.getName());
                    world.ui.addBlocker(widget.gameObject);
                }
            }
        }

        public List<War> getWarsForSociety(SocialGroup s)
        {
            List<War> answer = new List<War>();
            foreach (War w in wars)
            {
                if (w.attackers.Contains(s))
                    answer.Add(w);
                else if (w.victims.Contains(s))
                    answer.Add(w);
            }
            return answer;
        }

        /// <summary>
        /// Matches both orientations, so (s, s2) and (s2, s) return the same wars.
        /// </summary>
        public List<War> getWarBetween(SocialGroup s, SocialGroup s2)
        {
            List<War> answer = new List<War>();
            foreach (War w in wars)
            {
                if (w.attackers.Contains(s) && w.victims.Contains(s2))
                    answer.Add(w);
                else if (w.victims.Contains(s) && w.attackers.Contains(s2))
                    answer.Add(w);
            }
            return answer;
        }

        /// <summary>
        /// Same flow as winWar, with a message naming the stormed capital; defeated.society
        /// supplies the loser's name.
        /// </summary>
        public void declareVictoryCapitalCaptured(SocialGroup victor, War war, City defeated)
        {
            wars.Remove(war);

            if (world.graphicsOn)
            {
                bool watch = false;
                foreach (SocialGroup s in war.attackers)
                {
                    if (s.isWatched())
                        watch = true;
                }
                foreach (SocialGroup s in war.victims)
                {
                    if (s.isWatched())
                        watch = true;
                }
                if (watch)
                {
                    String s = "PEACE";
                    s += "\nThe war between " + war.attackers[0].getName() + " and " + war.victims[0].getName() + " has come to an end, as " + victor.getName() + " storms the capital of " + defeated.society.getName();
                    PopupNews widget = world.prefabStore.getNews(s);
                    world.ui.addBlocker(widget.gameObject);
                }
            }

            {
                List<SocialGroup> victorList = null;
                List<SocialGroup> defeatList = null;
                // A victor not found among the attackers is taken to be on the victim side.
                if (war.attackers.Contains(victor))
                {
                    victorList = war.attackers;
                    defeatList = war.victims;
                }
                else
                {
                    victorList = war.victims;
                    defeatList = war.attackers;
                }

                foreach (SocialGroup s in victorList)
                {
                    s.winWar(war);
                }
                foreach (SocialGroup s in defeatList)
                {
                    s.loseWar(war);
                }
            }
        }

        /// <summary>
        /// Unlike endWar, the participant lists are kept after removal, so the war still names both
        /// sides during the winWar and loseWar callbacks.
        /// </summary>
        public void winWar(SocialGroup victor, War war)
        {
            wars.Remove(war);
            if (world.graphicsOn)
            {
                bool watch = false;
                foreach (SocialGroup s in war.attackers)
                {
                    if (s.isWatched())
                        watch = true;
                }
                foreach (SocialGroup s in war.victims)
                {
                    if (s.isWatched())
                        watch = true;
                }
                if (watch)
                {
                    String s = "PEACE";
                    s += "\nThe war between " + war.attackers[0].getName() + " and " + war.victims[0].getName()+" has come to an end, with the victory of "+victor.getName();
                    PopupNews widget = world.prefabStore.getNews(s);
                    world.ui.addBlocker(widget.gameObject);
                }
            }

            {
                List<SocialGroup> victorList = null;
                List<SocialGroup> defeatList = null;
                if (war.attackers.Contains(victor))
                {
                    victorList = war.attackers;
                    defeatList = war.victims;
                }
                else
                {
                    victorList = war.victims;
                    defeatList = war.attackers;
                }

                foreach (SocialGroup s in victorList)
                {
                    s.winWar(war);
                }
                foreach (SocialGroup s in defeatList)
                {
                    s.loseWar(war);
                }
            }
        }

        public void endAllWarsFor(SocialGroup soc)
        {
            // Matches are gathered first because removing from wars inside a foreach over it would
            // throw InvalidOperationException.
            List<War> toEnd = new List<War>();
            foreach (War w in wars)
            {
                if (w.attackers.Contains(soc) || w.victims.Contains(soc))
                {
                    toEnd.Add(w);
                }
            }
            foreach (War w in toEnd)
            {
                if (world.graphicsOn)
                {
                    bool watch = false;
                    foreach (SocialGroup s in w.attackers)
                    {
                        if (s.isWatched())
                            watch = true;
                    }
                    foreach (SocialGroup s in w.victims)
                    {
                        if (s.isWatched())
                            watch = true;
                    }
                    if (watch)
                    {
                        String s = "PEACE";
                        s += "\nThe war between " + w.attackers[0].getName() + " and " + w.victims[0].getName() + " has come to an end due to external circumstances";
                        PopupNews widget = world.prefabStore.getNews(s);
                        world.ui.addBlocker(widget.gameObject);
                    }
                }

                // The war leaves the list before the endWar callbacks, so a society no longer at
                // war sends its armies home.
                wars.Remove(w);
                foreach (SocialGroup s in w.attackers)
                {
                    s.endWar(w);
                }
                foreach (SocialGroup s in w.victims)
                {
                    s.endWar(w);
                }
                // The lists are emptied only after every endWar call, so each callback still
                // receives the full war.
                w.attackers.Clear();
                w.victims.Clear();
            }
        }

        public void endWar(War war)
        {
            // The popup is built before the lists are cleared, since it reads attackers[0] and
            // victims[0].
            if (world.graphicsOn)
            {
                bool watch = false;
                foreach (SocialGroup s in war.attackers)
                {
                    if (s.isWatched())
                        watch = true;
                }
                foreach (SocialGroup s in war.victims)
                {
                    if (s.isWatched())
                        watch = true;
                }
                if (watch)
                {
                    String s = "PEACE";
                    s += "\nThe war between " + war.attackers[0].getName() + " and " + war.victims[0].getName() + " has come to an end.";
                    PopupNews widget = world.prefabStore.getNews(s);
                    world.ui.addBlocker(widget.gameObject);
                }
            }

            // Removal comes before the callbacks, the same order as in endAllWarsFor.
            wars.Remove(war);
            foreach (SocialGroup soc in war.attackers)
            {
                soc.endWar(war);
            }
            foreach (SocialGroup soc in war.victims)
            {
                soc.endWar(war);
            }
            war.attackers.Clear();
            war.victims.Clear();
        }
    }
}

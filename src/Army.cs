/*
 * Base of everything that moves on the map: an army holds its hex, owner and manpower, ages its
 * diseases each turn and offers the movement helpers its AIs call. Each move goes one hex, by a
 * breadth-first search over land or by a random neighbour; findPrey picks the nearest hostile
 * target in range, and die takes the army off the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code
{
    /// <summary>
    /// A body of people on one hex that moves one hex a turn and carries diseases.
    /// </summary>
    public abstract class Army
    {
        public World world;
        public Map map;
        public Hex hex;
        public SocialGroup society;
        public Settlement homeSettlement;
        public float manpower;
        public float population;
        public bool dead;
        public HashSet<Disease> diseases = new HashSet<Disease>();
        public HashSet<Disease> immunities = new HashSet<Disease>();
        public GraphicalArmy graphical;
        public bool enshadowed;
        /// <summary>
        /// Where the army is marching, if it has orders.
        /// </summary>
        public Hex moveTarget;

        public Army(World world, Map map, Hex hex, SocialGroup society)
        {
            this.world = world;
            this.map = map;
            this.hex = hex;
            this.society = society;
        }

        public virtual bool isMilitary()
        {
            return false;
        }

        public virtual void turnTick()
        {
            // Cures are gathered and applied after the pass, and the pass runs over a copy, so the
            // set is never changed while it is enumerated.
            List<Disease> cured = new List<Disease>();
            foreach (Disease d in new List<Disease>(diseases))
            {
                if (d.turnTickArmy(this))
                {
                    cured.Add(d);
                }
            }
            foreach (Disease d in cured)
            {
                diseases.Remove(d);
                immunities.Add(d);
            }
        }

        /// <summary>
        /// One step along the shortest way over land to the target; an army that cannot reach it
        /// stays where it is.
        /// </summary>
        public void moveTowards(Hex target)
        {
            if (target == null || target == hex)
            {
                return;
            }
            Dictionary<Hex, Hex> cameFrom = new Dictionary<Hex, Hex>();
            Queue<Hex> open = new Queue<Hex>();
            cameFrom[hex] = null;
            open.Enqueue(hex);
            while (open.Count > 0)
            {
                Hex h = open.Dequeue();
                if (h == target)
                {
                    // Walks parents back until the parent is the current hex, leaving h as the
                    // first step; for an adjacent target the loop body never runs and the army
                    // steps straight onto it.
                    while (cameFrom[h] != hex)
                    {
                        h = cameFrom[h];
                    }
                    hex = h;
                    return;
                }
                foreach (Hex n in map.getNeighbours(h))
                {
                    // Sea is closed to the search except as the target itself, so an army can step
                    // onto a sea target from the shore; each hex is queued once, and with equal
                    // step costs the first path found is a shortest one.
                    if (!cameFrom.ContainsKey(n) && (n.terrain != Hex.terrainType.SEA || n == target))
                    {
                        cameFrom[n] = h;
                        open.Enqueue(n);
                    }
                }
            }
        }

        /// <summary>
        /// The hex of the nearest army or settlement of a hostile group within range, or null.
        /// </summary>
        public Hex findPrey(int range)
        {
            Hex best = null;
            // Starting at range plus one lets prey exactly range steps away count: with range 6, a
            // target 6 steps off passes d < 7.
            int bestDist = range + 1;
            foreach (Army a in map.armies)
            {
                int d = map.getDist(hex, a.hex);
                if (d < bestDist && !a.dead && map.globalDiplomacy.isHostile(society, a.society))
                {
                    bestDist = d;
                    best = a.hex;
                }
            }
            // Settlements are checked after armies with a strict less-than, so an army wins a tie;
            // a settlement needs an owner and no running pillage timer.
            foreach (Settlement s in map.settlements)
            {
                int d = map.getDist(hex, s.hex);
                if (d < bestDist && s.socialGroup != null && s.pillageTimer <= 0 && map.globalDiplomacy.isHostile(society, s.socialGroup))
                {
                    bestDist = d;
                    best = s.hex;
                }
            }
            return best;
        }

        public void wander()
        {
            List<Hex> options = map.getNeighbours(hex);
            Hex next = options[Eleven.random.Next(options.Count)];
            // A sea pick wastes the turn instead of drawing again.
            if (next.terrain != Hex.terrainType.SEA)
            {
                hex = next;
            }
        }

        public void die()
        {
            dead = true;
            // Removal is immediate, so loops that may kill armies while walking this list run over
            // a copy, as Map.turnTick does, and code keeping a reference, such as City.checkArmy,
            // tests dead.
            map.armies.Remove(this);
            if (graphical != null)
            {
                GameObject.Destroy(graphical.gameObject);
            }
        }
    }
}

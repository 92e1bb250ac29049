/*
 * Holds the world model and builds it: loadGenerators draws the random seeds, then gen lays out
 * land, climate and terrain, places societies with their cities and town, farms, stone circles,
 * idols, a dark tower if there is room, the neutral and refugee groups and serpents, and finally
 * splits the land into territories. Each turnTick is one day: settlements act, armies act, combat
 * and pillage are resolved, clouds age, hex purity follows territory shadow, serpents move and the
 * tracked enthralled person is kept current. Hexes use odd-row offset coordinates; neighbour and
 * distance maths work in a doubled column, 2x minus the row's parity.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// The world model: the hex grid with its climate, the settlements, armies, groups and serpents
    /// on it, and the daily turn of everything that lives on the map.
    /// </summary>
    public class Map
    {
        public World world;
        public GraphicalMap outer;

        public int sizeX = 48;
        public int sizeY = 32;
        public Hex[,] grid;
        /// <summary>
        /// Set by gen; setTerrain makes every hex without it SEA, and findSite and assignTerritory
        /// skip those hexes.
        /// </summary>
        public bool[,] landmass;
        public float[,] tempMap;
        public float[,] humidityMap;
        public int day;

        public List<Settlement> settlements = new List<Settlement>();
        public List<Army> armies = new List<Army>();
        public List<SocialGroup> societies = new List<SocialGroup>();
        public List<Fauna_Serpent> serpents = new List<Fauna_Serpent>();
        /// <summary>
        /// The world's shadow at the end of each day played, for the victory playback.
        /// </summary>
        public List<float> shadowHistory = new List<float>();

        public Overmind overmind;
        public GlobalDiplomacy globalDiplomacy;
        public CrisisManager crisisManager;
        public MapSelectionClient selectionClient;
        public Person mainEnthralled;
        public MapMaskManager masker;
        public Checkpointer checkpointer;

        public int param_nSocieties = 5;
        public int param_capitalSpacing = 8;
        public int param_settlementSpacing = 3;
        public int param_demenseRange = 5;
        public int param_territoryRange = 3;
        public int param_nStoneCircles = 4;
        public int param_nIdols = 3;
        public int param_nSerpents = 2;
        public int[] param_rankMin = { 1, 0 };
        public int[] param_rankRange = { 2, 2 };
        /// <summary>
        /// Share of each hostile military army's manpower taken from every army on its hex per day.
        /// </summary>
        public float param_combatLethality = 0.25f;
        /// <summary>
        /// Written into a settlement's pillage timer; while that timer is above zero, resolveCombat
        /// and findPrey skip the settlement, AIWar ranks it lower and refugees pass it by.
        /// </summary>
        public int param_pillageTime = 10;

        /// <summary>
        /// Land is the union of a few round continents; temperature follows latitude and humidity
        /// is a sum of wet and dry blobs. Each entry is (x, y, radius or strength) as fractions of
        /// the map.
        /// </summary>
        public List<float[]> landSeeds = new List<float[]>();
        public List<float[]> humiditySeeds = new List<float[]>();
        public float tempNoise;

        /// <summary>
        /// Odd-row-offset directions, counter-clockwise on screen from up-right: the row step and
        /// the column step in half cells.
        /// </summary>
        private static int[] dirY = { -1, -1, 0, 1, 1, 0 };
        /// <summary>
        /// Paired by index with dirY; a one-row step moves one half-cell unit and a same-row step
        /// two, which keeps the doubled column's parity equal to the row's.
        /// </summary>
        private static int[] dirHalfX = { -1, 1, 2, 1, -1, -2 };

        public Map()
        {
            masker = new MapMaskManager(this);
            checkpointer = new Checkpointer(this);
        }

        /// <summary>
        /// gen reads only these seeds, so this must be called first; with no land seeds every hex
        /// would be sea.
        /// </summary>
        public void loadGenerators()
        {
            landSeeds.Clear();
            humiditySeeds.Clear();
            int nLand = 4 + Eleven.random.Next(3);
            for (int i = 0; i < nLand; i++)
            {
                // Centres fall in the middle 60% of each axis, radii between 0.18 and 0.32 of the
                // map.
                landSeeds.Add(new float[] { 0.2f + 0.6f * (float)Eleven.random.NextDouble(), 0.2f + 0.6f * (float)Eleven.random.NextDouble(), 0.18f + 0.14f * (float)Eleven.random.NextDouble() });
            }
            for (int i = 0; i < 8; i++)
            {
                humiditySeeds.Add(new float[] { (float)Eleven.random.NextDouble(), (float)Eleven.random.NextDouble(), (float)(Eleven.random.NextDouble() - 0.5) });
            }
            tempNoise = 0.1f;
        }

        public void gen()
        {
            grid = new Hex[sizeX, sizeY];
            landmass = new bool[sizeX, sizeY];
            tempMap = new float[sizeX, sizeY];
            humidityMap = new float[sizeX, sizeY];

            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    grid[x, y] = new Hex(this, x, y);
                    float fx = x / (float)sizeX;
                    float fy = y / (float)sizeY;
                    // The edge ring is never land, so the map is always bordered by sea.
                    bool border = x == 0 || y == 0 || x == sizeX - 1 || y == sizeY - 1;
                    foreach (float[] seed in landSeeds)
                    {
                        float dx = fx - seed[0];
                        float dy = fy - seed[1];
                        // The fractions are of different axis lengths, so continents come out oval
                        // in cells: on 48 by 32, radius 0.2 spans 9.6 columns but 6.4 rows.
                        if (!border && dx * dx + dy * dy < seed[2] * seed[2])
                        {
                            landmass[x, y] = true;
                        }
                    }
                    // Temperature rises with the row, from about 0.1 on row 0 to about 0.9 on the
                    // last, plus noise within half of tempNoise either way.
                    tempMap[x, y] = 0.1f + 0.8f * fy + tempNoise * (float)(Eleven.random.NextDouble() - 0.5);
                    float hum = 0.5f;
                    foreach (float[] seed in humiditySeeds)
                    {
                        float dx = fx - seed[0];
                        float dy = fy - seed[1];
                        // Each blob adds a bell curve that falls to e^-1 of its strength about
                        // 0.22 of the map from its centre; the sum is clamped to 0..1.
                        hum += seed[2] * (float)Math.Exp(-(dx * dx + dy * dy) * 20);
                    }
                    humidityMap[x, y] = Math.Min(1f, Math.Max(0f, hum));
                    setTerrain(x, y);
                }
            }

            for (int i = 0; i < param_nSocieties; i++)
            {
                // Capitals go on open land at least param_capitalSpacing steps from every
                // settlement; the first failure ends the loop, so fewer societies than
                // param_nSocieties may exist.
                Hex capitalHex = findSite(null, 0, Math.Max(sizeX, sizeY), param_capitalSpacing, true);
                if (capitalHex == null)
                {
                    break;
                }
                genSociety(capitalHex);
            }

            // A copy is iterated because farms are added to the list inside the loop; each city
            // gets at most one farm, one or two steps away.
            foreach (Settlement s in settlements.ToArray())
            {
                if (s is City)
                {
                    // Spacing 1 only rules out hexes holding a settlement, so a farm may sit next
                    // to another settlement.
                    Hex farm = findSite(s.hex, 1, 2, 1, false);
                    if (farm != null)
                    {
                        settlements.Add(new Loc_Farm(farm, s.socialGroup));
                    }
                }
            }
            // Circles and idols stand within a city's reach, so their hex always has an owner.
            List<Settlement> cities = settlements.FindAll(s => s is City);
            // Seven attempts with the default counts: the first param_nStoneCircles become circles
            // and the rest idols; a failed search skips its turn, so fewer may be placed.
            for (int i = 0; i < param_nStoneCircles + param_nIdols; i++)
            {
                Settlement near = cities[Eleven.random.Next(cities.Count)];
                Hex site = findSite(near.hex, 2, param_territoryRange, 2, false);
                if (site == null)
                {
                    continue;
                }
                if (i < param_nStoneCircles)
                {
                    settlements.Add(new Loc_StoneCircle(site, near.socialGroup));
                }
                else
                {
                    settlements.Add(new Loc_WretchedIdol(site, near.socialGroup));
                }
            }

            // The tower needs six steps of space from every settlement; without such a site there
            // is no Soc_Dark at all.
            Hex towerHex = findSite(null, 0, Math.Max(sizeX, sizeY), 6, false);
            if (towerHex != null)
            {
                Soc_Dark dark = new Soc_Dark(this);
                societies.Add(dark);
                settlements.Add(new Loc_DarkTower(towerHex, dark));
            }
            // Neutrals and refugees are always added; City.bePillaged looks up the Soc_Refugees
            // entry here to spawn fleeing people.
            societies.Add(new Soc_Neutrals(this));
            societies.Add(new Soc_Refugees(this));

            List<Hex> plains = new List<Hex>();
            foreach (Hex h in grid)
            {
                // Only empty GRASS hexes qualify; the list is not thinned after a pick, so two
                // serpents can start on one hex.
                if (h.terrain == Hex.terrain_plain && h.settlement == null)
                {
                    plains.Add(h);
                }
            }
            for (int i = 0; i < param_nSerpents && plains.Count > 0; i++)
            {
                serpents.Add(new Fauna_Serpent(world, this, plains[Eleven.random.Next(plains.Count)]));
            }

            assignTerritory();
        }

        /// <summary>
        /// A Society with a capital City, a City demesne near its master's for every other ranked
        /// slot, a Town, and its aux slots spread over those cities as residents.
        /// </summary>
        public void genSociety(Hex capitalHex)
        {
            Society soc = new Society(world, this);
            societies.Add(soc);
            soc.populate(param_rankMin, param_rankRange);
            soc.profile = new CivProfile(soc);
            soc.top.rank = soc.top.computeRankDepthFromSubs();
            soc.top.recurSetSubRanks();

            List<City> cities = new List<City>();
            List<Slot> open = new List<Slot>();
            open.Add(soc.top);
            // The slot tree is walked breadth first, taking from the front and adding subs to the
            // back, so a master's city is placed before its subordinates look for a site near it.
            while (open.Count > 0)
            {
                Slot slot = open[0];
                open.RemoveAt(0);
                open.AddRange(slot.subs);
                Hex site = capitalHex;
                if (slot.master != null)
                {
                    // A subordinate's city goes 2 to param_demenseRange steps from its master's;
                    // if the master got no city, neither does it, though its own subs are still
                    // queued and likewise get none.
                    site = slot.master.demense == null ? null : findSite(slot.master.demense.hex, 2, param_demenseRange, param_settlementSpacing, true);
                }
                if (site == null)
                {
                    continue;
                }
                City city = new City(site, soc);
                // Higher rank, larger city: rank 2 gives 60 + 240 plus 0 to 59, so 300 to 359
                // people.
                city.population = 60 + 80 * (slot.rank + 1) + Eleven.random.Next(60);
                settlements.Add(city);
                cities.Add(city);
                slot.demense = city;
                city.lordSlot = slot;
                if (slot == soc.top)
                {
                    soc.capital = city;
                }
            }

            // The town stands within the capital's reach, so its hex has an owner to follow.
            Hex townHex = findSite(capitalHex, 2, param_territoryRange, param_settlementSpacing, true);
            if (townHex != null)
            {
                Town town = new Town(townHex, soc);
                town.population = 30 + Eleven.random.Next(40);
                settlements.Add(town);
            }

            for (int i = 0; i < soc.nonRanked.Count && cities.Count > 0; i++)
            {
                Slot aux = soc.nonRanked[i];
                // Non-ranked slots are dealt round-robin over the cities, and the title cycles
                // through auxNames by how many residents that city already has: with 3 cities and
                // 5 slots, cities 0 and 1 get two each, and their second slot takes the second
                // title.
                City home = cities[i % cities.Count];
                int title = home.residents.Count % soc.auxNames.Length;
                aux.belongsTo = home;
                home.residents.Add(aux);
                aux.slotTitle = soc.auxNames[title];
                aux.slotTitleF = soc.auxNamesF[title];
            }
        }

        /// <summary>
        /// A random land hex with no settlement within spacing-1 steps, between minDist and maxDist
        /// steps from centre (anywhere when centre is null); null when there is none.
        /// </summary>
        public Hex findSite(Hex centre, int minDist, int maxDist, int spacing, bool onlyOpenLand)
        {
            // Scans the whole grid and, for each hex, every settlement, then picks uniformly among
            // the hexes that pass.
            List<Hex> candidates = new List<Hex>();
            foreach (Hex h in grid)
            {
                if (!landmass[h.x, h.y] || h.settlement != null)
                {
                    continue;
                }
                if (onlyOpenLand && (h.terrain == Hex.terrainType.SNOW || h.terrain == Hex.terrainType.DESERT))
                {
                    continue;
                }
                if (centre != null)
                {
                    int d = getDist(centre, h);
                    if (d < minDist || d > maxDist)
                    {
                        continue;
                    }
                }
                bool clear = true;
                foreach (Settlement s in settlements)
                {
                    // Strict less-than: with spacing 3, a settlement 2 steps away blocks the hex
                    // and one 3 steps away does not.
                    if (getDist(s.hex, h) < spacing)
                    {
                        clear = false;
                        break;
                    }
                }
                if (clear)
                {
                    candidates.Add(h);
                }
            }
            if (candidates.Count == 0)
            {
                return null;
            }
            return candidates[Eleven.random.Next(candidates.Count)];
        }

        /// <summary>
        /// Terrain from temperature and humidity; sea wherever there is no land.
        /// </summary>
        public void setTerrain(int x, int y)
        {
            float t = tempMap[x, y];
            float h = humidityMap[x, y];
            Hex hex = grid[x, y];
            // Checks run in order, so cold wins over moisture: below 0.2 a hex is snow however
            // wet. Example: t 0.65 and h 0.3 give DRY (not above 0.7, but above 0.5); t 0.65 and h
            // 0.1 give DESERT.
            if (!landmass[x, y]) { hex.terrain = Hex.terrainType.SEA; }
            else if (t < 0.2f) { hex.terrain = Hex.terrainType.SNOW; }
            else if (t < 0.3f) { hex.terrain = Hex.terrainType.TUNDRA; }
            else if (h < 0.2f) { hex.terrain = t > 0.6f ? Hex.terrainType.DESERT : Hex.terrainType.DRY; }
            else if (h < 0.35f) { hex.terrain = t > 0.7f ? Hex.terrainType.DESERT : (t > 0.5f ? Hex.terrainType.DRY : Hex.terrainType.PATH); }
            else if (h < 0.6f) { hex.terrain = Hex.terrainType.GRASS; }
            else if (h < 0.75f) { hex.terrain = Hex.terrainType.FOREST; }
            else if (h < 0.9f) { hex.terrain = t > 0.6f ? Hex.terrainType.SWAMP : Hex.terrainType.WETLAND; }
            else { hex.terrain = Hex.terrainType.MUD; }
        }

        /// <summary>
        /// Each land hex within param_territoryRange of a territory-exerting settlement goes to the
        /// nearest one; groups whose territories touch become neighbours.
        /// </summary>
        public void assignTerritory()
        {
            foreach (Settlement s in settlements)
            {
                s.territory.Clear();
            }
            foreach (SocialGroup g in societies)
            {
                g.neighbours.Clear();
            }
            foreach (Hex h in grid)
            {
                h.territoryOf = null;
                h.owner = null;
                if (!landmass[h.x, h.y])
                {
                    continue;
                }
                // Starting at range plus one admits settlements exactly param_territoryRange steps
                // away; the strict comparison gives a tie to the settlement earlier in the list.
                int best = param_territoryRange + 1;
                foreach (Settlement s in settlements)
                {
                    if (!s.exertTerritory)
                    {
                        continue;
                    }
                    int d = getDist(s.hex, h);
                    if (d < best)
                    {
                        best = d;
                        h.territoryOf = s;
                    }
                }
                if (h.territoryOf != null)
                {
                    h.territoryOf.territory.Add(h);
                    // Ownership follows the settlement's group as it is now; sea hexes and hexes
                    // beyond every range stay unowned.
                    h.owner = h.territoryOf.socialGroup;
                }
            }
            foreach (Hex h in grid)
            {
                if (h.owner == null)
                {
                    continue;
                }
                foreach (Hex n in getNeighbours(h))
                {
                    // Each touching pair of differently owned hexes marks both groups as
                    // neighbours of each other.
                    if (n.owner != null && n.owner != h.owner)
                    {
                        h.owner.neighbours.Add(n.owner);
                        n.owner.neighbours.Add(h.owner);
                    }
                }
            }
        }

        public void turnTick()
        {
            day += 1;

            // Settlements, then armies, then combat, so fights and pillage see this turn's moves.
            // Both loops run over copies, since ticks can add to or remove from these lists, as
            // City.checkArmy and Army.die do.
            foreach (Settlement s in settlements.ToArray())
            {
                s.turnTick();
            }
            foreach (Army a in armies.ToArray())
            {
                // An army killed earlier in this pass is still in the copy, so dead ones are
                // skipped.
                if (!a.dead)
                {
                    a.turnTick();
                }
            }
            resolveCombat();

            foreach (Hex h in grid)
            {
                if (h.cloud != null)
                {
                    h.cloud.turnTick();
                    // A cloud is cleared on the turn its count reaches zero, so a Cloud_Decay with
                    // time 10 does damage on 10 turns.
                    if (h.cloud.timeLeft <= 0)
                    {
                        h.cloud = null;
                    }
                }
                // Purity is recomputed for every hex each day from the current shadow of the
                // settlement that holds it; a shadow of 0.3 gives 0.7.
                h.purity = h.territoryOf == null ? 1f : 1f - h.territoryOf.shadow;
            }
            foreach (Fauna_Serpent serpent in serpents)
            {
                serpent.turnTick();
            }

            // The tracked enthralled person is dropped once freed or dead and replaced by the
            // first enthralled person the world reports, if any.
            if (mainEnthralled != null && (!mainEnthralled.enthralled || mainEnthralled.dead))
            {
                mainEnthralled = null;
            }
            if (mainEnthralled == null)
            {
                List<Person> enthralled = world.getAllEnthralled();
                if (enthralled.Count > 0)
                {
                    mainEnthralled = enthralled[0];
                }
            }
            if (world.graphicsOn)
            {
                outer.checkAllData();
            }
        }

        /// <summary>
        /// Armies of hostile groups on one hex wound each other in proportion to the enemy's
        /// military manpower; then a military army on a hostile settlement with no defender pillages
        /// it, and the group that held it is told who attacked.
        /// </summary>
        public void resolveCombat()
        {
            // Losses are summed first and applied after, so fights on a hex are simultaneous and
            // list order does not matter; non-military armies take losses but deal none.
            Dictionary<Army, float> losses = new Dictionary<Army, float>();
            foreach (Army a in armies)
            {
                foreach (Army b in armies)
                {
                    if (a.hex != b.hex || !b.isMilitary() || !globalDiplomacy.isHostile(a.society, b.society))
                    {
                        continue;
                    }
                    losses.TryGetValue(a, out float sofar);
                    // Example: hostile military armies of 100 and 40 on one hex lose 10 and 25,
                    // leaving 90 and 15.
                    losses[a] = sofar + b.manpower * param_combatLethality;
                }
            }
            foreach (KeyValuePair<Army, float> loss in losses)
            {
                loss.Key.manpower -= loss.Value;
                // The loop runs over the losses, not the army list, so die removing armies does
                // not disturb it; only armies that took a loss stamp their hex.
                loss.Key.hex.lastCombatDeath = day;
                if (loss.Key.manpower < 1)
                {
                    loss.Key.die();
                }
            }

            // A copy is iterated because bePillaged adds refugee armies to the list.
            foreach (Army a in armies.ToArray())
            {
                Settlement s = a.hex.settlement;
                // The timer is set before bePillaged, so this check also stops a second army on
                // the same hex from pillaging again in the same turn.
                if (a.dead || !a.isMilitary() || s == null || s.socialGroup == null || s.pillageTimer > 0)
                {
                    continue;
                }
                if (!globalDiplomacy.isHostile(a.society, s.socialGroup))
                {
                    continue;
                }
                bool defended = false;
                // Any military army of the holder still on the list and on this hex defends it,
                // whatever its strength.
                foreach (Army d in armies)
                {
                    if (d.hex == a.hex && d.society == s.socialGroup && d.isMilitary())
                    {
                        defended = true;
                    }
                }
                if (!defended)
                {
                    // The victim is read before bePillaged, which may end a war, and is only told
                    // of the attack if it still exists.
                    SocialGroup victim = s.socialGroup;
                    s.pillageTimer = param_pillageTime;
                    s.bePillaged(a);
                    if (!victim.isGone())
                    {
                        victim.attackedBy(a.society);
                    }
                }
            }
        }

        public bool canGet(int x, int y)
        {
            return x >= 0 && y >= 0 && x < sizeX && y < sizeY;
        }

        /// <summary>
        /// The neighbour in direction dir (0 to 5, counter-clockwise on screen), or null off the map.
        /// </summary>
        public Hex getNeighbour(Hex hex, int dir)
        {
            int y = hex.y + dirY[dir];
            // Example: hex (3,2) in direction 3 gives row 3, doubled column 7 and x (7 + 1) / 2 =
            // 4, so (4,3), at getDist 1. The sum being halved always has even parity, so the
            // division is exact.
            int doubledX = 2 * hex.x - (hex.y & 1) + dirHalfX[dir];
            int x = (doubledX + (y & 1)) / 2;
            if (!canGet(x, y))
            {
                return null;
            }
            return grid[x, y];
        }

        /// <summary>
        /// The neighbour across one of GraphicalHex's six edges: odd picks the lower half of the
        /// hex, addX the side (0 is the vertical-most edge of that half).
        /// </summary>
        public Hex getNeighbourRelative(Hex hex, int addX, bool odd)
        {
            int dir;
            if (!odd)
            {
                dir = addX == 0 ? 0 : (addX < 0 ? 1 : 5);
            }
            else
            {
                dir = addX == 0 ? 3 : (addX < 0 ? 2 : 4);
            }
            return getNeighbour(hex, dir);
        }

        public List<Hex> getNeighbours(Hex hex)
        {
            List<Hex> ret = new List<Hex>();
            for (int dir = 0; dir < 6; dir++)
            {
                Hex n = getNeighbour(hex, dir);
                if (n != null)
                {
                    ret.Add(n);
                }
            }
            return ret;
        }

        /// <summary>
        /// The direction (0 to 5) from a to its neighbour b, or -1 if b is not a neighbour.
        /// </summary>
        public int getRotation(Hex a, Hex b)
        {
            for (int dir = 0; dir < 6; dir++)
            {
                // Returns the first matching direction; b equal to a, or not adjacent, gives -1.
                if (getNeighbour(a, dir) == b)
                {
                    return dir;
                }
            }
            return -1;
        }

        /// <summary>
        /// Steps between two hexes.
        /// </summary>
        public int getDist(Hex a, Hex b)
        {
            int dy = Math.Abs(a.y - b.y);
            int dx = Math.Abs((2 * a.x - (a.y & 1)) - (2 * b.x - (b.y & 1)));
            // Each row step also moves one doubled-column unit and a same-row step moves two, so
            // dy rows absorb up to dy of the column gap and the rest costs one step per two units.
            // Example: (0,0) to (5,0) is 5; (0,0) to (2,4) has dy 4 and dx 4, so 4.
            return dy + Math.Max(0, (dx - dy) / 2);
        }

        /// <summary>
        /// Squared straight-line distance, in cells.
        /// </summary>
        public double getSqrGeoDist(Hex a, Hex b)
        {
            double dx = (a.x - 0.5 * (a.y & 1)) - (b.x - 0.5 * (b.y & 1));
            // Odd rows are shifted half a cell and rows are 0.866 (about √3/2) cells apart, the
            // spacing of a regular hex grid.
            double dy = (a.y - b.y) * 0.866;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// The hexes of the w by h block from (x, y) that lie on the map.
        /// </summary>
        public List<Hex> getArea(int x, int y, int w, int h)
        {
            List<Hex> ret = new List<Hex>();
            for (int i = x; i < x + w; i++)
            {
                for (int j = y; j < y + h; j++)
                {
                    // Parts of the block off the map are dropped, so the list can be shorter than
                    // w times h, or empty.
                    if (canGet(i, j))
                    {
                        ret.Add(grid[i, j]);
                    }
                }
            }
            return ret;
        }
    }
}

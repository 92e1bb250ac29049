/*
 * Moves a snake-like creature of fixed length across plain hexes, one hex per turn, and works out
 * the sprite and rotation of each segment. hexes runs from the tail at index 0 to the head at the
 * last index, and images and angles are rebuilt from it after each move. The heading (mx, my) is
 * rerolled at random and also whenever the way ahead is blocked.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    public class Fauna_Serpent
    {
        public Hex[] hexes;
        public int[] images;
        public int[] angles;
        public World world;
        public Map map;
        public int length = 5;

        double mx = 0.5;
        double my = 0.5;
        double param_pChangeDirection = 0.1;

        public Fauna_Serpent(World w, Map m, Hex start)
        {
            world = w;
            map = m;
            hexes = new Hex[length];
            images = new int[length];
            angles = new int[length];
            // All segments start stacked on one hex, so the rotations between them are unknown
            // until the body unfolds.
            for (int t = 0; t < length; t++)
                hexes[t] = start;
        }

        public void turnTick()
        {
            Hex head = hexes[length - 1];
            if(Eleven.random.NextDouble()<param_pChangeDirection)
            {
                this.randomiseDirection();
            }

            Hex hNext = getHexInDirection(mx, my, head);
            // A blocked or non-plain step costs the turn: the serpent stays put and only picks a
            // new heading.
            if(hNext==null || hNext.terrain!=Hex.terrain_plain)
            {
                this.randomiseDirection();
                return;
            }

            for (int n = 0; n < length - 1; n++)
                hexes[n] = hexes[n + 1];

            hexes[length - 1] = hNext;
            for (int n = 1; n < length; n++)
                images[n] = -1;


            int angle = map.getRotation(hexes[0], hexes[1]);
            angles[0] = angle;
            for (int n = 1; n < length-1; n++)
            {
                Hex h0 = hexes[n - 1];
                Hex h1 = hexes[n];
                Hex h2 = hexes[n + 1];

                int a1 = map.getRotation(h0, h1);
                int a2 = map.getRotation(h1, h2);

                angles[n] = a1;
                images[n] = -1;

                if (a1 == -1 || a2 == -1)
                    continue;

                int val;

                // The turn between segments is folded into 0..5; for example a1 = 5 and a2 = 1
                // give -4, plus 6 is 2.
                val = a2 - a1;
                while (val > 5)
                    val -= 6;
                while (val < 0)
                    val += 6;

                images[n] = val;
            }

            angles[length-1] = map.getRotation(hexes[length - 2], hexes[length - 1]);
            // Fixed codes 6 and 7 mark the tail and head, overriding the turn values at the ends.
            images[0] = 6;
            images[images.Length - 1] = 7;
        }

        public void randomiseDirection()
        {
            this.mx = Eleven.random.NextDouble() * 2 - 1;
            this.my = Eleven.random.NextDouble() * 2 - 1;
        }

        public Hex getHexInDirection(double dx, double dy, Hex core)
        {
            double best = 0;
            Hex answer = null;

            List<Hex> nList = map.getNeighbours(core);
            foreach (Hex h in nList)
            {
                // The neighbour's offset projected on the heading, scaled by a random factor. Only
                // positive scores beat 0, so a hex behind or square to the heading is never
                // chosen, and null comes back when no neighbour leads forward.
                double d = (h.x - core.x) * dx + (h.y - core.y) * dy;
                d *= Eleven.random.NextDouble();
                if(d>best)
                {
                    best = d;
                    answer = h;
                }
            }

            return answer;
        }
    }
}

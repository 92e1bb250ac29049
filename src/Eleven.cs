/*
 * Holds one static Random, Eleven.random, shared by the random rolls in this code.
 */
using System;

namespace Assets.Code
{
    class Eleven
    {
        public static Random random = new Random();
        public Eleven()
        {
        }
    }
}

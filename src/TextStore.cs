/*
 * Holds display texts keyed by string and makes random names from fixed word lists. load fills the
 * two title entries, and lookup falls back to the key itself, so an unknown key is shown as its
 * own text. namePerson joins a first name, chosen from the male or female list, with a house name.
 * getCityName joins a start and an end. Every draw uses the shared Eleven.random.
 */
using System.Collections.Generic;

namespace Assets.Code
{
    /// <summary>
    /// The game's titles, and random names for people and cities.
    /// </summary>
    public class TextStore
    {
        public Dictionary<string, string> texts = new Dictionary<string, string>();

        static string[] maleNames = { "Aldric", "Bertram", "Cedric", "Dunstan", "Edmund", "Fulk", "Godric", "Hamon", "Ivo", "Jocelin", "Lambert", "Osbert", "Ranulf", "Simon", "Tancred", "Walter" };
        static string[] femaleNames = { "Adela", "Beatrice", "Cecily", "Edith", "Emma", "Gundred", "Hawise", "Isabel", "Juliana", "Mabel", "Matilda", "Petronilla", "Rohese", "Sibyl", "Agnes", "Alys" };
        static string[] houses = { "Ashford", "Blackmere", "Crane", "Dunmore", "Elsworth", "Fenwick", "Greystone", "Harrow", "Ironside", "Kestrel", "Lockwood", "Marsh", "Northcott", "Oakley", "Ravens", "Thorne" };
        static string[] cityStarts = { "Ash", "Bel", "Cor", "Dun", "El", "Fal", "Gar", "Hol", "Kel", "Lor", "Mor", "Nor", "Ost", "Pel", "Riv", "Sol", "Tor", "Val", "Wen", "Yar" };
        static string[] cityEnds = { "ford", "holm", "wick", "mere", "ton", "gard", "burg", "haven", "moor", "dale", "crest", "fell" };

        public void load()
        {
            texts["DEATH"] = "Death";
            texts["VICTORY"] = "Victory";
        }

        public string lookup(string key)
        {
            if (texts.ContainsKey(key))
            {
                return texts[key];
            }
            return key;
        }

        public static string namePerson(bool isMale)
        {
            string[] names = isMale ? maleNames : femaleNames;
            // There are two independent draws, and 16 first names times 16 houses give 256 names
            // for each sex, so repeats are likely once there are many people.
            return names[Eleven.random.Next(names.Length)] + " " + houses[Eleven.random.Next(houses.Length)];
        }

        public static string getCityName()
        {
            // 20 starts times 12 ends give 240 names, for example "Ash" + "ford" makes "Ashford";
            // nothing here stops two cities from drawing the same one.
            return cityStarts[Eleven.random.Next(cityStarts.Length)] + cityEnds[Eleven.random.Next(cityEnds.Length)];
        }
    }
}

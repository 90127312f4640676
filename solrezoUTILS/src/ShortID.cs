/*
 * Builds random identifiers from a fixed letter pool, optionally widened with digits and the
 * characters "_" and "-"; each character is drawn independently and uniformly from the pool by one
 * shared Random.
 */
using System.Text;
using System;

namespace _solrezo.UTILS
{
    public static class ShortID
    {
        /// <summary>
        /// O and Z are absent here and i is absent from Smalls, so the default pool holds 49
        /// letters.
        /// </summary>
        private const string Bigs = "ABCDEFGHIJKLMNPQRSTUVWXY";
        private const string Smalls = "abcdefghjklmnopqrstuvwxyz";
        private const string Numbers = "0123456789";
        private const string Specials = "_-";

        private static Random _random = new Random();
        private static string _pool = Smalls + Bigs;

        /// <summary>
        /// Gerará uma nova Short ID
        /// </summary>
        /// <param name="Length"></param>
        /// <param name="UseNumbers"></param>
        /// <param name="UseSpecialCharacters"></param>
        public static string Generate(int Length = 10, bool UseNumbers = false, bool UseSpecialCharacters = false)
        {
            var pool = new StringBuilder(_pool);
            if (UseNumbers) pool.Append(Numbers);
            if (UseSpecialCharacters) pool.Append(Specials);

            var list = pool.ToString();
            var id = new char[Length];
            for (int i = 0; i < Length; i++)
            {
                // The upper bound of Next is exclusive, so every index from 0 to list.Length-1 can
                // come out; with both options on, the pool has 61 characters. A Length of zero
                // gives an empty string, and a negative Length throws at the array allocation.
                var randomIndex = _random.Next(0, list.Length);
                id[i] = list[randomIndex];
            }
            return new string(id);
        }


    }
}

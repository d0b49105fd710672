/*
 * Builds strings of the requested length by picking each character uniformly from a fixed alphabet
 * with one shared Random; length 0 gives an empty string and a negative length throws from
 * Enumerable.Repeat.
 */
namespace ClassLibraryShared.Helpers
{
    public static class RandomHelper
    {
        private static readonly Random _random = new();

        public static string GetRandomNumber(int length)
        {
            return new string(Enumerable.Repeat("0123456789", length)
                .Select(s => s[_random.Next(s.Length)]).ToArray());
        }

        public static string GetRandomString(int length)
        {
            return new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyz0123456789", length)
                .Select(s => s[_random.Next(s.Length)]).ToArray());
        }

        public static string GetRandomHex(int length)
        {
            return new string(Enumerable.Repeat("0123456789ABCDEF", length)
                .Select(s => s[_random.Next(s.Length)]).ToArray());
        }
    }
}

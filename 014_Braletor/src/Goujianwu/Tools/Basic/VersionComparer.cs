/*
 * Orders version strings such as "v1.2.3" by parsing them into integer parts and comparing them
 * position by position, returning the first nonzero result from the per-part comparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Goujianwu.Tools.Basic
{
    public class VersionComparer : IComparer<string>
    {
        public delegate int SingleVersionComparer(int num1, int num2, int index);

        public VersionComparer(int capacity) : this(DefaultComparer, capacity)
        {
        }

        public VersionComparer(SingleVersionComparer comparer, int capacity)
        {
            Comparer = comparer ?? DefaultComparer;

            VersionCapacity = capacity;
        }

        private SingleVersionComparer Comparer { get; }

        private int VersionCapacity { get; }

        public int Compare(string x, string y)
        {
            var source = Split(x);
            var target = Split(y);

            for (var i = 0; i < VersionCapacity; i++)
            {
                var comparedNum = Comparer(source[i], target[i], i);

                if (comparedNum != 0)
                {
                    return comparedNum;
                }
            }

            return 0;
        }

        private int[] Split(string version)
        {
            version = version.TrimStart('v', 'V');

            var versionList = new List<int>(VersionCapacity);

            // A part that is not an integer makes int.Parse throw, so Compare throws as well.
            versionList.AddRange(version.Split('.').Select(int.Parse));

            // Zero padding keeps the indexing in Compare in range and makes "1.2" equal to
            // "1.2.0".
            while (versionList.Count < 4 || versionList.Count < VersionCapacity)
            {
                versionList.Add(0);
            }

            return versionList.ToArray();
        }

        private static SingleVersionComparer DefaultComparer { get; } = (num1, num2, index) => num1.CompareTo(num2);
    }
}

// Stand-in for the ZalneLix licence client library (the maker's own, not obtainable).
// Replaces the client's TrialChecker, the 14-day evaluation clock; the maker's licence server
// can't be had. The first-use time (UTC, round-trip "o" format) is kept in a small text file,
// <CommonApplicationData>/ZalneLix.LS/trial/<assembly name>_<host, ':' as '_'>.trial (lowercase),
// written on the very first check.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace ZalneLix.Fusion.LS.Client
{
    public class TrialChecker
    {
        private static readonly TimeSpan TrialLength = TimeSpan.FromDays(14);

        private readonly string filePath;
        private DateTime firstUse;
        private bool isChecked;

        public TrialChecker(Assembly assembly, string host)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZalneLix.LS", "trial");
            string fileName = (assembly.GetName().Name + "_" + host.Replace(':', '_') + ".trial").ToLowerInvariant();
            filePath = Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Reads the stored first-use time, storing now when there is none yet.
        /// </summary>
        public void Check()
        {
            if (File.Exists(filePath))
            {
                firstUse = DateTime.Parse(File.ReadAllText(filePath).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToUniversalTime();
            }
            else
            {
                firstUse = DateTime.UtcNow;
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllText(filePath, firstUse.ToString("o", CultureInfo.InvariantCulture));
            }
            isChecked = true;
        }

        /// <summary>
        /// What remains of the 14 days, never less than zero. A first use in the future is not
        /// believed, and leaves nothing.
        /// </summary>
        public TimeSpan ExpireTime
        {
            get
            {
                if (!isChecked)
                {
                    Check();
                }
                TimeSpan left = firstUse.Add(TrialLength) - DateTime.UtcNow;
                return left > TimeSpan.Zero && firstUse <= DateTime.UtcNow ? left : TimeSpan.Zero;
            }
        }

        public bool IsExpired
        {
            get { return ExpireTime <= TimeSpan.Zero; }
        }
    }
}

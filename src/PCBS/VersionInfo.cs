/*
 * Exposes fixed build identification values through read-only static properties: a designation, a
 * DateTime built from a UTC file time, a commit and a branch.
 */
using System;

namespace PCBS {
    public class VersionInfo
    {
        public static string Designation => _designation;
        private static string _designation = "PC_Steam";

        public static DateTime Date => _date;
        private static DateTime _date = DateTime.FromFileTimeUtc(132799782223984152L);

        public static string GitCommit => _gitCommit;
        private static string _gitCommit = "e78939d11e";

        public static string GitBranch => _gitBranch;
        private static string _gitBranch = "builds/v1.13.1";
    }
}

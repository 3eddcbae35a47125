// Stand-in for the game's SDK (lygame): host-side state, not SDK API. Tests reset it and move the date.
using System;
using System.Collections.Generic;

namespace lygame
{
    public static class SdkHost
    {
        public static List<string> Toasts = new List<string>();
        public static DateTime Today = DateTime.Today;
        public static bool Initialized;
        public static Action AwakenListener;
        public static bool Offline;
        public static int RankUpdates;

        internal static Dictionary<string, GameUserInfo> infos = new Dictionary<string, GameUserInfo>();
        internal static Dictionary<string, Dictionary<int, int>> goods = new Dictionary<string, Dictionary<int, int>>();
        internal static Dictionary<string, long> scores = new Dictionary<string, long>();
        internal static Dictionary<string, int> signNums = new Dictionary<string, int>();
        internal static Dictionary<string, DateTime> lastSigns = new Dictionary<string, DateTime>();

        public static void Reset()
        {
            Toasts.Clear();
            Today = DateTime.Today;
            Initialized = false;
            AwakenListener = null;
            Offline = false;
            RankUpdates = 0;
            infos.Clear();
            goods.Clear();
            scores.Clear();
            signNums.Clear();
            lastSigns.Clear();
        }
    }
}

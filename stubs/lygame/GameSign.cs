// Stand-in for the game's SDK (lygame): daily sign-in, count 0..7 and last sign-in day per mode.
using System;

namespace lygame
{
    public static class GameSign
    {
        public static int getSignNum(string modeId)
        {
            int num;
            SdkHost.signNums.TryGetValue(modeId, out num);
            return num;
        }

        public static void resetSignNum(string modeId)
        {
            SdkHost.signNums[modeId] = 0;
        }

        public static bool isNeedSign(string modeId)
        {
            DateTime last;
            return !SdkHost.lastSigns.TryGetValue(modeId, out last) || last != SdkHost.Today.Date;
        }

        public static int getLastAndCurrentIntervalSignDay(string modeId)
        {
            DateTime last;
            return SdkHost.lastSigns.TryGetValue(modeId, out last) ? (SdkHost.Today.Date - last).Days : 0;
        }

        // 0 签到成功，-1 今天已签到
        public static void sign(string modeId, Action<int> callback)
        {
            if (!isNeedSign(modeId))
            {
                callback(-1);
                return;
            }
            SdkHost.signNums[modeId] = Math.Min(getSignNum(modeId) + 1, 7);
            SdkHost.lastSigns[modeId] = SdkHost.Today.Date;
            callback(0);
        }
    }
}

// Stand-in for the game's SDK (lygame): general calls, ads, analytics, loader. Local, no services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace lygame
{
    public delegate void OpenAdResultCallback(bool isSuccess);

    public static class LyGames
    {
        // 屏蔽词
        static readonly string[] badWords = { "admin", "fuck", "shit", "傻逼", "操你" };

        // 签名校验：无密钥，总是不通过
        public static bool checkSignature()
        {
            return false;
        }

        public static void showToast(string text)
        {
            Console.WriteLine(text);
            SdkHost.Toasts.Add(text);
        }

        public static bool isBadWord(string text)
        {
            return badWords.Any(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public static void setOnAwakenListener(Action listener)
        {
            SdkHost.AwakenListener = listener;
        }

        public static void openExitGame(Action<bool> callback)
        {
            Console.WriteLine("Exit game? yes");
            callback(true);
        }

        public static string getPromotAppIconPath()
        {
            return string.Empty;
        }

        public static string getWhShareIconPath()
        {
            return string.Empty;
        }

        public static bool openPromotApp()
        {
            return false;
        }

        public static bool openWhShare()
        {
            return false;
        }
    }

    public static class LyAds
    {
        // 无广告：什么都不显示，回调失败
        public static void openAd(string position, OpenAdResultCallback callback, Dictionary<string, string> param = null)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void closeAd(string position)
        {
        }

        public static int getAdPositionParamInt(string position, string key, int defaultValue)
        {
            return defaultValue;
        }
    }

    public static class LyAnalytics
    {
        public static void eventNum(string eventId, Dictionary<string, string> param = null)
        {
            Console.WriteLine("event " + eventId + Params(param));
        }

        public static void eventValue(string eventId, Dictionary<string, string> param, int value)
        {
            Console.WriteLine("event " + eventId + Params(param) + " value " + value);
        }

        static string Params(Dictionary<string, string> param)
        {
            return param == null ? string.Empty : " " + string.Join(",", param.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class SdkLoader
    {
        public static void init()
        {
            SdkHost.Initialized = true;
        }
    }
}

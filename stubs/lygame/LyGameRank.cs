// Stand-in for the game's SDK (lygame): user info, goods and rank boards, kept in memory from what the game submits.
using System;
using System.Collections.Generic;
using System.Linq;

namespace lygame
{
    public class GameUserInfo
    {
        public string user_id;
        public string user_name;
        public int sex;
        public string head_id;
        public string score;
        public string score_week;
        public Dictionary<int, int> goodses;

        internal GameUserInfo Clone()
        {
            return (GameUserInfo)MemberwiseClone();
        }
    }

    public class GameRankUserInfo
    {
        public int rank_id;
        public string user_id;
        public string user_name;
        public string head_id;
        public string score;
    }

    public static class LyGameRank
    {
        public static void setDefaultUserInfo(string modeId, GameUserInfo info)
        {
            if (!SdkHost.infos.ContainsKey(modeId))
            {
                SdkHost.infos[modeId] = info.Clone();
            }
        }

        public static void submitUserInfo(string modeId, GameUserInfo info, Action<int> callback)
        {
            SdkHost.infos[modeId] = info.Clone();
            callback(0);
        }

        public static GameUserInfo getSelfInfo(string modeId)
        {
            GameUserInfo info;
            if (!SdkHost.infos.TryGetValue(modeId, out info))
            {
                return null;
            }
            info = info.Clone();
            info.goodses = new Dictionary<int, int>(Goods(modeId));
            info.score = info.score_week = getSelfRankScore(modeId, "week");
            return info;
        }

        public static void setDefaultGoodsNum(string modeId, int goodsId, int num)
        {
            if (!Goods(modeId).ContainsKey(goodsId))
            {
                Goods(modeId)[goodsId] = num;
            }
        }

        public static int getSelfGoods(string modeId, int goodsId, int type)
        {
            int num;
            Goods(modeId).TryGetValue(goodsId, out num);
            return num;
        }

        public static void addSelfGoods(string modeId, int goodsId, int num, int type)
        {
            Goods(modeId)[goodsId] = getSelfGoods(modeId, goodsId, type) + num;
        }

        public static bool useSelfGoods(string modeId, int goodsId, int num, int type)
        {
            int have = getSelfGoods(modeId, goodsId, type);
            if (have < num)
            {
                return false;
            }
            Goods(modeId)[goodsId] = have - num;
            return true;
        }

        // 每个榜单保留最高分
        public static void submitRankScore(string rankId, string score, Action<int> callback)
        {
            long value = long.Parse(score);
            long best;
            if (!SdkHost.scores.TryGetValue(rankId, out best) || value > best)
            {
                SdkHost.scores[rankId] = value;
            }
            callback(0);
        }

        public static void updateRankInfo(string rankId, string type, Action<int> callback)
        {
            SdkHost.RankUpdates++;
            callback(SdkHost.Offline ? -1 : 0);
        }

        // 周榜：只有本机玩家提交过的成绩
        public static List<GameRankUserInfo> getRankInfo(string rankId, string type)
        {
            List<GameRankUserInfo> list = new List<GameRankUserInfo>();
            if (SdkHost.scores.ContainsKey(rankId))
            {
                GameUserInfo self = SdkHost.infos.ContainsKey(rankId) ? SdkHost.infos[rankId] : SdkHost.infos.Values.FirstOrDefault();
                list.Add(new GameRankUserInfo
                {
                    rank_id = 1,
                    user_id = self == null ? null : self.user_id,
                    user_name = self == null ? null : self.user_name,
                    head_id = self == null ? null : self.head_id,
                    score = getSelfRankScore(rankId, type)
                });
            }
            return list;
        }

        public static int getSelfRankId(string rankId, string type)
        {
            return SdkHost.scores.ContainsKey(rankId) ? 1 : -1;
        }

        public static string getSelfRankScore(string rankId, string type)
        {
            long best;
            return SdkHost.scores.TryGetValue(rankId, out best) ? best.ToString() : "0";
        }

        static Dictionary<int, int> Goods(string modeId)
        {
            Dictionary<int, int> dict;
            if (!SdkHost.goods.TryGetValue(modeId, out dict))
            {
                SdkHost.goods[modeId] = dict = new Dictionary<int, int>();
            }
            return dict;
        }
    }
}

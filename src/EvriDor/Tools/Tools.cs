/*
 * Holds mode_id, one static string that any code can read or change.
 */
namespace EvriDor.Tools
{
    public class Tools
    {
        //游戏的排行榜及商品id
        public static string mode_id = "swjm";
    }
}

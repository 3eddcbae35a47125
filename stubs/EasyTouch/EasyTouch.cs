// Stand-in for EasyTouch (HedgehogTeam): the current gesture, set by the host (null when none).
namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch
    {
        public enum EvtType
        {
            On_TouchDown2Fingers
        }

        public static Gesture current;
    }

    public class Gesture
    {
        public EasyTouch.EvtType type;
    }
}

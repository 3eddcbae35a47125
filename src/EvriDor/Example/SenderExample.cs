/*
 * Sends "Test Msg" with a string and the number 1 on every physics step.
 */
using UnityEngine;

namespace EvriDor.Example
{
    public class SenderExample : MonoBehaviour, IMsgSender
    {
        private void FixedUpdate()
        {
            MsgDispatcher.SendLogicMsg(this, "Test Msg", "This is a test", 1);
        }
    }
}

/*
 * Example receiver: on Start it registers MsgCallback for "Test Msg", and the callback logs each
 * argument the sender passed.
 */
using UnityEngine;
using EvriDor;

namespace EvriDor.Example
{
    public class ReceiverExample : MonoBehaviour, IMsgReceiver
    {
        private void Start()
        {
            MsgDispatcher.RegisterLogicMsg(this, "Test Msg", MsgCallback);
        }
        private void MsgCallback(object[] args)
        {
            foreach (var msg in args)
            {
                Debug.Log("Msg is :" + msg);
            }
        }

    }
}

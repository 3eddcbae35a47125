/*
 * Deactivates, rather than destroys, any object whose collider leaves this trigger.
 */
using UnityEngine;

public class RecycleTrigger : MonoBehaviour {

    void OnTriggerExit(Collider other)
    {
        other.gameObject.SetActive(false);
    }
}

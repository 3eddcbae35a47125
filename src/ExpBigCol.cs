/*
 * Deactivates its object 0.8 seconds after each enable, so the explosion can be turned on again.
 */
using UnityEngine;

public class ExpBigCol : MonoBehaviour {

	void Start () {

    }

    private void OnEnable()
    {
        Invoke("NoActive", 0.8f);
    }

    private void NoActive()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Destroys its own object once its ParticleSystem is no longer alive, checked every frame.
 */
using UnityEngine;

public class ParticalesCtrl : MonoBehaviour {


	void Update () {
        if (!GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(gameObject);
        }
	}
}

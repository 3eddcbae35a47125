/*
 * Declares a static isOK flag that starts false; the component does nothing else.
 */
using UnityEngine;

public class Sphere : MonoBehaviour {

    public static bool isOK = false;
    void Start () {
		
	}
}

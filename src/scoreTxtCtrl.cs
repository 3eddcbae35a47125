/*
 * A short-lived popup that grows and rises, then is destroyed after 0.5 seconds.
 */
using UnityEngine;

public class scoreTxtCtrl : MonoBehaviour {

    float total = 0;
    public float speed = 650.0f; //回调速度
    float scaleSpeed = 3.0f;       //变大速度
	// Use this for initialization
	void Start () {

        DestroyObject(gameObject, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
        total += Time.deltaTime;
        // Scale is 3 times the elapsed time, for example 1.5 at 0.5 s, and z stays 0.
        this.transform.localScale = new Vector3(scaleSpeed * total, scaleSpeed * total, 0);
        transform.Translate(Vector3.up * Time.deltaTime * speed);
    }
}

/*
 * Shows landing markers under the falling cubes. Each physics step, child i is placed just above
 * the point straight below falling cube i, with every ray cast from the first cube's height. All
 * markers hide when isActive is false, and the object needs at least as many children as there are
 * falling cubes.
 */
using UnityEngine;

public class CubeTipsCol : MonoBehaviour {

    public static bool isRotate;
    public static bool isActive = false;
    private GameObject[] cubeFlys;
    private int count;
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (isActive)
        {
            cubeFlys = GameObject.FindGameObjectsWithTag("CubeFly");
            count = cubeFlys.Length;
            for (int i = 0; i < count; i++)
            {
                RaycastHit hit;

                if (Physics.Raycast(new Vector3(cubeFlys[i].transform.position.x, cubeFlys[0].transform.position.y, cubeFlys[i].transform.position.z), Vector3.down, out hit, 15))
                {
                    transform.GetChild(i).position = hit.point + new Vector3(0, .15f, 0);
                    transform.GetChild(i).gameObject.SetActive(true);
                    // Within 0.9 of the surface the marker hides, and within 0.3 the shared fall
                    // speed drops to 2 for a soft landing.
                    if (Vector3.Distance(hit.point, cubeFlys[i].transform.position) <= 0.9f)
                    {
                        transform.GetChild(i).gameObject.SetActive(false);
                        if (Vector3.Distance(hit.point, cubeFlys[i].transform.position) <= 0.3f)
                        {
                            CubeCol.speed = 2f;
                        }
                    }
                }
            }
        }
        else
        {
            foreach (Transform item in transform)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    void ActiveTips()
    {
        for (int i = 0; i < count; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}

using UnityEngine;

public class TestScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        texture2D = new Texture2D(Screen.width, Screen.height);
    }

    void OnPostRender()
    {
        texture2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
    }

    void Update()
    {
    }
    /// <summary>
    /// Get the pixel coordination from Mouse position.
    /// </summary>
    void GetPixelFromMouseInput()
    {
        Color pixel = texture2D.GetPixel((int)Input.mousePosition.x, (int)Input.mousePosition.y);
        Debug.Log("Mouse pointed pixel: " + pixel);
    }
    Rigidbody rb;
    Rect bottomRect;
    Texture2D texture2D;
}

/*
 * Draws two on-screen buttons that move the object named MyMoto one unit left or right along x per
 * click.
 */
using UnityEngine;

public class KeyTest : MonoBehaviour {

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 50), "left"))
        {
            GameObject.Find("MyMoto").transform.position += new Vector3(-1f,0f,0f);
        }
        if (GUI.Button(new Rect(10, 60, 100, 50), "right"))
        {
            GameObject.Find("MyMoto").transform.position += new Vector3(1f, 0f, 0f);
        }
    }
}

/*
 * Logs an error-level message when the Menu key is released or Escape is pressed; Start does
 * nothing.
 */
using UnityEngine;
using NorvaDex.Json;


public class Test : MonoBehaviour {

	void Start () {
	    
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            Debug.LogError("1");
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.LogError("12");
        }
    }
}

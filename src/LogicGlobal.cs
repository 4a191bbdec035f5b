/*
 * Lets the number keys 1 to 4 load scenes 0 to 3 by build index, and gives each scene's OnGUI a
 * shared header line telling the player about those keys.
 */
using UnityEngine;

public class LogicGlobal : MonoBehaviour
{
	void Start ()
    {
	
	}

    /// <summary>
    /// Uses GUILayout, so it must be called from inside an OnGUI pass.
    /// </summary>
    static public void GlobalGUI()
    {
        GUILayout.Label("Press 1-4 to select different sample scenes");
        GUILayout.Space(20);
    }

	// Update is called once per frame
	void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            Application.LoadLevel(0);
        }
        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            Application.LoadLevel(1);
        }
        if(Input.GetKeyDown(KeyCode.Alpha3))
        {
            Application.LoadLevel(2);
        }
        if(Input.GetKeyDown(KeyCode.Alpha4))
        {
            Application.LoadLevel(3);
        }
    }
}

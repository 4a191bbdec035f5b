/*
 * Setting Closed shows closedObj and hides openObj, or the reverse.
 */
using UnityEngine;

public class GateDoorSwitch : MonoBehaviour {

	public GameObject openObj;
	public GameObject closedObj;

	bool closed_intern;
	public bool Closed
	{
		get{ return closed_intern; }
		set{ 
			closed_intern = value;
			openObj.SetActive(!value);
			closedObj.SetActive(value);
		}
	}

}

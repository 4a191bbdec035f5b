/*
 * Hides an object and its child renderers by replacing every material slot with the invisible
 * material from GlobalData, and puts the saved materials back when the object is shown again.
 */
using UnityEngine;
using System.Collections.Generic;
public class InvisibleMat : MonoBehaviour {
	Material invisibleMat;
	Dictionary<Renderer, Material[]> origMaterials;
	bool invisible_intern = false;


	/// <summary>
	/// Captures shared materials; each swap to invisible saves them again, so renderers added or
	/// activated later are restored too.
	/// </summary>
	void Awake(){
		invisibleMat = GlobalData.Data.InvisibleMaterial;
		origMaterials = new Dictionary<Renderer, Material[]>();
		foreach(Renderer r in transform.GetComponentsInChildren<Renderer>())
		{
			origMaterials.Add(r, r.sharedMaterials);
		}
	}


	public bool Invisible {
		get {
			return invisible_intern;
		}
		set {
			// Setting the current value again returns early, so the saved materials are not
			// overwritten with invisible ones.
			if(value == invisible_intern)
				return;
			
			invisible_intern = value;
			foreach(Renderer r in transform.GetComponentsInChildren<Renderer>())
			{
				if(value) {
					origMaterials[r] = r.sharedMaterials;
					Material[] invisArray = new Material[r.sharedMaterials.Length];
					for(int i=0; i < invisArray.Length; i++)
					{
						invisArray[i] = invisibleMat;
					}
					r.sharedMaterials = invisArray;
				} else if(origMaterials.ContainsKey(r)) {
					r.sharedMaterials = origMaterials[r];
				}
			}
		}
	}
}

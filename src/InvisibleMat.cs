using UnityEngine;
using System.Collections.Generic;
public class InvisibleMat : MonoBehaviour {
	Material invisibleMat;
	Dictionary<Renderer, Material[]> origMaterials;
	bool invisible_intern = false;


	/// <summary>
	/// Captures shared materials once; renderers added later have no entry and fail when made
	/// visible again.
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
			// Skipping repeats keeps the saved materials from being overwritten.
			if(value == invisible_intern)
				return;
			
			invisible_intern = value;
			foreach(Renderer r in transform.GetComponentsInChildren<Renderer>())
			{
				if(value) {
					// One invisible slot per submesh so every submesh is covered.
					Material[] invisArray = new Material[r.sharedMaterials.Length];
					for(int i=0; i < invisArray.Length; i++)
					{
						invisArray[i] = invisibleMat;
					}
					r.sharedMaterials = invisArray;
				} else {
					r.sharedMaterials = origMaterials[r];
				}
			}
		}
	}
}

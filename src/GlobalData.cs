/*
 * Holds scene-wide assets (the invisible material, a camera position and paired sound clips)
 * behind the static Data set in Awake, so a reader such as InvisibleMat.Awake needs this Awake to
 * have run first.
 */
using UnityEngine;

public class GlobalData : MonoBehaviour {
	public static GlobalData Data;
	public Material InvisibleMaterial;
	public Transform playerCamPos;

	public AudioClip sfx_deepA;
	public AudioClip sfx_deepC;
	
	public AudioClip sfx_choirA;
	public AudioClip sfx_choirC;

	public AudioClip sfx_stringA;
	public AudioClip sfx_stringC;

	public AudioClip sfx_orchA;
	public AudioClip sfx_orchC;

	public AudioClip sfx_pianoA;
	public AudioClip sfx_pianoC;

	public AudioClip sfx_lowA;
	public AudioClip sfx_lowC;

	public AudioClip sfx_death;

	void Awake(){
		Data = this;
	}
}

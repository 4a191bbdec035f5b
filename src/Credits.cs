/*
 * Shows each credit texture on the "HalfPipe" renderer and swings the text round the player's
 * facing: it rolls in, holds for its delay, rolls out, and then the next texture is applied. After
 * all textures have been shown, it stops child particle emission, calls MusicComposer.StopAll(9)
 * and loads the Menu scene.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {

	Transform text;
	Renderer textTex;
	public Texture[] textures;
	public float[] delays;
	
	float textOffset;

	int texNum;

	void Awake () {
		text = transform.Find("CreditsText");
		textTex = text.Find("HalfPipe").renderer;

		textOffset = 0;

		texNum = 0;

		ChangeTex();

	}

	void ChangeTex () {
		// texNum is wrapped, so after the last roll-out (texNum equal to the texture count) the
		// first texture is shown again.
		textTex.material.mainTexture = textures[texNum % textures.Length];
	}
	
	IEnumerator Start(){

		for(int i = 0; i < textures.Length; i++){
			
			//roll in
			for(float t = 0; t < 1; t += Time.deltaTime){
				textOffset = Mathf.SmoothStep(0, 1, t);
				yield return new WaitForEndOfFrame();
			}
			//hold
			yield return new WaitForSeconds(delays[texNum]);
			//roll out
			for(float t = 0; t < 1; t += Time.deltaTime){
				textOffset = Mathf.SmoothStep(1, 2, t);
				yield return new WaitForEndOfFrame();
			}
			
			texNum++;
			ChangeTex();

		}

		//kill particles
		yield return new WaitForSeconds(1);
		foreach(ParticleSystem part in GetComponentsInChildren<ParticleSystem>()) part.enableEmission = false;

		MusicComposer.StopAll(9);

		yield return new WaitForSeconds(10);

		Application.LoadLevel("Menu");
	}
	
	// Update is called once per frame
	void Update () {

		// Adds 180 times textOffset to the player's yaw. Rolling in moves textOffset from 0 to 1,
		// a 0 to 180 degree turn, and rolling out moves it from 1 to 2, so the text completes 360
		// degrees for each texture.
		text.eulerAngles = new Vector3(270, PlayerController.forwardDirection.eulerAngles.y + (180 * textOffset), 0);

	}
}

/*
 * Fades the particle start colour in over ten seconds up to 0.7 alpha, with a 40% chance each
 * frame of a red, green or blue tint.
 */
using UnityEngine;

public class BeginningParticles : MonoBehaviour {

	float alpha=0;
	// Update is called once per frame
	void Update () {
		alpha+=Time.deltaTime/10;
		alpha=Mathf.Clamp01(alpha);
		Color c = Color.white;
		if(Random.Range(0.0f,1.0f)<0.4f)
			switch(Random.Range(0,3)){
			case 0:
				c=Color.red;
				break;
			case 1:
				c=Color.green;
				break;
			case 2:
				c=Color.blue;
				break;
			}

		particleSystem.startColor = new Color(c.r,c.g,c.b,alpha*0.7f);
	}
}

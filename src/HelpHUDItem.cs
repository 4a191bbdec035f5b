/*
 * Eases a help marker's forward axis away from the player. While Activated, it shrinks a ring and
 * fades and rotates a texture in, and clearing Activated plays the animation back.
 */
using UnityEngine;

public class HelpHUDItem : MonoBehaviour {


    public Texture helpTexture;
    public bool Activated = false;
    float anim = 0;


	Transform ring;
    Transform tex;
    
	void Awake () {
        ring = transform.Find("Ring");
        tex = transform.Find("Tex");
        tex.renderer.material.mainTexture = helpTexture;
	}
	
	void Update ()
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.position - PlayerController.playerPos), Time.deltaTime);

        // anim changes by 1.5 per second and is clamped to 0..1, so a full transition takes about
        // two thirds of a second.
        anim += Time.deltaTime * (Activated ? 1f : -1f)*1.5f;
        anim = Mathf.Clamp01(anim);

        float ap1 = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(anim * 1.5f));
        // The texture phase lags behind the ring. It starts at anim 0.3 and finishes near 0.97,
        // while the ring finishes at about 0.67.
        float ap2 = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01((anim-0.3f) * 1.5f));

        ring.localScale = Vector3.one * Mathf.Lerp(3f, 1f, ap1);
        ring.renderer.material.SetColor("_TintColor", new Color(0.5f, 0f, 0f, ap1));

        tex.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(-90, 0, ap2));
        tex.renderer.material.color = new Color(1,1,1,ap2);
	}
}

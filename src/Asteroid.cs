/*
 * Drives an asteroid that wakes when its Visibility child is seen, spins, and moves toward the
 * player while its Asteroid model stays in view. Visibility callbacks registered in Awake set the
 * flags that Update reads each frame. After 1.5 seconds of visible approach, losing sight of the
 * model turns it to moon material and stops the burn; Disappear makes it sink instead.
 */
using UnityEngine;


public class Asteroid : MonoBehaviour {
	
	private Transform asteroid;
	private VisibilityDetector asteroidVisible;
	public VisibilityDetector Visibility;
	private bool DisappearActive=false;
	public bool Unblock=true;

	public bool Active
	{
	    get;
	    private set;
	}
	
	public bool Deactivated
	{
	    get;
	    private set;
	}
	public bool MoonActive
	{
	    get;
	    private set;
	}

	public float attackLerp
	{
		get;
		private set;
	}
		
	private Vector3 origPos;

	public void Disappear(){
		DisappearActive=true;
		origPos = transform.position;
		attackLerp=0;
	}  

    void Awake ()
    {
        asteroid = transform.Find("Asteroid");
		asteroid.GetComponent<VisibilityDetector> ().VisibilityChanged += AsteroidModel_VisibilityChanged;
		Visibility = transform.Find("Visibility").GetComponent<VisibilityDetector>();
		Visibility.VisibilityChanged	+= Asteroid_VisibilityChanged;
		asteroidVisible = asteroid.GetComponent<VisibilityDetector>();
    }

	public Material moonMaterial;
	float visibleAttackTime=0;
	void AsteroidModel_VisibilityChanged (bool visible, GameObject gobj)
	{
		// Model visibility changes are ignored until 1.5 seconds of visible approach have passed,
		// so looking away early does not deactivate it.
		if(visibleAttackTime<1.5f)
			return;
		if (!visible && !Deactivated) {
		    Deactivated=true;
			asteroid.renderer.material = moonMaterial;
			transform.Find("Burn").gameObject.SetActive(false);
		}
	   	if(visible && Deactivated)
			MoonActive = true;
	}

	void Asteroid_VisibilityChanged (bool visible, GameObject gobj)
	{
		// This runs at most once, and only while Unblock is set; it records the start point,
		// enables every child, and then turns the Visibility trigger off.
		if(visible && !Active && Unblock)
		{
			origPos = transform.position;
			Active=true;
			for (int i = 0; i < transform.GetChildCount(); i++) {
				transform.GetChild(i).gameObject.SetActive(true);
			}
			transform.Find("Visibility").gameObject.SetActive(false);
		}
	}
	
    void Update ()
    {
		if(Active)
		{
			float speed=Deactivated?15:180;
			asteroid.localRotation *= Quaternion.Euler(new Vector3(Time.deltaTime*speed,0,0));
			asteroid.localRotation *= Quaternion.Euler(new Vector3(0,Time.deltaTime*speed,0));
			asteroid.localRotation *= Quaternion.Euler(new Vector3(0,0,Time.deltaTime*speed));
			if(!Deactivated && !DisappearActive && asteroidVisible.Visible)
			{
				// A full approach takes 7 seconds, so 3.5 seconds in view gives attackLerp 0.5,
				// halfway to the player's current position; progress pauses while the model is out
				// of view.
				attackLerp += Time.deltaTime / 7.0f;
		    	attackLerp = Mathf.Clamp01(attackLerp);
				visibleAttackTime+=Time.deltaTime;
				transform.position = Vector3.Lerp(origPos, PlayerController.playerPos, attackLerp);
			}
			if(DisappearActive)
			{
				attackLerp += Time.deltaTime / 10.0F;
		    	attackLerp = Mathf.Clamp01(attackLerp);
				transform.position = Vector3.Lerp(origPos, new Vector3(origPos.x,PlayerController.playerTrans.position.y-50,origPos.z), attackLerp);
			}
		}
    }
	
	
	
	
}

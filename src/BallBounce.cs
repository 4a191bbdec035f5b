/*
 * Integrates a ball's height each physics step under gravity plus an upward spring below ground,
 * then each frame keeps the object at or above ground and squashes it through MegaStretch by the
 * depth it sank.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BallBounce : MonoBehaviour
{
	public float radius = 1.0f;
	public float spring = 10.0f;
	public float ground;
	public float py = 1.0f;
	public float vel = 0.0f;
	public float mass = 1.0f;	
	public float   timescale = 1.0f;
	
	MegaStretch mod;
	MegaModifyObject modobj;
	
	void FixedUpdate()
	{
		float timestep = UnityEngine.Time.fixedDeltaTime * timescale;
		float acc = -9.81f;

		if (py < ground)
			acc += spring * (ground - py) / mass;

		vel += acc * timestep;
		py += vel * timestep;
	}

	void Update()
	{
		if (mod == null)
		{
			mod = GetComponent<MegaStretch>();
			modobj = GetComponent<MegaModifyObject>();
		}

		if (mod != null)
		{
			Vector3 p = transform.position;

			float stretch = py - ground;

			if (stretch > 0.0f)
				stretch = 0.0f;

			float height = py;

			if (height < ground)
				height = ground;

			if (mod.amount == 0.0f && stretch == 0.0f)
				modobj.enabled = false;
			else
				modobj.enabled = true;

			// Depth below ground over radius; e.g. py -0.5, ground 0, radius 1 gives amount -0.5,
			// and above ground it is 0.
			mod.amount = stretch / radius;

			p.y = height;
			transform.position = p;
		}
	}
}

using UnityEngine;

/// <summary>
/// Destroys its GameObject once more than SecondsToDie seconds of scaled time pass after Start.
/// </summary>
public class DieTimer : MonoBehaviour
{
    private float m_fTimer;

    public float SecondsToDie = 10.0f;

    // Use this for initialization
    void Start ()
    {
        m_fTimer = 0.0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        m_fTimer += Time.deltaTime;

        if(m_fTimer > SecondsToDie)
            Destroy(gameObject);
    }
}

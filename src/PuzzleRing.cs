/*
 * All rings share a six-colour cycle through a static index, so they draw in turn. UniqueColor
 * skips a repeat of this ring's previous draw, and InitColor also avoids the colour last used by
 * any ring at init. Rings that start disabled stay black until the player is within 10 units and
 * can see them.
 */
using UnityEngine;

/// <summary>
/// Coloured ring that takes a new colour each time it goes out of view; RingColor gives the colour
/// from the last visible moment.
/// </summary>
public class PuzzleRing : MonoBehaviour {
	public AudioClip enable_sfx;

	public bool StartDisabled;
	public bool AllowColorChange;
	public bool DestroyOnInvisible;

	private VisibilityDetector visibility;
	private Color CurrentColor;
	private Color LastSeenColor;
	private Color lastColor = Color.black;
	/// <summary>
	/// Static, so each ring's first colour differs from the one the previous ring took at init.
	/// </summary>
	public static Color lastInitColor = Color.black;

	private static Color[] colors = new Color[] {
		new Color(1,0,0),
		new Color(1,1,0),
		new Color(0,1,0),
		new Color(0,1,1),
		new Color(0,0,1),
		new Color(1,0,1)
	};
	/// <summary>
	/// Shared by every ring; each draw advances it, so a ring's colour depends on how many draws
	/// came before.
	/// </summary>
	private static int lastIndex = 0;

	public Color RingColor {get {return visibility.Visible ? CurrentColor : LastSeenColor;}}
	public bool Visible {get { return visibility.Visible; }}

	public void ChangeColor(Color c) {
		CurrentColor = c;
		light.color = c;
		particleSystem.startColor = c;
		renderer.material.color = c;
		transform.Find("Circle").renderer.material.color = c;
	}

	public Color RandomColor() {
		// Colours come in fixed order: after 7 draws, the next is colors[7 % 6], which is
		// colors[1].
		return colors[lastIndex++ % colors.Length];
	}

	public Color UniqueColor() {
		Color c;
		do {
			c =  RandomColor();
		} while (c == lastColor);
		lastColor = c;
		return c;
	}

	void InitColor() {
		do {
			ChangeColor(UniqueColor());
			// LastSeenColor is set too, so RingColor gives the new colour even while hidden.
			LastSeenColor = CurrentColor;
		} while(CurrentColor == lastInitColor);
		lastInitColor = CurrentColor;
	}

	// Use this for initialization
	void Start () {
		if(!StartDisabled) {
			InitColor();
		} else {
			// Resetting lastColor means the ring's first draw after enabling is never skipped.
			lastColor = Color.black;
			ChangeColor(Color.black);
		}

		visibility = GetComponent<VisibilityDetector>();
		visibility.VisibilityChanged += PuzzleRing_VisibilityChanged;
	}
	
	// Update is called once per frame
	void Update () {
		if(StartDisabled
		&& Vector3.Distance(transform.position, PlayerController.playerPos) < 10
		&& visibility.Visible) {
			StartDisabled = false;
			PlaySound.Play(enable_sfx, transform.position);
			InitColor();
		}
	}

	void PuzzleRing_VisibilityChanged (bool visible, GameObject gobj) {
		if(!visible) {
			if(DestroyOnInvisible) {
				Destroy(gameObject);
			}
		}
		if(!visible && AllowColorChange && !StartDisabled) {
			// The colour shown before the change is kept, and a low note plays at the ring.
			LastSeenColor = CurrentColor;
			ChangeColor(UniqueColor());
			PlaySound.Play(Random.Range(0,2) == 0 ? GlobalData.Data.sfx_lowA : GlobalData.Data.sfx_lowC, transform.position);
		}
	}
}

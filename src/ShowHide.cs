/*
 * Starts its object hidden and, each time the VisibilityDetector reports it out of view, switches
 * it between hidden and shown, spending one of MaxChanges on each hide. With MaxChanges 1 the
 * object appears at the first such report, hides at the next, then stays hidden.
 */
using UnityEngine;
using System.Collections;

public class ShowHide : MonoBehaviour {
	public int MaxChanges = 1;
	public bool VisibleAsSoonAsPossible;
	public bool DontHide;
	InvisibleMat invisible;
	IEnumerator Start () {
		invisible = GetComponent<InvisibleMat>();
		invisible.Invisible = true;
		GetComponent<VisibilityDetector>().VisibilityChanged += ShowHide_VisibilityChanged;
		for (int i = 0; i < 4; i++)
		{
			yield return new WaitForEndOfFrame();
		}
		if (VisibleAsSoonAsPossible && !GetComponent<VisibilityDetector>().Visible) {
			invisible.Invisible = false;
		}
	}

	void ShowHide_VisibilityChanged (bool visible, GameObject gobj)
	{
		// With DontHide, an object stays shown for good once it has been revealed.
		if (!invisible.Invisible && DontHide) {
			return;
		}
		if (!visible && MaxChanges > 0) {
			invisible.Invisible = !invisible.Invisible;
			if (invisible.Invisible) {
				MaxChanges -= 1;
			}
		}
	}
}

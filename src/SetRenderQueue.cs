/*
 * On wake, and also in the editor, gives the renderer's materials the listed render queues by
 * index, stopping at the shorter of the two arrays.
 */
using UnityEngine;
[ExecuteInEditMode, AddComponentMenu ("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	[SerializeField]
	protected int[]	m_queues = new int[]{3000};

	protected void Awake ()
	{
		// Reading materials gives this renderer its own material copies, so the shared assets keep
		// their queue.
		Material[] materials = renderer.materials;
		for (int i = 0; i < materials.Length && i < m_queues.Length; ++i) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}

using UnityEngine;

// sets a custom renderqueue for the renderers sharedMaterial: the renderqueue is updated every frame
[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Effects/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// 2451 sits just after AlphaTest at 2450 and before Transparent at 3000.
	/// </summary>
	public int queue = 2451;
	private int currentQueue = 1;
	public bool canUpdate = true;

	protected void Start()
	{
		if (renderer && renderer.sharedMaterial)
		{
			// Uses sharedMaterial, so every renderer sharing this material gets the queue.
			renderer.sharedMaterial.renderQueue = queue;
			currentQueue = queue;
		}
	}

	void Update()
	{
		// Rewritten only when queue changes, for example from the Inspector.
		if (renderer && renderer.sharedMaterial && canUpdate && currentQueue != queue)
		{
			renderer.sharedMaterial.renderQueue = queue;
			currentQueue = queue;
		}
	}
}

/*
 * Cycles the renderer's material through the array at a fixed interval.
 */
using UnityEngine;

public class MatChanger : MonoBehaviour {
	public Material[] materials;
	public float changeInterval = 0.33F;
 
	void Update() {
	    if(materials.Length == 0) {
	    	return;
		}
		
	    // With 0.33 and four materials, at 1.0s index is 3.
	    int index = Mathf.FloorToInt(Time.time / changeInterval);
	    index = index % materials.Length;
	 
	    gameObject.renderer.material = materials[index];
	}
}

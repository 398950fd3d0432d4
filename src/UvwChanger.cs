/*
 * Scrolls the main texture vertically one step per round, then holds about waitTime frames before
 * the next.
 */
using UnityEngine;

public class UvwChanger : MonoBehaviour {
	public double scrollSpeed = 0.100;  
	public double textureAmount = 3;
	public int waitTime = 200;
	private double round = 1;
	
	
	private double scrollTime;
	private int scrollWait;
	

	void Update () {
		
		scrollTime += 0.100;
		
		float finalScroll = (float)scrollTime * (float)scrollSpeed;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, finalScroll));		
		
		// Defaults give a threshold of 1/3, reached after about 34 frames. Undoing the increment
		// then holds the offset there.
		if(finalScroll > round/textureAmount){
			scrollTime -= 0.100;
			scrollWait ++;
			if(scrollWait > waitTime){
				scrollWait = 0;
				round ++;
				}
			}
	}
}

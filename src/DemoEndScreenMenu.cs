/*
 * Runs an end screen. Start wires one button to quit and another to load a scene, and hides every
 * child of the lines container. DoneTweening fades in the subheadline, reveals one hidden line per
 * second, and fades in the purchase panel after six seconds.
 */
using UnityEngine;

public class DemoEndScreenMenu : MonoBehaviour 
{
	public GameObject ExitButton;
	public GameObject MainmenuButton;
	public string NextScene;
	public GameObject subheadline;
	public GameObject stayPutLines;
	public GameObject buyFullVersion;

	// Use this for initialization
	void Start () {
		UIEventListener.Get( ExitButton ).onClick += Quit;
		UIEventListener.Get( MainmenuButton ).onClick += this.ChangeScene;
		
		// Every line starts hidden so that ShowLines can reveal them one at a time.
		foreach(Transform child in stayPutLines.transform){
			NGUITools.SetActive(child.gameObject, false);
		}
	}
	
	private void ChangeScene (GameObject go)
	{	
		// The target scene is handed over through DispatchData and reached via the intermediate
		// Loading scene.
		DispatchData.Instance.LevelToLoad = NextScene;
		AssetController.Instance.BackToMainMenu = true;
		Application.LoadLevel("Loading");
	}
	
	private void Quit (GameObject go)
	{
		Application.Quit();
	}
	
	private void AddFadeIn (GameObject target, float duration){
		target.AddComponent<FadeIn>().duration = duration;
	}
	
	private void DoneTweening ()
	{
		subheadline.AddComponent<FadeIn>().duration = 0.5f;		
		NGUITools.SetActive(subheadline, true);
		
		InvokeRepeating("ShowLines", 1f, 1f);
		Invoke("ShowBuyFullVersion", 6f);
	}
	
	private void ShowLines ()
	{
		foreach(Transform child in stayPutLines.transform){
			// A child that already has FadeIn was revealed earlier, so each call reveals only the
			// first child without one and returns. Once all have it, later calls do nothing while
			// the repeat keeps firing.
			if(!CheckIfHasFadeIn(child.gameObject)){
				child.gameObject.AddComponent<FadeIn>().duration = 0.5f;
				NGUITools.SetActive(child.gameObject, true);
				return;
			}
		}
	}
	
	private void ShowBuyFullVersion ()
	{
		buyFullVersion.AddComponent<FadeIn>().duration = 0.5f;		
		NGUITools.SetActive(buyFullVersion, true);
	}
	
	private bool CheckIfHasFadeIn (GameObject go)
	{
		if(go.GetComponent<FadeIn>()){
			return true;
		}
		return false;
	}
}

/*
 * Plays a localized trailer. It loads a movie from the DemoTrailer folder under the data path,
 * using the current language code as a file name prefix. It then shows the movie letterboxed
 * through the GUITexture with its audio, or loads NextScene if the load fails.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
[RequireComponent (typeof (GUITexture))]
public class LoadAndPlayTrailer : MonoBehaviour 
{
	public string path;
	public GameObject bar;
	public GameObject camera;
	public string NextScene;
	public LanguageCode defaultLanguage =  LanguageCode.EN;
	
	// Use this for initialization
	void Start () { StartCoroutine(LoadVideo()); }
	
	private IEnumerator LoadVideo ()
	{	
		// The language code is joined directly to path, so with language EN and path Trailer.ogv
		// the file is DemoTrailer/ENTrailer.ogv.
		WWW www = new WWW("file://" + Application.dataPath + "/DemoTrailer/" + Language.CurrentLanguage().ToString() + path);
		yield return www;
		
		if (www.error == null) {		
			MovieTexture movieTexture = www.movie;			
			PlayVideo(movieTexture);
		} else {
			Debug.LogError("Video file " + Language.CurrentLanguage().ToString() + path + " does not exist.");
			Application.LoadLevel(NextScene);
		}
	}

	private void PlayVideo (MovieTexture movieTexture) {

		guiTexture.texture = movieTexture;
		// Zero scale makes pixelInset alone set the on-screen size.
		transform.localScale = Vector3.zero;
		// center the movie
		transform.position = new Vector3(0,0,0);

		// Uses full width and a 0.625 height-to-width ratio. At 1920x1200 the offset is 0 and the
		// height 1200; at 1920x1080 the offset is 60 and the height 960.
		Rect test = new Rect(0, Mathf.Abs(Screen.height - (Screen.width * 0.625f))/2, Screen.width, Mathf.Abs(Screen.height-(Mathf.Abs(Screen.height - (Screen.width * 0.625f)))));
		guiTexture.pixelInset = test;

		audio.clip = movieTexture.audioClip;
		movieTexture.Play();
		audio.Play();

		bar.SetActive(true);
		camera.SetActive(true);

	}
}

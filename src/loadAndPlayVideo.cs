using UnityEngine;
using System.Collections;
 
[RequireComponent(typeof(GUITexture))]
[RequireComponent(typeof(AudioSource))]
public class LoadAndPlayVideo : MonoBehaviour
{
    public string path;

	void Start()
	{
        // Load a local movie through the WWW class, get it as a MovieTexture, and play it back
        // (the movie's own audio clip is played on the audio source)
        StartCoroutine(LoadVideo());
	}
    
    IEnumerator LoadVideo()
    {
        WWW www = new WWW("file://" + Application.dataPath + "/Splash/" + path);
        // Waits until the file is fully read before the movie is taken from it.
        yield return www;		 
        MovieTexture movieTexture = www.movie;
        PlayVideo(movieTexture);
    }
    
    void PlayVideo(MovieTexture movieTexture)
    {
        guiTexture.texture = movieTexture;
        transform.localScale = Vector3.one; // Make sure the texture size is independent of the screen resolution
        transform.position = new Vector3(0.5f, 0.5f, 0f); //Take the pivot point to the center
        Rect rect = new Rect();
        // Integer halves centre the inset on the pivot, e.g. 640x480 gives -320..320 by -240..240.
        rect.xMin = -movieTexture.width/2;
        rect.xMax = movieTexture.width/2;
        rect.yMin = -movieTexture.height/2;
        rect.yMax = movieTexture.height/2;
        guiTexture.pixelInset = rect;
        // The movie's own sound track goes on the audio source, started together with the picture.
        audio.clip = movieTexture.audioClip;
        movieTexture.Play();
        audio.Play();
    }
}

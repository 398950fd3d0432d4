/*
 * Starts asynchronous loading of the scene named in DispatchData and logs progress each frame
 * until loading completes. When returning to the main menu, it first resets the asset controller
 * and then loads the chosen save if one was picked.
 */
using System.Collections;
using UnityEngine;

public class Load : MonoBehaviour
{
    private void Start()
    {
        if (DispatchData.Instance.LevelToLoad == null)
            return;
        if (AssetController.Instance.BackToMainMenu)
        {
            // Read before the reset. Only a non-negative index loads a save.
            var gameToLoad = AssetController.Instance.GameToLoad;
            AssetController.Instance.ResetAssetController();

            if (gameToLoad >= 0)
            {
                AssetController.Instance.LoadGame(gameToLoad);
            }
        }

        Debug.Log("Loading...");
        StartCoroutine("LoadLevelAndPrintProgress");
    }

    private IEnumerator LoadLevelAndPrintProgress()
    {
        var loadLevel = Application.LoadLevelAsync(DispatchData.Instance.LevelToLoad);
        while (!loadLevel.isDone)
        {
            Debug.Log(loadLevel.progress + "% done.");
            yield return null;
        }

        Debug.Log("Loading done");
    }
}

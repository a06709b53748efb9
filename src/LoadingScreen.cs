/*
 * Shows a spinning indicator, waits two seconds and then loads the PUZZLE00 scene asynchronously.
 * On start, if the saved "resizerActive" flag is false (Menu writes false after measuring a low
 * frame rate), it also lowers the screen resolution.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField]
    private Transform toRotate;

    [System.Serializable]
    private class ResolutionToRes
    {
        public Vector2 res = Vector2.zero;
        public Vector2 toRes = Vector2.zero;
    }

    [SerializeField]
    ResolutionToRes[] reses;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(Loading());

        if (PlayerPrefsX.GetBool("resizerActive", true) == false)
        {
            // A width of exactly 1532 halves both dimensions; any other width above 720 is scaled
            // to 720 keeping the aspect ratio, e.g. 1080×1920 becomes 720×1280.
            if (Screen.currentResolution.width == 1532)
            {
                Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
            }
            else if (Screen.currentResolution.width > 720)
            {
                float newRes = Screen.currentResolution.width; //1280
                float perc = newRes / 720; // => 1.7
                int TempCalc = (int)((Screen.currentResolution.height) / perc); //720/ 1.7=> 424.307...

                Screen.SetResolution(720, TempCalc, true);
            }
            else
            {

            }
        }

    }

    private void Update()
    {
        // Rotates 500 degrees per second of scaled time around the Z axis.
        toRotate.Rotate(Vector3.forward * (Time.deltaTime * 500));
    }

    IEnumerator Loading()
    {
        yield return new WaitForSeconds(2);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync((int)Scenes.PUZZLE00);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}

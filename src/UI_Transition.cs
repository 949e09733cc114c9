using System.Collections;
using UnityEngine;

/// <summary>
/// The black screen faded over scene changes and videos, through the Animator's "FadeToBlack" and
/// "FadeFromBlack" triggers. A fade lasts fadeTime seconds of real time.
/// </summary>
public class UI_Transition : MonoBehaviour
{
    public float fadeTime = 0.5f;

    public void FadeToBlack()
    {
        GetComponent<Animator>().SetTrigger("FadeToBlack");
    }

    public void FadeFromBlack()
    {
        GetComponent<Animator>().SetTrigger("FadeFromBlack");
    }

    /// <summary>
    /// Fades to black, then loads the scene at the address once the fade has finished.
    /// </summary>
    public void FadeToLevel(string address)
    {
        FadeToBlack();
        StartCoroutine(LoadAfterFade(address));
    }

    private IEnumerator LoadAfterFade(string address)
    {
        // Real time, so a paused game (timeScale 0) still leaves the scene.
        yield return new WaitForSecondsRealtime(fadeTime);
        SceneLoading.Load(address);
    }
}

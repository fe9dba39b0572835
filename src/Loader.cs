/*
 * Loads the Content scene additively, at most once per run, because the static flag outlives scene
 * reloads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    private static bool contentLoaded = false;

    void Awake()
    {
        if (contentLoaded)
        {
            return;
        }

        SceneManager.LoadScene("Content", LoadSceneMode.Additive);
        contentLoaded = true;
    }
}

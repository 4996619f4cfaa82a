/*
 * Fades a black Image's alpha to reveal or hide the screen, and a reveal fade starts as soon as
 * the object starts. startFadeTransition arms a fade kind and a target scene, and Update then
 * steps the alpha each frame until it crosses 0 or 1. For two kinds it then loads the scene or
 * quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeCode : MonoBehaviour
{
    UnityEngine.UI.Image img;

    /// <summary>
    /// Fade kinds: 0 darkens then loads sceneToLoad and 1 clears, both on unscaled time; 2 clears
    /// and 3 darkens then quits, both on scaled time.
    /// </summary>
    int fadeType;

    bool start = false;

    // Start is called before the first frame update
    void Start()
    {
        img = gameObject.GetComponent<Image>();
        startFadeTransition(2, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            if (fadeType == 0)
            {
                // Unscaled time keeps this fade moving while Time.timeScale is 0; alpha rises by
                // about 1 per real second, so from 0 it takes about a second.
                float a = img.color.a + Time.unscaledDeltaTime;
                img.color = new Color(0f, 0f, 0f, a);
                if (img.color.a >= 1f)
                {
                    start = false;
                    SceneManager.LoadScene(sceneToLoad);
                }
            }
            else if (fadeType == 1)
            {
                float a = img.color.a - Time.unscaledDeltaTime;
                img.color = new Color(0f, 0f, 0f, a);
                if (img.color.a <= 0f)
                {
                    start = false;
                }
            }
            else if (fadeType == 2)
            {
                float a = img.color.a - Time.deltaTime;
                img.color = new Color(0f, 0f, 0f, a);
                if (img.color.a <= 0f)
                {
                    start = false;
                }
            }
            else if (fadeType == 3)
            {
                float a = img.color.a + Time.deltaTime;
                img.color = new Color(0f, 0f, 0f, a);
                if (img.color.a >= 1f)
                {
                    start = false;
                    Application.Quit();
                }
            }
        }
    }

    int sceneToLoad;
    /// <summary>
    /// Calling this mid-fade switches the kind and continues from the current alpha rather than
    /// resetting it.
    /// </summary>
    public void startFadeTransition(int type, int SceneToLoad)
    {
        start = true;
        fadeType = type;
        sceneToLoad = SceneToLoad;
    }

    public bool returnStartState()
    {
        return start;
    }
}

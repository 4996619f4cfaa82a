/*
 * Button handlers for an end menu: reload the current scene or load build index 0 through the
 * GameController found by name in Start, or set Time.timeScale.
 */
using UnityEngine;

public class EndMenuButtonFunctions : MonoBehaviour
{
    GameController _gameController;
    void Start()
    {
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    public void RestartScene()
    {
        Debug.Log(_gameController);
        _gameController.ReloadThisScene();
    }

    public void BackToMenu()
    {
        Debug.Log(_gameController);
        _gameController.LoadNewScene(0);
    }

    public void SetTimeScale(int time)
    {
        Time.timeScale = time;
    }
}

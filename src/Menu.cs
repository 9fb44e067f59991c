/*
 * In-game menu controller. Escape moves between playing, paused and game over, and pause freezes
 * time through timeScale. Game over shows the final score and updates the best score stored for
 * the current scene in PlayerPrefs. MenuLeble writes the same text to two Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuLeble {
    public Text TextLeble;
    public Text TextLeble1;

    public void SetText (string text) {
        TextLeble.text = text;
        TextLeble1.text = text;
    }
}

public class Menu : MonoBehaviour {

    public enum StatusGameMenu {
        Game, GamesOver, Pause
    }

    public MonoBehaviour mbBlur;
    public GameObject obCanvas;

    public MenuLeble TextFinScore;
    public MenuLeble TextBestScore;
    public GameObject GameHUD;
    public Text TextScore;
    public Transform ParentIAnger;

    public GameObject ObjectPauseMenu;

    [HideInInspector]
    public StatusGameMenu curStatusGameMenu;

    void Start () {
    
    }
    
    void Update () {
        // In the game-over state Escape restarts the level rather than resuming it.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (curStatusGameMenu == StatusGameMenu.Game) {
                ShowPauseMenu ();
            } else if (curStatusGameMenu == StatusGameMenu.Pause)
                ReturnGame ();
            else
                RestartGame ();
        }
    }

    public void ShowWindowGamesOver () {
        GameHUD.SetActive (false);
        mbBlur.enabled = true;
        obCanvas.SetActive (true);
        curStatusGameMenu = StatusGameMenu.GamesOver;

        TextFinScore.SetText ("Score: "+GameCore.Score.ToString ());

        // The key is built from the scene name, so a scene called Level1 stores under
        // BestScore_Level1 and each level keeps its own record; a new record is saved before it is
        // shown.
        int curBest = PlayerPrefs.GetInt ("BestScore_"+Application.loadedLevelName, 0);
        if (curBest < GameCore.Score) {
            curBest = GameCore.Score;
            PlayerPrefs.SetInt ("BestScore_"+Application.loadedLevelName, curBest);
        }
        TextBestScore.SetText ("Best Score: " + curBest.ToString ());
    }

    public void RestartGame () {
        SoundsController.myAddress.PlayOneShot (1);
        Application.LoadLevel (Application.loadedLevel);
    }

    public void GoToMenu () {
        SoundsController.myAddress.PlayOneShot (1);
        GoogleAdMobManager.GetInstance ().BannerDestrouy ();
        // Time is unfrozen before leaving, because the pause menu sets timeScale to 0 and that
        // value carries across scene loads.
        Time.timeScale = 1;
        Application.LoadLevel (0);
    }

    public void ShowPauseMenu () {
        SoundsController.myAddress.PlayOneShot (1);
        ObjectPauseMenu.SetActive (true);
        GameHUD.SetActive (false);
        mbBlur.enabled = true;
        // timeScale 0 halts physics and scaled time, so cars stop while paused; ReturnGame
        // restores 1.
        Time.timeScale = 0;
        curStatusGameMenu = StatusGameMenu.Pause;
    }

    public void ReturnGame () {
        SoundsController.myAddress.PlayOneShot (1);
        ObjectPauseMenu.SetActive (false);
        GameHUD.SetActive (true);
        mbBlur.enabled = false;
        Time.timeScale = 1;
        curStatusGameMenu = StatusGameMenu.Game;
    }

    public void UpdateScore () {
        TextScore.text = GameCore.Score.ToString ();
    }
}

/*
 * Runs one game round as a scene-wide singleton in myAddress. A coroutine spawns a wave of cars
 * every 0.5–2.5 seconds, each wave on distinct random paths. Cars call ScoreUp and GamesOver on
 * it, and the HUD Menu shows the score and the game-over window. GamesOver stops spawning after a
 * short delay and sets the static GOver flag that other scripts check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCore : MonoBehaviour {

    public static GameCore myAddress = null;
    private void Awake()
    {
        myAddress = this;
        mc_Menu = GameObject.Find("HUD").GetComponent<Menu>();
    }
    Menu mc_Menu;
    public List<PathCar> ListPath = new List<PathCar>();
    public List<GameObject> ListCar = new List<GameObject>();
    public List<GameObject> ListSpecialCar = new List<GameObject>();
    public GameObject obIndicatorAnger;


    public static bool GOver;

    public static int Score;

    void Start ()
    {
        // Static fields outlive a scene reload, so the path counter, score and game-over flag are
        // reset here.
        PathCar.Reset();
        Time.timeScale = 1f;
        Score = 0;
        GOver = false;
        StartCoroutine(TimerCreateCar());
        StartCoroutine(ShowSmallAd());
    }

    IEnumerator ShowSmallAd()
    {
        yield return new WaitForSeconds(0.1f);
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            GoogleAdMobManager.GetInstance().BannerShow();
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    IEnumerator TimerCreateCar()
    {
        while (true)
        {
            CreateCar();
            yield return new WaitForSeconds(Random.Range(0.5f,2.5f));
        }
    }

    void CreateCar()
    {
        // The integer Random.Range excludes its upper bound, so each wave uses between 1 and all
        // paths.
        int NumPath = Random.Range(1, ListPath.Count+1);
        List<int> list = GetRandomPath(NumPath);
        for (int i = 0; i < NumPath; i++)
        {
            GameObject go = Instantiate(GetCar(), ListPath[list[i]].StartPoint.position, ListPath[list[i]].StartPoint.rotation);
            go.GetComponent<CarCore>().Init(ListPath[list[i]].GetPath());
        }
    }

    List<int> GetRandomPath(int number)
    {
        List<int> l = new List<int>();
        for (int i = 0; i < ListPath.Count; i++)
        {
            l.Add(i);
        }
        
        // Removes random entries until number indices remain; they stay distinct and in ascending
        // order. For example, with 4 paths and number 2, two of [0,1,2,3] are dropped.
        for (int i = 0; i < ListPath.Count - number; i++)
        {
            l.RemoveAt(Random.Range(0, l.Count));
        }
        return l;
    }

    GameObject GetCar()
    {
        // About 1 spawn in 30 uses a special car.
        if (Random.Range(0, 30) == 0)
        {
            return ListSpecialCar[Random.Range(0, ListSpecialCar.Count)];
        }

        return ListCar[Random.Range(0, ListCar.Count)];
    }

    public void ScoreUp()
    {
        if (GOver)
            return;
        SoundsController.myAddress.PlayOneShot(3);
        Score++;
        mc_Menu.UpdateScore();
    }



    bool crashed;

    public void GamesOver()
    {
        // crashed makes repeated collision reports harmless; the game-over window opens 0.25
        // seconds later.
        if (crashed)
            return;
        crashed = true;
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            GoogleAdMobManager.GetInstance().BannerDestrouy();
        }
        Invoke("gamesOver", 0.25f);
    }

    bool loadInterstitial = true;

    void gamesOver()
    {
        // Stops the spawn coroutine, and the banner coroutine if it is still pending.
        StopAllCoroutines();

        // loadInterstitial allows at most one interstitial request per GameCore instance.
        if (loadInterstitial && PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            loadInterstitial = false;
            GoogleAdMobManager.GetInstance().LoadInterstitialAd();
        }

        GOver = true;
        mc_Menu.ShowWindowGamesOver();
    }

    public IndicatorAnger GetIndicatorAnger()
    {
        GameObject go = Instantiate(obIndicatorAnger);
        go.transform.SetParent(mc_Menu.ParentIAnger);
        return go.GetComponent<IndicatorAnger>();
    }
}

/*
 * Runs the main menu and its animated backdrop. Start makes sure a SoundsController exists, then
 * coroutines spawn cars on the paths in turn every 3 to 10 seconds and rotate which traffic light
 * is green every 10 seconds. Button handlers switch menu panels or start a purchase. They can also
 * load a level asynchronously while a car icon tracks the load progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class MenuCore : MonoBehaviour {

    public enum StatusMenu {
        Menu, LevelSelection, LoadLevel
    }

    [HideInInspector]
    public StatusMenu curSTMenu;

    private int curPath = 0;

    public GameObject ObjectUIMMenu;
    public GameObject ObjectUILSelection;
    public GameObject ObjectUILoadLevel;
    public RectTransform LoadingCar;

    public GameObject ObjectSoundsController;

    public List<PathCar> ListPath = new List<PathCar> ();
    public List<GameObject> ListCar = new List<GameObject> ();
    public List<TrafficLight> ListTLight = new List<TrafficLight> ();

    void Start () {
        // SoundsController survives scene loads, so a new one is spawned only on the first visit.
        if (SoundsController.myAddress == null)
            Instantiate (ObjectSoundsController);
        PathCar.Reset ();
        StartCoroutine (TimerCreateCar ());

        StartCoroutine (TimerTrafficLight ());

        StartCoroutine("TestBl");
    }



    IEnumerator TestBl()
    {
        yield return new WaitForSeconds(1.0f);

    }

    void Update () {
        // Escape quits from the main panel and backs out of level selection; during loading it
        // does nothing.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (curSTMenu == StatusMenu.Menu)
                Application.Quit ();
            else if (curSTMenu == StatusMenu.LevelSelection) {
                ObjectUILSelection.SetActive (false);
                ObjectUIMMenu.SetActive (true);
                curSTMenu = StatusMenu.Menu;
            }
        }
    }

    IEnumerator TimerTrafficLight () {
        int idTLight = 0;
        while (true) {
			for (int i = 0; i < ListTLight.Count; i++) {
				// Only the light at index idTLight is green; since the counter wraps at 4, lights
				// at index 4 or higher stay red.
				if (idTLight == i) {
					ListTLight [i].SetTrafficLight (false);
				}
				else {
					ListTLight [i].SetTrafficLight (true);
				}
			}
            idTLight++;
            if (idTLight == 4)
                idTLight = 0;
            yield return new WaitForSeconds(10);
        }
    }

    IEnumerator TimerCreateCar () {
        while (true) {
            CreateCar ();
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
        }
    }

    void CreateCar () {
        // Paths are used round-robin (with three paths the order is 0, 1, 2, 0), and the car
        // prefab is picked at random.
        GameObject go = Instantiate (GetCar (), ListPath[curPath].StartPoint.position, ListPath[curPath].StartPoint.rotation);
        go.GetComponent<MenuCarCore> ().Init (ListPath[curPath].GetPath ());
        curPath++;
        if (curPath == ListPath.Count)
            curPath = 0;
    }
    
    GameObject GetCar () {
        return ListCar[UnityEngine.Random.Range (0, ListCar.Count)];
    }

    public void MoreGame () {
        SoundsController.myAddress.PlayOneShot (1);
        Application.OpenURL ("market://search?q=pub:Sample+Studio");
    }

    public void Donat () {
        SoundsController.myAddress.PlayOneShot (1);
        GoogleBillingManager.purchase (GoogleBillingManager.PURCHAS_REMOVE_ADS);
    }

    public void ShowLevelSelection () {
        SoundsController.myAddress.PlayOneShot (1);
        ObjectUIMMenu.SetActive (false);
        ObjectUILSelection.SetActive (true);
        curSTMenu = StatusMenu.LevelSelection;
    }

    public void StartGame (int idLevel) {
        SoundsController.myAddress.PlayOneShot (2);
        StartCoroutine (LoadLevel (idLevel));
    }

    IEnumerator LoadLevel (int idLevel) {
        ObjectUILSelection.SetActive (false);
        ObjectUIMMenu.SetActive (false);
        ObjectUILoadLevel.SetActive (true);
        AsyncOperation async = Application.LoadLevelAsync (idLevel);
        while (true) {
            // The icon's x runs from 0 toward 345 as progress rises, e.g. 172.5 at progress 0.5;
            // the loop ends only when the new scene replaces this one.
            LoadingCar.position = new Vector3 (345*async.progress, -10, 0);
            yield return null;
        }
    }
}

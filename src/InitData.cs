/*
 * Starts the main menu. At Start it disables input on canvases tagged "canvas", shows the wait
 * canvas, creates an empty save record and loads saved data into it. initFunction then resets to
 * defaults when no valid world was loaded, refreshes coin and gem text and saves. It also sets the
 * world background and effects, enables the menu, scene and audio controllers, and sets the
 * sign-in slider and mute toggle from the current state.
 */
using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames;//Use for achievements
using GooglePlayGames.BasicApi;//Use for achievements


public class InitData : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // With their raycasters off, these canvases ignore clicks; nothing here turns them back
        // on.
        GameObject[] canvas = GameObject.FindGameObjectsWithTag("canvas");
        foreach (GameObject ob in canvas)
        {
            //disable the raycasters of the tagged canvases
            ob.GetComponent<GraphicRaycaster>().enabled= false;
        }
        GameObject.Find("Canvas_Wait").GetComponent<Canvas>().enabled = true;


        // A new record has world 0 and level -1, so if loading leaves it untouched, initFunction
        // treats it as a fresh game.
        SaveController.current_state = new DataController();
        SaveController.Load();



    }

    public void initFunction()
    {
        Debug.Log("init function");

        // Any world below 1, including the 0 of a never-loaded record, resets all data. The check
        // below repeats the world 0 case.
        if (SaveController.current_state.world >= 1)
        {
        }
        else
        {
            SaveController.current_state.initData();
        }

        if (SaveController.current_state.world == 0)
            SaveController.current_state.initData();

        //update text with coin value
        UIController.updateCoins();
        UIController.updateGems();

        // Saving right away stores any defaults just set.
        SaveController.Save();

        //set world image for lvls frames
        setWorldBackground(SaveController.current_state.world);



        GameObject.Find("_GameEngine").GetComponent<MenusController>().enabled = true;
        GameObject.Find("_GameEngine").GetComponent<ScenesController>().enabled = true;
        GameObject.Find("_GameEngine").GetComponent<AudioController>().enabled = true;

        // The slider shows 1 when the player is signed in to Google Play and 0 otherwise.
        if (Social.localUser.authenticated)
        {
            GameObject.Find("Slider").GetComponent<Slider>().value = 1;
        }
        else if (!Social.localUser.authenticated)
        {
            GameObject.Find("Slider").GetComponent<Slider>().value = 0;
        }

        //update toggle for mute parameter
        if (SaveController.current_state.mute == "false")
        {
            GameObject.Find("Toggle").GetComponent<Toggle>().isOn = false;
        }
        else if (SaveController.current_state.mute == "true")
        {
            GameObject.Find("Toggle").GetComponent<Toggle>().isOn = true;
        }

    }

    public void setWorldBackground(int i)
    {
        // For world 2 this loads Images/world2 and keeps active only tagged effects named
        // world2_effect. Other effects are deactivated, not destroyed. If no sprite loads, the
        // cast gives null and the renderer shows nothing.
        var tmp = Resources.Load("Images/world" + i, typeof(Sprite)) as Sprite;
        GameObject.Find("background_effect").GetComponent<SpriteRenderer>().sprite = tmp;


        GameObject[] fx = GameObject.FindGameObjectsWithTag("world_effect");
        foreach (GameObject f in fx)
        {
            if (f.transform.name != ( "world" + i + "_effect"))
                f.SetActive(false);
        }
    }



    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Moves an enemy left or right at a constant speed and reverses it when it hits an obstacle. It
 * ends the level when it touches the object named "Raider": it plays the failure sound, refreshes
 * the UI, reports the death to Google Play for signed-in players, shows the game-over canvas,
 * hides the hero and freezes the timer. It also decides whether the free-gem ad button appears,
 * using LevelController.fail_count, which AdsController resets after a rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames;//Use for achievements
using GooglePlayGames.BasicApi;//Use for achievements


public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// 1 moves left and 3 moves right; any other value leaves the velocity unchanged.
    /// </summary>
    private int direction;
    private Rigidbody2D r;

    // Use this for initialization
    void Start()
    {
        direction = 1;
        r = transform.GetComponent<Rigidbody2D>();
    }


    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.name == "Raider")
        {
            GameObject.Find("_GameEngine").GetComponent<AudioController>().playFailure();
            UIController.updateCoins();
            UIController.updateGems();
            UIController.updateLevel();

            //Achievement/exploree
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress(FrugiRessources.achievement_killed_by_enemy, 100.0f, (bool success) =>
                    {
                        //do nothing...Maybe use it for something
                    });
            }

            int x;
            x = LevelController.fail_count;

            // On the first three deaths (count 0, 1, 2) the button stays hidden and the count
            // rises to 3. From the next death on the button shows and the count stops growing.
            if (x >= 3)
            {
                GameObject.Find("pub_button").GetComponent<Image>().enabled = true;
                GameObject.Find("pub_text").GetComponent<Text>().text = "Get 1 Free";
                GameObject.Find("pub_diamond").GetComponent<Image>().enabled = true;
            }
            else if (x < 3)
            {
                GameObject.Find("pub_button").GetComponent<Image>().enabled = false;
                GameObject.Find("pub_text").GetComponent<Text>().text = string.Empty;
                GameObject.Find("pub_diamond").GetComponent<Image>().enabled = false;
                LevelController.fail_count++;
            }

            //Event/compt
            if (Social.localUser.authenticated == true)
            {
                string eventId = FrugiRessources.event_get_killed;
                PlayGamesPlatform.Instance.Events.IncrementEvent(eventId, 1);
            }
           
            GameObject.Find("Canvas_GameOver").GetComponent<Canvas>().enabled = true;
            // This local r hides the Rigidbody2D field. Once the hero is deactivated,
            // GameObject.Find can no longer find it.
            GameObject r = GameObject.Find("Raider");
            r.SetActive(false);
            Text t = GameObject.Find("Time_Text").GetComponent<Text>();
            t.text = "∞";
            // A 1000-second budget plus disable_time keeps the timer from running out behind the
            // game-over canvas, matching the ∞ text.
            GameObject.Find("_GameEngine").GetComponent<TimeController>().seconds_remain = 1000;
            GameObject.Find("_GameEngine").GetComponent<TimeController>().disable_time = true;
    
        }
        if (coll.gameObject.tag == "obstacle")
        {
            // Flips between the two directions that move_enemy handles.
            if(direction== 1)
            {
                direction = 3;
            }
            else
            {
                direction = 1;
            }
        }

    }

    void move_enemy(int direction)
    {
        switch (direction) 
        {
            case 1:
              // Velocity is 80 * fixedDeltaTime units per second, or 1.6 with a 0.02 s step. It is
              // set every frame, so it overrides speed changes from collisions.
              r.velocity = new Vector2(-1, 0) * Time.fixedDeltaTime * 80;
              break;
            case 3:
              r.velocity = new Vector2(1, 0) * Time.fixedDeltaTime * 80;
              break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        move_enemy(direction);
    }
}

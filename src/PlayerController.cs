/*
 * Lets the player drag an object that has a Rigidbody2D with the mouse, and reacts to the trigger
 * objects it enters. While the button is held, each drag event sets the velocity toward the
 * cursor's world point, scaled by a speed factor. Releasing the button zeroes the velocity and
 * makes the body kinematic. On entering a trigger, a cursor counter on the _GameEngine object
 * picks the fruit to collect next: the matching fruit is destroyed and the counter advances, while
 * other fruits turn red and cost time. Coins, spikes and time pickups are handled by object name,
 * and every trigger entry ends by asking the level controller whether the level is cleared.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{

    public Camera cam;
    public Transform player;

    public float distanceFromCamera;

    private Rigidbody2D r;
    private Vector3 offset;
    private Vector3 pos;
    /// <summary>
    /// Speed multiplier for dragging: 20 normally and 7 while a slowdown runs.
    /// </summary>
    float vitesse;

    /// <summary>
    /// Set while a slowdown coroutine is active, so touching another spike does not start a second
    /// one.
    /// </summary>
    bool slowdowned;
    IEnumerator slow;

    void enableEffect(string effect){
        GameObject.Find(effect).GetComponent<SpriteRenderer>().enabled=true;
    }

    void disableEffect(string effect){
        GameObject.Find(effect).GetComponent<SpriteRenderer>().enabled=false;
    }

    /// <summary>
    /// Lowers the speed and shows the named effect sprite, waits waitTime seconds once, then
    /// restores speed 20 and hides the sprite.
    /// </summary>
    IEnumerator slowDown(float waitTime)
    {
        bool firsttime=true;
        slowdowned=true;
        vitesse=7;
        enableEffect("epine_effect");

        while (firsttime)
        {
            yield return new WaitForSeconds(waitTime);
            firsttime=false;
        }
        if(!firsttime){
            vitesse=20;
            slowdowned=false;
            disableEffect("epine_effect");
        }
    }

    void Start()
    {
        // Measured once at start and used as the depth for ScreenToWorldPoint, so mouse positions
        // map onto the player's plane.
        distanceFromCamera = Vector3.Distance(player.position, cam.transform.position);

        r = player.GetComponent<Rigidbody2D>();




        vitesse=20;
        slowdowned=false;
    }

    /// <summary>
    /// Leaving any trigger resets every Fruit-tagged sprite to opaque white, which undoes the red
    /// tint from touching a wrong fruit.
    /// </summary>
    void OnTriggerExit2D(Collider2D coll){
        GameObject[] gelements= GameObject.FindGameObjectsWithTag ("Fruit");
        foreach(GameObject element in gelements){
            Color alpha = element.GetComponent<SpriteRenderer>().color;
            alpha.a = 1f;
            alpha=Color.white;
            element.GetComponent<SpriteRenderer>().color = alpha;
        }
    }

    public void collision_tour(){
    }

    /// <summary>
    /// Fruits are collected in order by name: with cursor 3, touching an object named "3" destroys
    /// it and sets cursor to 4. When cursor reaches 8, this fruit check is skipped.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll){
        int cursor=GameObject.Find("_GameEngine").GetComponent<GameEngine>().cursor;
        if(cursor<8){
            if(coll.gameObject.name == cursor.ToString()){
                GameObject.Find("_GameEngine").GetComponent<AudioController>().playFruitDrop();
                Destroy(GameObject.Find(coll.gameObject.name));
                GameObject.Find("_GameEngine").GetComponent<GameEngine>().cursor=GameObject.Find("_GameEngine").GetComponent<GameEngine>().cursor+1;
                GameObject.Find("_GameEngine").GetComponent<GameEngine>().show_gemmesbar();
                collision_tour();
            }else if(coll.gameObject.tag == "Fruit"){
                Color alpha = GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color;
                alpha=Color.red;
                alpha.a = 0.5f;
                
                
                GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color = alpha;
                GameObject.Find("_GameEngine").GetComponent<AudioController>().playClick();
                GameObject.Find("_GameEngine").GetComponent<TimeController>().penalite();
            }
        }


        if(coll.gameObject.name=="coin"){
            GameObject.Find("_GameEngine").GetComponent<AudioController>().playCoinDrop();
            SaveController.current_state.addCoin();
            UIController.updateCoins();
            Destroy(coll.gameObject);


        }

         // Starts a 5-second slowdown only when none is already running.
         if (coll.gameObject.name == "epine" && slowdowned == false)
        {
            slow = slowDown(5f);
            StartCoroutine(slow);
        }



        if(coll.gameObject.name=="remove_time"){
            Color alpha = GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color;
            alpha=Color.red;
            alpha.a=0.5f;
            GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color = alpha;
            GameObject.Find("_GameEngine").GetComponent<AudioController>().playClick();
            GameObject.Find("_GameEngine").GetComponent<TimeController>().penalite();
            Destroy(coll.gameObject);
            alpha=Color.white;
            alpha.a=1f;
            GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color = alpha;
        }
        
        if(coll.gameObject.name=="add_time"){
            Color alpha = GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color;
            alpha=Color.green;
            alpha.a=0.5f;
            GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color = alpha;
            GameObject.Find("_GameEngine").GetComponent<AudioController>().playClick();
            GameObject.Find("_GameEngine").GetComponent<TimeController>().gain();
            Destroy(coll.gameObject);
            alpha=Color.white;
            alpha.a=1f;
            GameObject.Find(coll.gameObject.name).GetComponent<SpriteRenderer>().color = alpha;
        }

        // Checked after every trigger entry, whatever was touched.
        if(GameObject.Find("_GameEngine").GetComponent<LevelController>().isLevelCleared()){
             GameObject.Find("_GameEngine").GetComponent<LevelController>().LevelClear();
        }
        
    }

    void OnMouseDrag()
    {
        // For example, if the cursor's world point is 2 units right of the player at speed 20, the
        // velocity becomes 40 units per second to the right. It shrinks as the player closes in.
        pos=Input.mousePosition;
        pos.z=distanceFromCamera;
        pos= cam.ScreenToWorldPoint(pos);
        r.velocity = (pos - player.position)*vitesse;
    }

    void OnMouseDown()
    {
        // Puts the body under physics while it is held.
        r.isKinematic = false;
    }

    void OnMouseUp()
    {
		// Zeroing the velocity before switching back to kinematic stops the body where it was
		// released.
		r.velocity = new Vector2(0f, 0f);
        r.isKinematic = true; //Freezes the balls position
    }


}

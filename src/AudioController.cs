/*
 * Holds the game's sound clips and plays them through the single AudioSource on the same object.
 * At start, the source is muted or unmuted from the saved "true"/"false" mute string.
 */
using UnityEngine;


public class AudioController : MonoBehaviour
{
    public AudioClip bip;
    public AudioClip failure;
    public AudioClip click;
    public AudioClip coin;
    public AudioClip fruit;
    public AudioClip quit;
    public AudioClip newclip;
    public AudioClip level_cleared;

    private AudioSource source;


    // Use this for initialization
    void Start()
    {

        source = GetComponent<AudioSource>();

        //set audio source state (mute/ unmute) from SaveControler data 
        if (SaveController.current_state.mute == "false")
        {
            source.mute = false;
        }
        else if (SaveController.current_state.mute == "true")
        {
            source.mute = true;
        }

    }


    public void playFailure()
    {
        // Stopping first keeps the failure sound from layering over other one-shots still playing;
        // the clips without Stop can overlap.
        source.Stop();
        source.PlayOneShot(failure, 1F);
    }


    public void playLevelCleared()
    {
        // Stops any sound already playing for the same reason as playFailure.
        source.Stop();
        source.PlayOneShot(level_cleared, 1F);
    }

    public void playQuit()
    {
        source.PlayOneShot(quit, 1F);
    }

    public void playNew()
    {
        source.PlayOneShot(newclip, 1F);
    }

    public void playFruitDrop()
    {
        source.PlayOneShot(fruit, 1F);
    }

    public void playCoinDrop()
    {
        source.PlayOneShot(coin, 1F);
    }

    public void playClick()
    {
        source.PlayOneShot(click, 1F);
    }

    public void playBip()
    {
        source.PlayOneShot(bip, 1F);
    }


}

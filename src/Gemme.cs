/*
 * Fills ordre_gemme at start with a random order of 0 to 7, drawing numbers until an unused one
 * comes up. The slots are pre-filled with -1 because number_exists scans all eight; a default 0
 * would make 0 look already taken.
 */
using UnityEngine;

public class Gemme : MonoBehaviour {
    public int[] ordre_gemme;


    // Use this for initialization
    void Start () {
        ordre_gemme = new int[8];
        for (int i = 0; i< 8; i++)
        {
            ordre_gemme[i] = -1;
        }
        rand_tab();

    }

    private bool number_exists(int[] tab, int x)
    {
        bool t = false;
        for (int i = 0; i < 8; i++)
        {
            if (tab[i]==x)
            {
                t = true;
            }
        }
        return t;
    }


    void rand_tab()
    {
        int rand1;
        for (int i=0;i< 8; i++)
        {
            do
            {
                // Range(0, 8) yields integers 0 to 7.
                rand1 = UnityEngine.Random.Range(0, 8);
            } while (number_exists(ordre_gemme, rand1));

                ordre_gemme[i] = rand1;
        }
    }
}

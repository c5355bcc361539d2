/*
 * Builds a level from LevelController's 6x10 mapping matrix. Each cell code spawns a prefab at its
 * grid position: 1 a fruit, 2 a coin, 3 an obstacle, 4 an epine, 6 an enemy and 10 a random time
 * power-up. The hero is then placed on a random free cell away from enemies, and the next fruits
 * are previewed. Fruits get random names "0" to "7", so show_gemmesbar can find them by name
 * starting at cursor. Obstacle, epine and enemy prefabs depend on the saved world number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
 

public class GameEngine : MonoBehaviour {
    private string[] fruits;
    /// <summary>
    /// show_gemmesbar previews the fruits named cursor and cursor + 1.
    /// </summary>
    public int cursor;


	// Use this for initialization
	void Start () {
	}

    public void start_engine()
    {
        // The fruit table must be filled before mapping_gemmes uses it. Fruits must exist before
        // show_gemmesbar clones them by name.
        cursor=0;
        init_fruits();
        //Load level 
        mapping_coins();
        mapping_gemmes();
        mapping_obstacle();
        mapping_powerups();
        mapping_enemies();
        mapping_hero();
        //Gemme bar
        show_gemmesbar();

    }

    

    private void mapping_gemmes()
    {
        int[,] submat = GameObject.Find("_GameEngine").GetComponent<LevelController>().mapping_Matrice;
        int f = 0;
        // i is the column and j the row, counted downward: cell (i, j) sits at x = -2.5 + i, y =
        // 4.5 - j. So (0, 0) is at (-2.5, 4.5) and (5, 9) at (2.5, -4.5).
        for(int i=0 ; i< 6 ; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Fruit cells take prefabs in scan order, column by column: the f-th cell found
                // gets fruits[f], so the matrix may hold at most eight cells of code 1.
                if (submat[i, j] == 1)
                {
                    GameObject f1 = (GameObject)Instantiate(
                        UnityEngine.Resources.Load("Prefabs/" + fruits[f]));
                      f1.transform.position = new Vector3(-2.5f + i, +4.5f-j, 0f);

                      bool ok = false;

                      // Draws names 0 to 7 until one is not yet used by a scene object; the loop
                      // ends only while an unused name remains.
                      do
                      {
                          int r = UnityEngine.Random.Range(0,8) ;
                          GameObject fg = GameObject.Find(r.ToString());
                          if (fg == null)
                          {
                              ok = true;
                              f1.transform.name = r.ToString();
                          }
                      } while (!ok);

                      f++;
                }
            }
        }

    }


    private void mapping_coins()
    {
        int[,] submat = GameObject.Find("_GameEngine").GetComponent<LevelController>().mapping_Matrice;

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (submat[i, j] == 2)
                {
                    GameObject c1 = (GameObject)Instantiate(
                        UnityEngine.Resources.Load("Prefabs/coin"));
                    c1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                    c1.transform.name = "coin";
                }
            }
        }
    }


    private void mapping_enemies()
    {
        int[,] submat = GameObject.Find("_GameEngine").GetComponent<LevelController>().mapping_Matrice;

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (submat[i, j] == 6)
                {
                    GameObject c1 = (GameObject)Instantiate(
                        UnityEngine.Resources.Load("Prefabs/enemy" + SaveController.current_state.world));
                    c1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                    c1.transform.name = "enemy";
                }
            }
        }
    }

    private void mapping_powerups()
    {
        int[,] submat = GameObject.Find("_GameEngine").GetComponent<LevelController>().mapping_Matrice;

        int i2;
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (submat[i, j] == 10)
                {
                    // Range(2, 6) yields 2 to 5: 2 gives remove_time (1 chance in 4) and 3, 4 or 5
                    // give add_time (3 in 4). The empty catch drops any exception, such as a
                    // prefab that fails to load, and leaves that cell empty.
                    i2 = UnityEngine.Random.Range(2, 6);
                    try
                    {
                        if (i2 == 5)
                        {
                                GameObject a1 = (GameObject)Instantiate(
                                UnityEngine.Resources.Load("Prefabs/add_time"));
                            a1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                            a1.transform.name = "add_time";
                        }
                        else if (i2 == 3)
                        {
                                GameObject a1 = (GameObject)Instantiate(
                             UnityEngine.Resources.Load("Prefabs/add_time"));
                            a1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                            a1.transform.name = "add_time";
                        }
                        else if (i2 == 4)
                        {
                                GameObject a1 = (GameObject)Instantiate(
                                UnityEngine.Resources.Load("Prefabs/add_time"));
                            a1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                            a1.transform.name = "add_time";
                        }
                        else if (i2 == 2)
                        {
                                GameObject a1 = (GameObject)Instantiate(
                                UnityEngine.Resources.Load("Prefabs/remove_time"));
                            a1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                            a1.transform.name = "remove_time";
                        }

                    }
                    catch { }
                }
            }
        }
    }

    private void mapping_obstacle()
    {
        int[,] submat = GameObject.Find("_GameEngine").GetComponent<LevelController>().mapping_Matrice;

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (submat[i, j] == 3)
                {
                    GameObject o1 = (GameObject)Instantiate(
                        UnityEngine.Resources.Load("Prefabs/obstacle" + SaveController.current_state.world));
                    o1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                    o1.transform.name = "obstacle";
                }
                // Codes 3 and 4 are tested separately, but a cell holds only one code, so at most
                // one of the two spawns.
                if (submat[i, j] == 4)
                {
                    GameObject b1 = (GameObject)Instantiate(
                        UnityEngine.Resources.Load("Prefabs/epine" + SaveController.current_state.world));
                    b1.transform.position = new Vector3(-2.5f + i, +4.5f - j, 0f);
                    b1.transform.name = "epine";
                }
            }
        }
    }


    private void mapping_hero()
    {
        int[,] submat = GameObject.Find("_GameEngine").GetComponent<LevelController>().mapping_Matrice;

        // Retries random cells until one fits: x from 0 to 4, y from 1 to 8. The cell must be
        // empty, and cells one and two columns to either side must not hold enemies. For x 0, 1 or
        // 4, a neighbour index falls outside columns 0 to 5 and throws, so the catch retries. The
        // hero therefore lands only in column 2 or 3, and the level must have such a cell.
        int fg = 0;
        do
        {
            try
            {
                int position_x = UnityEngine.Random.Range(0, 5);
                int position_y = UnityEngine.Random.Range(1, 9);
                if (submat[position_x, position_y] == 0
                    && submat[position_x + 2, position_y] != 6
                    && submat[position_x - 2, position_y] != 6
                    && submat[position_x + 1, position_y] != 6
                    && submat[position_x - 1, position_y] != 6)
                {
                    GameObject d = GameObject.Find("Raider");
                    d.transform.position = new Vector3(-2.5f + position_x, +4.5f - position_y, 0f);
                    fg++;
                }
            }
            catch
            {
                continue;
            }
        } while (fg < 1);
    }

    public void show_gemmesbar()
    {
        //delete sprite bar if exists
        GameObject[] gemmesbars = GameObject.FindGameObjectsWithTag("gemmesbar");
        for (int i = 0; i < gemmesbars.Length; i++)
            Destroy(gemmesbars[i]);

        // Removes the old preview, then clones up to two fruits at x 1 and 2, y 4.5. The first has
        // alpha 0.75 and scale 0.84375, the second alpha 0.375 and scale 0.421875. With cursor 7
        // only one is shown, and from 8 on none. Clones are renamed "gbar" so later lookups by
        // number find only the real fruits.
        float alpha = 0.75f;
        int shown = 0;
        for (int i = cursor; i < 8; i++)
        {
            if (shown >= 2) break;
            GameObject gem = Instantiate(GameObject.Find(i.ToString()));
            Color c = gem.GetComponent<SpriteRenderer>().color;
            c.a = alpha;
            gem.GetComponent<SpriteRenderer>().color = c;
            gem.transform.position = new Vector3(1f+(shown*1f), 4.5f, 0f);
            gem.transform.localScale = new Vector3(alpha * 1.125f, alpha * 1.125f, 1f);
            gem.transform.tag = "gemmesbar";
            gem.transform.name = "gbar";
            alpha = alpha / 2.0f;
            shown++;
        }

    }

 
    private void init_fruits()
    {

        // Order matters: fruits[k] becomes the k-th fruit cell met in mapping_gemmes' scan.
        fruits = new string[8];
        fruits[0] = "pomme";
        fruits[1] = "ananas";
        fruits[2] = "orange";
        fruits[3] = "raisin";
        fruits[4] = "banane";
        fruits[5] = "kiwi";

        fruits[6] = "citron";
        fruits[7] = "pomme_verte";

    }



}

/*
 * Builds and runs one level of the grid game: Start clears a 6 by 10 grid, marks obstacles and
 * enemies from a text resource for the saved world and level, then drops gems, coins and power-ups
 * on free cells by random retries, sets the timer, skin and background, and starts the engine.
 * Placement order matters, because random items only land on cells still holding 0. While the
 * level runs, Update re-enables a shake script on the object named after the engine's cursor.
 * LevelClear pauses time and shows the cleared canvas; pass_level advances the saved progress,
 * reports Play Games events, achievements and a score, then reloads the scene so Start rebuilds
 * the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Indexed [row 0-5, column 0-9]; cell codes written here are 0 free, 1 gem, 2 coin, 3 for 'x',
    /// 4 for 'e', 6 for 'n' and 10 power-up.
    /// </summary>
    public int[,] mapping_Matrice;
    string fruit_actuel;
    /// <summary>
    /// Gates Update: set true at the end of Start, false in LevelClear.
    /// </summary>
    bool level_ready;

    void Start()
    {
        //Initialisation des niveaux
        start_level();

        // fail_count is static, so it survives the scene reload in pass_level; a negative value is
        // clamped back to 0 here.
        if (fail_count <= 0)
        {
            fail_count  = 0;
        }
        // Start du Jeu
        level_ready = true;
    }

    void Update()
    {
        //Update
        if (level_ready == true) {

            // The cursor number becomes an object name, e.g. cursor 3 looks up the object named
            // "3".
            int cursor = GameObject.Find("_GameEngine").GetComponent<GameEngine>().cursor;
            fruit_actuel = cursor.ToString();

            GameObject.Find(fruit_actuel).GetComponent<ShakeScript>().enabled = true;
        }
    }

    public void setWorldBackground(int i)
    {
        Sprite new_Background = Resources.Load("Images/world" + i, typeof(Sprite)) as Sprite;
        GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite = new_Background;

        // FindGameObjectsWithTag returns only active objects; all but the one named for this world
        // are switched off, e.g. for i = 2 only world2_effect stays.
        GameObject[] myAnimations = GameObject.FindGameObjectsWithTag("world_effect");
        foreach (GameObject myAnimation in myAnimations) {
            if(myAnimation.name != "world" + i + "_effect") {
                myAnimation.SetActive(false);
            }
        }
    }

    public void start_level()
    {
        //Initialiser Matrice 
        mapping_Matrice = new int[6, 10];

        // Timer seconds: 21, or 16 from world 3 on, plus 3 on level 1 for the intro, so world 3
        // level 1 gets 19.
        int time_pickup = 21;
        if (SaveController.current_state.world >= 3){
            time_pickup = 16;
        }

        // The integer Random.Range excludes its upper bound, so this yields 1 to 4 coins.
        int based_coins = UnityEngine.Random.Range(1, 5);

        if (SaveController.current_state.level == 1) {
            introAnimation(SaveController.current_state.world);
            time_pickup += 3;
        }

        // The grid must be cleared before obstacles and enemies are marked, and those before
        // random placement.
        init_level();

        // Initialiser tous les obstacles
        init_obstacles(SaveController.current_state.world, SaveController.current_state.level);
        init_enemies(SaveController.current_state.world, SaveController.current_state.level);

        // Initialiser Temps d'option
        init_time(time_pickup);
        // Gems go first among random items, so coins and power-ups can only take cells the gems
        // left free.
        init_gemmes();

        //Initialiser Récompense coins
        init_coins(based_coins);

        // Générer des powerUp aléatoires
        init_powerups(2);

        // Initialiser le Skin depuis Resources
        init_skin(SaveController.current_state.skin);

        // MAJ Coins
        UIController.updateCoins();

        setWorldBackground(SaveController.current_state.world);
                           
        // Start Level
        GameObject.Find("_GameEngine").GetComponent<GameEngine>().start_engine();
        GameObject.Find("Raider").GetComponent<PlayerController>().collision_tour();
    }

    private void init_skin(string skin)
    {
        GameObject.Find("Raider").GetComponent<SpriteRenderer>().sprite = Resources.Load("Images/" + skin, typeof(Sprite)) as Sprite;
    }

    private void init_time(int time_s)
    {
        // Generer du temp 
        TimeController level_time = GameObject.Find("_GameEngine").GetComponent<TimeController>();
        level_time.start_time(time_s);
    }

    /// <summary>
    /// Free means the cell holds 0; there is no bounds check, and callers pass rows 0-5 and columns
    /// 1-9.
    /// </summary>
    private bool isLibre(int[,] case_m, int i, int j)
    {
        bool libre = true;

        if(case_m[i, j] != 0)
        {
            libre = false;
        }
        return libre;
    }

    private void init_level()
    {
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                mapping_Matrice[i, j] = 0;
            }
        }
    }

    public void LevelClear()
    {
        // timeScale 0 stops time-driven play; pass_level sets it back to 1 before reloading.
        Time.timeScale = 0;
        level_ready = false;
        UIController.updateCoins();
        UIController.updateGems();

        // Audio
        GameObject.Find("_GameEngine").GetComponent<AudioController>().playLevelCleared();

        // Activer Canvas_LevelCleared
        Canvas canvas = GameObject.Find("Canvas_LevelCleared").GetComponent<Canvas>();
        canvas.enabled = true;
    }

    public void pass_level()
    {
        string achievementId;
        // Levels 1-9 simply advance; level 10 finishes the world, and a level above 10 leaves
        // progress unchanged.
        if (SaveController.current_state.level < 10) {

            SaveController.current_state.level += 1;
            if (Social.localUser.authenticated)
            {
                achievementId = "EVENT_ID_LEVEL_PASSED";
                GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(achievementId, 1);
            }

        } else {

            if (SaveController.current_state.level == 10) {

                // Achievement Boss Vaincu
                if (Social.localUser.authenticated) {
                    if(SaveController.current_state.world == 1)
                    {
                        Social.ReportProgress("ACHIEVEMENT_ID_BOSS_WORLD1", 100.0f, (bool success) => { });

                        achievementId = "EVENT_ID_BOSS_WORLD1";
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(achievementId, 1);
                    }
                    if (SaveController.current_state.world == 2) {
                        Social.ReportProgress("ACHIEVEMENT_ID_BOSS_WORLD2", 100.0f, (bool success) => { });

                        achievementId = "EVENT_ID_BOSS_WORLD2";
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(achievementId, 1);
                    }
                    if (SaveController.current_state.world == 3) {
                        Social.ReportProgress("ACHIEVEMENT_ID_BOSS_WORLD3", 100.0f, (bool success) => { });

                        achievementId = "EVENT_ID_BOSS_WORLD3";
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(achievementId, 1);
                    }
                }

                // Find only returns an active object, so this relies on the world's effect object
                // still being active.
                GameObject worldEnergie = GameObject.Find("world" + SaveController.current_state.world + "_effect");
                worldEnergie.SetActive(false);

                // After world 3 level 10 progress wraps to world 1 level 1; otherwise the next
                // world starts at level 1.
                if (SaveController.current_state.world == 3 && SaveController.current_state.level == 10) {
                    SaveController.current_state.world = 1;
                    SaveController.current_state.level = 1;
                } else {
                    SaveController.current_state.world += 1;
                    SaveController.current_state.level = 1;
                }
            }
        }

        UIController.updateLevel();
        UIController.updateWorld();
        // Progress is saved before the score is reported, so the reload reads the new world and
        // level.
        SaveController.Save();

        if (Social.localUser.authenticated) {
            // Computed from the already advanced state, e.g. moving to world 2 level 4 reports
            // 2*1000 + 4*10 = 2040.
            int reportScore = (SaveController.current_state.level*10) + (SaveController.current_state.world*1000);
            Social.ReportScore(reportScore, "LEADERBOARD_ID", (bool success) => { });

            // Remaining seconds of 2 or less and of 15 or more report separate achievements.
            if (GameObject.Find("_GameEngine").GetComponent<TimeController>().seconds_remain <= 2) {
                Social.ReportProgress("ACHIEVEMENT_ID_LOW_TIME", 100.0f, (bool success) => { });
            }
            if (GameObject.Find("_GameEngine").GetComponent<TimeController>().seconds_remain >= 15) {
                Social.ReportProgress("ACHIEVEMENT_ID_HIGH_TIME", 100.0f, (bool success) => { });
            }
            // The else-if means 300 or more coins reports only the 300 achievement, not the 100
            // one.
            if (SaveController.current_state.coins >= 300) {
                Social.ReportProgress("ACHIEVEMENT_ID_COINS_300", 100.0f, (bool success) => { });
            }
            else if (SaveController.current_state.coins >= 100) {
                Social.ReportProgress("ACHIEVEMENT_ID_COINS_100", 100.0f, (bool success) => { });
            }
        }
        
        Time.timeScale = 1;
        // Reloading the active scene runs Start again, which builds the level from the updated
        // save state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the intro stays up longer if timeScale is 0; afterwards
    /// the raycasters disabled by introAnimation are turned back on.
    /// </summary>
    IEnumerator showing_intro(int x)
    {
        yield return new WaitForSeconds(x);
        Canvas comment = GameObject.Find("Canvas_Intro").GetComponent<Canvas>();
        comment.enabled = false;

        GameObject[] myCanvas = GameObject.FindGameObjectsWithTag("canvas");
        foreach (GameObject aCanvas in myCanvas)
        {
            GraphicRaycaster Ray = aCanvas.GetComponent<GraphicRaycaster>();
            Ray.enabled = true;
        }
    }

    /// <summary>
    /// Disabling every GraphicRaycaster on canvas-tagged objects makes the UI ignore clicks while
    /// the intro plays; sprites are loaded by world number, e.g. Images/world2_intro.
    /// </summary>
    public void introAnimation(int world)
    {
        Canvas comment = GameObject.Find("Canvas_Intro").GetComponent<Canvas>();
        comment.enabled = true;

        GameObject[] myCanvas = GameObject.FindGameObjectsWithTag("canvas");
        foreach (GameObject aCanvas in myCanvas)
        {
            GraphicRaycaster Ray = aCanvas.GetComponent<GraphicRaycaster>();
            Ray.enabled = false;
        }

        Sprite new_text = Resources.Load("Images/world" + world + "_intro_text", typeof(Sprite)) as Sprite;
        GameObject.Find("intro_text").GetComponent<Image>().sprite = new_text;
        Animator intro_text = GameObject.Find("intro_text").GetComponent<Animator>();
        intro_text.enabled = true;

        Sprite new_intro = Resources.Load("Images/world" + world + "_intro", typeof(Sprite)) as Sprite;
        GameObject.Find("intro_image").GetComponent<Image>().sprite = new_intro;

        StartCoroutine(showing_intro(3));
    }

    public bool isLevelCleared() {
        bool levelComplete = false;

        int cursor = GameObject.Find("_GameEngine").GetComponent<GameEngine>().cursor;

        // A level counts as cleared only when the cursor is 8 (all eight fruits eaten) and no
        // object named "coin" is left in the scene.
        if (cursor == 8 && GameObject.Find("coin") == null) {
            levelComplete = true;
        }

        return levelComplete;
    }

    private void init_obstacles(int world, int level)
    {
        // Each text line j is grid column j and its first six characters are rows 0-5, so a file
        // can give at most 10 used lines of at least 6 characters; the last split piece is
        // skipped.
        TextAsset txt = (TextAsset)Resources.Load("Niveaux/world" + world + "_level" + level, typeof(TextAsset));
        List<string> mySplit = new List<string>(txt.text.Split('\n'));

        string line;
        for (int j = 0; j < mySplit.Count - 1; j++)
        {
            line = mySplit[j];
            for (int i = 0; i < 6; i++)
            {
                if (line[i] == 'x')
                {
                    // Characters other than 'x' and 'e' leave the cell as it was.
                    mapping_Matrice[i, j] = 3;
                }
                
                if(line[i] == 'e')
                {
                    mapping_Matrice[i, j] = 4;
                }
            }
        }
    }

    /// <summary>
    /// Reads the same level file again and marks 'n' as 6 after obstacles are set.
    /// </summary>
    private void init_enemies(int world, int level) {

        TextAsset txt = (TextAsset)Resources.Load("Niveaux/world" + world + "_level" + level, typeof(TextAsset));
        List<string> mySplit = new List<string>(txt.text.Split('\n'));

        string line;
        for (int j = 0; j < mySplit.Count - 1; j++) {
            line = mySplit[j];
            for (int i = 0; i < 6; i++) {

                if (line[i] == 'n') {
                    mapping_Matrice[i, j] = 6;
                }
            }
        }
    }

    /// <summary>
    /// The do-while with gem &lt;= 7 places exactly 8 gems (counts 0 to 7), matching the cursor
    /// value 8 that isLevelCleared waits for.
    /// </summary>
    private void init_gemmes()
    {
        int gem = 0;
        do
        {
            int aleatoire_lig = UnityEngine.Random.Range(0, 6);
            // Random columns start at 1, so column 0 only holds what the level file marks.
            int aleatoire_col = UnityEngine.Random.Range(1, 10);

            // Occupied draws are simply retried, so the loop runs until enough free cells are
            // found.
            if (isLibre(mapping_Matrice, aleatoire_lig, aleatoire_col))
            {
                mapping_Matrice[aleatoire_lig, aleatoire_col] = 1;
                gem++;
            }
        } while (gem <= 7);

    }

    /// <summary>
    /// As a do-while this places at least one coin even if max_coins is 0; otherwise exactly
    /// max_coins.
    /// </summary>
    private void init_coins(int max_coins)
    {
        int coin = 0;
        do
        {
            int aleatoire_lig = UnityEngine.Random.Range(0, 6);
            int aleatoire_col = UnityEngine.Random.Range(1, 10);

            if (isLibre(mapping_Matrice, aleatoire_lig, aleatoire_col))
            {
                mapping_Matrice[aleatoire_lig, aleatoire_col] = 2;
                coin++;
            }
        } while (coin < max_coins);
    }

    private void init_powerups(int max_powerups)
    {
        int powerups = 0;
        do
        {
            int aleatoire_lig = UnityEngine.Random.Range(0, 6);
            int aleatoire_col = UnityEngine.Random.Range(1, 10);

            //Matrice si libre
            if (isLibre(mapping_Matrice, aleatoire_lig, aleatoire_col))
            {
                // Power-ups use code 10; start_level asks for two.
                mapping_Matrice[aleatoire_lig, aleatoire_col] = 10;
                powerups++;            
            }
        } while (powerups < max_powerups);
    }

    public static int fail_count = 0;
}

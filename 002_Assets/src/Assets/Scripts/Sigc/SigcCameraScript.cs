/*
 * Runs one wave of the SIGC mini-game from the camera. Start plays the start sound and spawns a
 * grid of enemies, counting them in enemyCount, which each enemy decrements as it dies. Update
 * refreshes the score and lives text, awards bonus lives and marks which enemies may fire. It
 * reloads the scene for the next wave when enemyCount reaches zero. On zero lives it shows game
 * over, clears the grid and returns to the level menu after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SigcCameraScript : CameraFadeBehavior
{
    public int Rows = 5;
    public int Columns = 9;
    public float ColumnSpacing = 1.0f;
    public float RowSpacing = 1.0f;
    public float RowStart = 6;
    public float ColumnStart = -9;
    public GameObject Enemy1;
    public GameObject Enemy2;
    public GameObject Enemy3;
    public GameObject Player;
    public Text highscoreText;
    public Text scoreText;
    public Text livesText;
    public Text levelText;
    public Text overText;

    public GameObject[,] Enemies;
    public int enemyCount;
    bool levelStarted;
    float age;
    
    public override void Start()
    {
        base.Start();
        StatsManager.Instance.SendSIGCMaxLevel();
        levelText.text = "LEVEL " + PlayerManager.Instance.SigcWave;
        
        AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
        clipInfo.AlterPitch = true;
        clipInfo.Origin = transform.position;
        clipInfo.SoundEffect = SoundEffects.AigcStart;
        clipInfo.Category = AudioClipCategory.Interaction;
        AudioManager.Instance.PlayClip(clipInfo);

        // Holds one row more than Rows, so the bottom-up scans in UpdateWhoCanFire and Clear can
        // start at index Rows. Start fills rows 0 to 4.
        Enemies = new GameObject[Rows + 1, Columns];

        float x = ColumnStart;
        float y = RowStart;
        // Each enemy waits startAge seconds before sliding in, staggered by 0.05 s in spawn order;
        // with 9 columns the first row runs from 0.5 to 0.9.
        float delay = 0.5f;
        
        for (int i = 0; i < 1; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Enemies[i, j] = Instantiate(Enemy1, new Vector3(x, y), Quaternion.identity) as GameObject;
                Enemies[i, j].GetComponent<SigcEnemyScript>().startAge = delay;
                delay += .05f;
                x += ColumnSpacing;
                enemyCount++;
            }
            y -= RowSpacing;
            x = ColumnStart;
        }

        x = ColumnStart;
        // Stepping back 0.05 gives the first enemy of the next group the same delay as the
        // previous group's last enemy, 0.9 with 9 columns.
        delay -= .05f;
        for (int i = 1; i < 3; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Enemies[i, j] = Instantiate(Enemy2, new Vector3(x, y), Quaternion.identity) as GameObject;
                Enemies[i, j].GetComponent<SigcEnemyScript>().startAge = delay;
                delay += .05f;
                x += ColumnSpacing;
                enemyCount++;
            }
            y -= RowSpacing;
            x = ColumnStart;
        }

        x = ColumnStart;
        delay -= .05f;
        for (int i = 3; i < 5; i++)
        {
            for (int j = 0; j < Columns; j++)
            {
                Enemies[i, j] = Instantiate(Enemy3, new Vector3(x, y), Quaternion.identity) as GameObject;
                Enemies[i, j].GetComponent<SigcEnemyScript>().startAge = delay;
                delay += .05f;
                x += ColumnSpacing;
                enemyCount++;
            }
            y -= RowSpacing;
            x = ColumnStart;
        }
        levelStarted = true;
    }

    void MainMenu()
    {
        SceneManager.LoadScene("Stage1Levels");
    }
	
    public override void Update()
    {
        base.Update();
        // Each time the score sits on a nonzero multiple of 2000, one life is added. The extra 5
        // points move the score off that multiple (2000 becomes 2005), so the bonus is not given
        // again on the next frame.
        if(PlayerManager.Instance.SigcScore > 0 && PlayerManager.Instance.SigcScore % 2000 == 0)
        {
            PlayerManager.Instance.SigcPlayer++; 
            PlayerManager.Instance.SigcScore += 5;
        }

        age += Time.deltaTime;
        // After two seconds the wave banner is hidden and the player ship appears.
        if (age > 2)
        {
            levelText.gameObject.SetActive(false);
            Player.SetActive(true);
        }
            
        highscoreText.text = PlayerManager.Instance.persistent.SigcHighScore.ToString();
        scoreText.text = PlayerManager.Instance.SigcScore.ToString();
        livesText.text = PlayerManager.Instance.SigcPlayer.ToString();

        UpdateWhoCanFire();

        if (levelStarted)
        {
            if (enemyCount == 0)
            {
                PlayerManager.Instance.SigcWave++;
                // Reloading the same scene starts the next wave; Start and each enemy's Start read
                // the raised SigcWave for the banner and the enemy speed.
                SceneManager.LoadScene("SIGC");
            }

            
            if (PlayerManager.Instance.SigcPlayer == 0)
            {
                overText.gameObject.SetActive(true);
                Clear();
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = true;
                clipInfo.Origin = transform.position;
                clipInfo.SoundEffect = SoundEffects.AigcEnd;
                clipInfo.Category = AudioClipCategory.Interaction;
                AudioManager.Instance.PlayClip(clipInfo);
                Invoke("MainMenu", 3);
                // Clearing levelStarted keeps the game-over branch from repeating on later frames.
                levelStarted = false;
            }
        }
    }

    private void UpdateWhoCanFire()
    {
        for (int i = 0; i < Columns; ++i)
        {
            // Scans each column from the bottom up and stops at the first live enemy, so only the
            // lowest enemy in each column is enabled to fire. Once it dies, the one above becomes
            // lowest and is enabled.
            for (int row = Rows; row >= 0; --row)
            {
                if (Enemies[row, i] != null)
                {
                    Enemies[row, i].GetComponent<SigcEnemyScript>().CanFire = true;
                    break;
                }
            }
        }
    }


    public void Clear()
    {
        for (int i = 0; i < Columns; ++i)
        {
            for (int row = Rows; row >= 0; --row)
            {
                if (Enemies[row, i] != null)
                {
                    Enemies[row, i].SetActive(false);
                    Destroy(Enemies[row, i]);
                    Enemies[row, i] = null;
                }
            }
        }
    }
    
    public void End()
    {
        // Setting lives to 1 before damaging the player makes that hit drop lives to 0, so the
        // next Update takes the game-over branch.
        PlayerManager.Instance.SigcPlayer = 1;
        Player.GetComponent<SigcPlayerScript>().ApplyDamage();
        Clear();
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one level: its players, the current checkpoint and its save, pausing, restarting after a
/// defeat and leaving once the level is complete.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager staticThis;

    public CharacterWrapUp characterWrapUp;
    public GameObject pauseMenu;
    public string levelSelectSceneName = "LevelSelect";
    public string creditsSceneName = "creditsScene";

    List<PlayerBase> players = new List<PlayerBase>();
    Checkpoint currentCheckpoint;
    bool loadedData;
    bool restarting;
    bool levelCompleted;

    void Awake()
    {
        staticThis = this;
    }

    void Start()
    {
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(false);
        }
    }

    void Update()
    {
        // Loaded on the first Update, once every Start of the level has run, so the checkpoints are
        // registered and the player is ready to be moved.
        if (!loadedData)
        {
            loadedData = true;
            SaveSystem.LoadData();
        }
    }

    public void AddPlayer(PlayerBase player)
    {
        players.Add(player);
    }

    /// <summary>
    /// The first checkpoint registered is the current one until another is reached.
    /// </summary>
    public void RegisterCheckpointOnStart(Checkpoint checkpoint)
    {
        if (currentCheckpoint == null)
        {
            currentCheckpoint = checkpoint;
        }
    }

    public void CheckpointReached(Checkpoint checkpoint)
    {
        if (checkpoint != currentCheckpoint)
        {
            currentCheckpoint = checkpoint;
            Debug.Log(" CheckpointReached " + checkpoint);
            SaveSystem.SaveData();
        }
    }

    public Checkpoint CurrentCheckpoint()
    {
        return currentCheckpoint;
    }

    public void ClearCheckpoints()
    {
        currentCheckpoint = null;
    }

    public void PlayerIsDefeated()
    {
        Debug.Log(" PlayerIsDefeated");
    }

    /// <summary>
    /// Called every frame once the defeat has played out, so the reload is asked for only once.
    /// The reloaded level puts the player at the saved checkpoint.
    /// </summary>
    public void PlayerIsDefeatedFinal()
    {
        if (!restarting)
        {
            restarting = true;
            Debug.Log(" PlayerIsDefeatedFinal, restarting " + SceneManager.GetActiveScene().name);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void ExitLevelFade()
    {
        if (characterWrapUp != null)
        {
            characterWrapUp.TurnOn();
        }
        else
        {
            TouchedLevelComplete(false);
        }
    }

    public void TouchedLevelComplete(bool endGame)
    {
        if (!levelCompleted)
        {
            levelCompleted = true;
            Debug.Log(" TouchedLevelComplete end game " + endGame);
            MainMenu.IncreaseCurrentLevel();
            SaveSystem.DeleteCurrentLevelData();
            SceneManager.LoadScene(endGame ? creditsSceneName : levelSelectSceneName);
        }
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(true);
        }
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        pauseMenu.SetActive(false);
    }
}

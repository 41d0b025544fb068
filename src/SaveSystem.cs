/*
 * Reads and writes the game's JSON save files under Application.persistentDataPath using Unity's
 * JsonUtility. There are four kinds of file: per-level data named by the scene's build index,
 * holding which saveObjList objects are active and the current checkpoint; options holding the
 * sound toggles; player progress mirrored to MainMenu statics; and inventory files, which this
 * class only deletes. Saves and loads go through static fields on MainMenu, OptionsMenu,
 * HudGroupObj and LevelManager, so those instances must be set before the calls. When a player
 * save or load fails, the file is deleted and MainMenu is reset before the error is rethrown.
 */
using UnityEngine;
using System.IO;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class SaveDataType
{
	public string sceneName;
	public string checkpointName;
	/// <summary>
	/// Holds one flag per entry of HudGroupObj.staticThis.saveObjList, matched by index.
	/// </summary>
	public bool[] objIsActiveList;
}

[System.Serializable]
public class SaveDataTypeOptions
{
	public bool sfxVolumeOn;
	public bool musicVolumeOn;
}

[System.Serializable]
public class SaveDataTypePlayer
{
	public int versionNum;
	public bool didStory;
	public int maxLevelReached;
	/// <summary>
	/// The arrays start with 30 entries, but saving replaces them with MainMenu's arrays at
	/// whatever length those have.
	/// </summary>
	public bool[] levelsUnlocked = new bool[30];
    public bool[] gotAllObjectsList = new bool[30];
}

[System.Serializable]
public class SaveDataTypeInventory
{
	public int[] inventoryList;
}

public static class SaveSystem
{
	/// <summary>
	/// Each name starts with a slash and is appended directly to persistentDataPath.
	/// </summary>
	static string optionsFileName = "/data_options.dat";
	static string playerFileName = "/data_player.dat";
	/// <summary>
	/// This name has no extension; DeleteDataInventory appends a slot index and .dat.
	/// </summary>
	static string inventoryFileName = "/data_inventory";

	public static void DeleteData()
	{
		// Removes the per-level files for build indices 0 to 29, which use the same data_ plus
		// index naming that SaveData writes.
		for (int i=0;i<30;i++)
		{
			string path = Application.persistentDataPath + "/data_" + i + ".dat";
			Debug.Log(" DeleteData path " + path + " exists " + File.Exists(path));
			if (File.Exists(path))
			{
				Debug.Log(" Deleting...");
                File.Delete(path);
			}
		}
	}

	public static void DeleteDataOptions()
	{
		string path = Application.persistentDataPath + optionsFileName;
		Debug.Log(" DeleteDataOptions path " + path + " exists " + File.Exists(path));
		if (File.Exists(path))
		{
			Debug.Log(" Deleting...");
            File.Delete(path);
		}
	}

	public static void DeleteDataInventory()
	{
		// Covers inventory slots 0 to 9, for example data_inventory3.dat.
		for (int i=0;i<10;i++)
		{
			string path = Application.persistentDataPath + inventoryFileName + i + ".dat";
			Debug.Log(" DeleteDataInventory path " + path + " exists " + File.Exists(path));
			if (File.Exists(path))
			{
				Debug.Log(" Deleting...");
				File.Delete(path);
			}
		}
	}

	public static void DeleteDataPlayer()
	{
		string path = Application.persistentDataPath + playerFileName;
		Debug.Log(" DeleteDataPlayer path " + path + " exists " + File.Exists(path));
		if (File.Exists(path))
		{
            // The in-memory progress and checkpoints are reset only when a file existed.
            MainMenu.didStory = false;
			MainMenu.maxLevelReached = 0;
			MainMenu.ResetMe();
            if (LevelManager.staticThis != null)
            {
                LevelManager.staticThis.ClearCheckpoints();
            }
            Debug.Log(" Deleting...");
            File.Delete(path);
		}
	}

    public static void DeleteCurrentLevelData()
    {
        // Uses the active scene's build index, matching SaveData and LoadData.
        string path = Application.persistentDataPath + "/data_" + SceneManager.GetActiveScene().buildIndex + ".dat";
        Debug.Log(" DeleteCurrentLevelData path " + path);
        // File.Delete does nothing when the file is absent, so this works whether or not a save
        // exists.
        File.Delete(path);
        Debug.Log("============================= DeleteCurrentLevelData complete ");
    }

	/// <summary>
	/// Overwrites the active level's file with the current saveObjList states, the scene name and
	/// the checkpoint name. It needs HudGroupObj.staticThis and a current checkpoint from
	/// LevelManager.
	/// </summary>
	public static void SaveData()
	{
        string path = Application.persistentDataPath + "/data_" + SceneManager.GetActiveScene().buildIndex + ".dat";
        Debug.Log(" SaveData path " + path);
        using FileStream file = File.Create (path);

		SaveDataType data = new SaveDataType();

		// Order matters: flag c is read back onto saveObjList[c] on load, so the list must keep
		// the same order between save and load.
		var objList = HudGroupObj.staticThis.saveObjList;
		data.objIsActiveList = new bool[objList.Count];
		for(int c=0;c<objList.Count;c++)
		{
			data.objIsActiveList[c] = objList[c].gameObject.activeSelf;
		}
        data.sceneName = SceneManager.GetActiveScene().name;
        // Stores the checkpoint's GameObject name, which LoadData looks up again with
        // GameObject.Find; a duplicate name resolves to whichever object Find returns.
        data.checkpointName = LevelManager.staticThis.CurrentCheckpoint().name;

		StreamWriter writer = new StreamWriter(file);
		writer.Write(JsonUtility.ToJson(data));
		writer.Flush();
		file.Close();
        Debug.Log("============================= SaveData complete");
    }

	public static void SaveDataOptions()
	{
		string path = Application.persistentDataPath + optionsFileName;
		Debug.Log(" SaveDataOptions path " + path);
		using FileStream file = File.Create (path);

		SaveDataTypeOptions data = new SaveDataTypeOptions();
		data.sfxVolumeOn = OptionsMenu.sfxVolumeOn;
		data.musicVolumeOn = OptionsMenu.musicVolumeOn;
		StreamWriter writer = new StreamWriter(file);
		writer.Write(JsonUtility.ToJson(data));
		writer.Flush();
		file.Close();
        Debug.Log("============================= SaveDataOptions complete");
    }

	public static void SaveDataPlayer()
	{
		string path = Application.persistentDataPath + playerFileName;
        Debug.Log(" SaveDataPlayer path " + path);
        // On any failure the partial file is removed and MainMenu is reset, then the exception is
        // rethrown to the caller.
        try
        {
            using FileStream file = File.Create(path);

            SaveDataTypePlayer data = new SaveDataTypePlayer();
            data.versionNum = MainMenu.versionNum;
            data.didStory = MainMenu.didStory;
            data.maxLevelReached = MainMenu.maxLevelReached;
            // Assigns MainMenu's own arrays to the data object, and JsonUtility then writes out
            // their current contents.
            data.levelsUnlocked = MainMenu.levelsUnlocked;
            data.gotAllObjectsList = MainMenu.gotAllObjectsList;
            StreamWriter writer = new StreamWriter(file);
            writer.Write(JsonUtility.ToJson(data));
            writer.Flush();
            file.Close();
            Debug.Log("============================= SaveDataPlayer complete, gotAllObjectsList " + data.gotAllObjectsList);
        }
        catch (Exception e)
        {
            Debug.Log(" CRASH ON SAVE DATA PLAYER, MESSAGE " + e.Message);
            Debug.Log(" CRASH ON SAVE DATA PLAYER, inner exception " + e.InnerException);
            File.Delete(path);
            MainMenu.ResetMe();
            throw;
        }
	}

	/// <summary>
	/// Applies the saved data in this order: object states, then the collectible count, then player
	/// and camera position.
	/// </summary>
	public static void LoadData()
	{
        string path = Application.persistentDataPath + "/data_" + SceneManager.GetActiveScene().buildIndex + ".dat";
        Debug.Log(" LoadData path " + path + " exists " + File.Exists(path));
        // A missing file leaves the scene as it was built.
        if (File.Exists (path)) {
			using FileStream file = File.Open (path, FileMode.Open);
			SaveDataType data = new SaveDataType ();
			StreamReader reader = new StreamReader(file);
			data = JsonUtility.FromJson<SaveDataType>(reader.ReadToEnd());
			file.Close ();

			var objList = HudGroupObj.staticThis.saveObjList;
			for (int c = 0; c < objList.Count; c++) 
			{
				// Objects beyond the saved flags keep their scene state, and extra saved flags are
				// ignored.
				if (c < data.objIsActiveList.Length)
				{
					objList[c].gameObject.SetActive(data.objIsActiveList[c]);
					// Each collectible saved as inactive is counted as already found on the HUD.
					// Example: three hidden collectibles call FoundOne three times.
					if (!data.objIsActiveList[c] && objList[c].gameObject.CompareTag(CollectibleObj.collectibleTag)) 
					{
						if (CollectibleCountHUD.staticThis != null) 
						{
							CollectibleCountHUD.staticThis.FoundOne ();
						}
					}
					Debug.Log (" Turning on/off " + objList [c].name + " " + c + "_" + data.objIsActiveList [c].ToString ());
				}
			}
            Debug.Log("sceneName, loaded: " + data.sceneName);
            Debug.Log("checkpointName, loaded: " + data.checkpointName);
            // The checkpoint is restored only when the file came from the same scene name, not
            // just the same build index.
            if (data.sceneName.Equals(SceneManager.GetActiveScene().name))
            {
                GameObject checkObj = GameObject.Find(data.checkpointName);
                if (checkObj != null)
                {
                    Checkpoint check = checkObj.GetComponent<Checkpoint>();

                    // An unparented player is warped to the checkpoint, and the camera then snaps
                    // to follow.
                    if (PlayerBase.staticThis.transform.parent == null)
                    {
                        PlayerBase.staticThis.WarpToPos(check.transform.position);
                        Camera.main.GetComponent<CameraFollow>().SnapToTarget();
                    }
                    else
                    {
                        // A parented player is moved only when the parent has a CameraFollow. The
                        // camera keeps its own z, and the player goes to its centre.
                        if (PlayerBase.staticThis.transform.parent.GetComponent<CameraFollow>() != null)
                        {
                            Camera.main.GetComponent<CameraFollow>().SnapToTargetPos(new Vector3(check.transform.position.x, check.transform.position.y, Camera.main.transform.position.z));
                            PlayerBase.staticThis.Teleport(PlayerBase.staticThis.transform.parent.position);
                        }
                    }
                }
            }
			Debug.Log("============================= LoadData complete");
        }
    }

	public static void LoadDataOptions(AudioMixerGroup audioMixerSFX, AudioMixerGroup audioMixerMusic)
	{
		string path = Application.persistentDataPath + optionsFileName;
		Debug.Log(" LoadDataOptions path " + path + " exists " + File.Exists(path));
		if(File.Exists(path))
		{
            using FileStream file = File.Open(path, FileMode.Open);
            SaveDataTypeOptions data = new SaveDataTypeOptions();
            StreamReader reader = new StreamReader(file);
            data = JsonUtility.FromJson<SaveDataTypeOptions>(reader.ReadToEnd());
            file.Close();
            OptionsMenu.sfxVolumeOn = data.sfxVolumeOn;
            OptionsMenu.musicVolumeOn = data.musicVolumeOn;
            // Sets the exposed SfxVolume parameter to 0 when effects are on and to -80 when they
            // are off.
            if (OptionsMenu.sfxVolumeOn)
            {
                audioMixerSFX.audioMixer.SetFloat("SfxVolume", 0.0f);
            }
            else
            {
                audioMixerSFX.audioMixer.SetFloat("SfxVolume", -80.0f);
            }

            Debug.Log("============================= LoadDataOptions complete");

        }
		else
		{
			// With no file, this delete finds nothing, so OptionsMenu keeps its current values.
			DeleteDataOptions();
		}
	}

	public static void LoadDataPlayer()
	{
		string path = Application.persistentDataPath + playerFileName;
		Debug.Log(" LoadDataPlayer path " + path + " exists " + File.Exists(path));
		if (File.Exists (path)) 
		{
            try
            {
                Debug.Log("LoadDataPlayer 1");
                Debug.Log("LoadDataPlayer 2");
                using FileStream file = File.Open(path, FileMode.Open);
                Debug.Log("LoadDataPlayer 3");
                SaveDataTypePlayer data = new SaveDataTypePlayer();
                Debug.Log("LoadDataPlayer 4");
                StreamReader reader = new StreamReader(file);
                data = JsonUtility.FromJson<SaveDataTypePlayer>(reader.ReadToEnd());
                Debug.Log("LoadDataPlayer 5");
                file.Close();
                Debug.Log("LoadDataPlayer 6");
                // Each loaded value overwrites the MainMenu statics, and the arrays are assigned
                // by reference.
                MainMenu.versionNum = data.versionNum;
                MainMenu.didStory = data.didStory;
                MainMenu.maxLevelReached = data.maxLevelReached;
                MainMenu.levelsUnlocked = data.levelsUnlocked;
                Debug.Log(" LoadDataPlayer gotAllObjectsList: " + data.gotAllObjectsList);
                MainMenu.gotAllObjectsList = data.gotAllObjectsList;
                Debug.Log("LoadDataPlayer 7");
                Debug.Log("============================= LoadDataPlayer complete, data " + data.gotAllObjectsList.Length);
            }
            catch (Exception e)
            {
                Debug.Log(" CRASH ON LOAD, message " + e.Message);
                Debug.Log(" CRASH ON LOAD, inner exception " + e.InnerException);
                // A file that fails to read or parse is deleted and progress is reset before
                // rethrowing, so a later load finds no file.
                File.Delete(path);
                MainMenu.ResetMe();
                throw;
            }
        }
        else
        {
            // With no file, DeleteDataPlayer finds nothing, so MainMenu keeps its current values.
            DeleteDataPlayer();
        }
    }
}

/*
 * A debug aid: when H is released, it logs each active AudioSource that is playing, with its clip
 * name, and then pauses the editor with Debug.Break.
 */
using UnityEngine;

public class PlayingListAudio : MonoBehaviour
{
	private AudioSource[] sources;

	void Start ()
	{
		
	}

	void Update ()
	{
	    if (Input.GetKeyUp(KeyCode.H))
	    {
			sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			Debug.Log(" LIST ALL AUDIO ---------------------------");
			foreach(AudioSource source in sources)
			{
				if (source.isPlaying)
				{
					Debug.Log(source.name + " is playing " + source.clip.name);
				}
			}
			Debug.Log(" AUDIO LIST COMPLETE ---------------------------");
            Debug.Break();
		}
	}
}

using UnityEngine;

/// <summary>
/// Trigger zone that switches the music when the player enters. NONE leaves the music alone.
/// </summary>
public class MusicVolume : MonoBehaviour
{
    public MusicManager.MUSIC_TRACK musicTrack = MusicManager.MUSIC_TRACK.NONE;

    public bool fadeMusic = true;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if(musicTrack != MusicManager.MUSIC_TRACK.NONE)
            {
                // Always fades the new track in; fadeMusic decides whether the old track fades out
                // first. Re-entering with the same track does nothing.
                MusicManager.staticThis.PlayMusic(musicTrack, true, fadeMusic);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

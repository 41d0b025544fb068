/*
 * Physics ball: ShotStart applies the launch force, enables its audio and schedules destruction
 * after five seconds. On player contact it pushes itself away from the player, bounces a player
 * who is above it and plays a random bounce sound. Any contact may also add a small random upward
 * kick.
 */
using UnityEngine;

public class DodgeBall : MonoBehaviour
{
    public float moveForceFirst = 3;
    public float moveForce = 3;
    Rigidbody2D rigidBody;

    public float bounceAddRand = 0.1f;
    public float bounceAddMod = 30;
    float destroyTime = 5;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
    }

    public void ShotStart(Vector2 forceVec, GameObject newOwner)
    {
        // Fetched again because ShotStart can be called on a new instance before its Start has
        // run.
        rigidBody = GetComponent<Rigidbody2D>();

        rigidBody.AddForce(forceVec);

        GetComponent<AudioSource>().enabled = true;

        Destroy(gameObject, destroyTime);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag(PlayerBase.playerTag))
        {
            PlayerBase cachedPlayer = collision.gameObject.GetComponent<PlayerBase>();

            // The push points from the player's centre to the ball's, so it grows with the
            // distance between them.
            Vector2 relativeVec = (Vector2)
                (transform.position - collision.gameObject.transform.position);

            rigidBody.AddForceAtPosition(moveForceFirst * relativeVec, 
                collision.contacts[0].point);

            if(cachedPlayer.transform.position.y > transform.position.y)
            {
                cachedPlayer.BounceJumpOff();
            }

            SoundManager.staticThis.PlaySound(SoundManager.staticThis.redBallBounce[UnityEngine.Random.Range(0, SoundManager.staticThis.redBallBounce.Length)]);
        }


        // With bounceAddRand at 0.1, about one contact in ten adds bounceAddMod of upward force
        // just below the centre, with a tiny random sideways offset.
        if (Random.Range(0f, 1f) < bounceAddRand)
        {
            Vector2 moveVec = new Vector2(0.01f * Random.Range(-1f, 1f), 1);

            rigidBody.AddForceAtPosition(bounceAddMod * moveVec,
                (Vector2)(transform.position + new Vector3(0.01f * Random.Range(-1f, 1f), -1, 0)));
        }
    }

    /// <summary>
    /// Same push while contact lasts, using moveForce, and the random kick can fire on every
    /// physics step of the contact.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag(PlayerBase.playerTag))
        {
            Vector2 relativeVec = (Vector2)
                (transform.position - collision.gameObject.transform.position);

            rigidBody.AddForceAtPosition(moveForce * relativeVec,
                collision.contacts[0].point);
        }

        if (Random.Range(0f, 1f) < bounceAddRand)
        {
            Vector2 moveVec = new Vector2(0.01f * Random.Range(-1f, 1f), 1);

            rigidBody.AddForceAtPosition(bounceAddMod * moveVec,
                (Vector2)(transform.position + new Vector3(0.01f * Random.Range(-1f, 1f), -1, 0)));
        }

    }
    void Update()
    {
        
    }
}

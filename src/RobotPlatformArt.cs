/*
 * Animates a platform robot from its MovingPlatform's horizontal speed and freezes the animator
 * when that speed is zero. Every robotVOTimeMax seconds it rolls against robotVOChance to play a
 * random robot beep on its 3D audio source.
 */
using UnityEngine;

public class RobotPlatformArt : MonoBehaviour
{
	private Animator myAnimator;
    public MovingPlatform movingPlatform;
    public AudioSource audioSource3D;
    private float robotVOTimer = 0f;
    public float robotVOTimeMax = 3f;
    public float robotVOChance = 0.5f;

	void Start ()
	{
		myAnimator = this.GetComponent<Animator>();
    }

    private void UpdateVO()
    {
        robotVOTimer += Time.deltaTime;
        if(robotVOTimer >= robotVOTimeMax)
        {
            robotVOTimer = 0f;
            // Example: a chance of 0.5 plays on about half the rolls, and a chance of 1 plays on
            // each roll.
            if (Random.Range(0f, 1f) <= robotVOChance)
            {
                audioSource3D.clip = SoundManager.staticThis.robotBeep[Random.Range(0, SoundManager.staticThis.robotBeep.Length)];
                audioSource3D.Play();
            }
        }
    }
    // Update is called once per frame
    void Update ()
    {
        UpdateVO();
        float speedAmount = movingPlatform.GetHorizontalSpeed();
        myAnimator.SetFloat("moveSpeed", speedAmount);
        if(speedAmount == 0f)
        {
            myAnimator.speed = 0f;
        }
        else
        {
            myAnimator.speed = 1f;
        }
    }
}

/*
 * Copies the character motor's IsGrounded into this object's Animator isGrounded bool every frame.
 */
using Lightbug.Kinematic2D.Core;
using UnityEngine;

public class SetGroundedAnim : MonoBehaviour
{
    public CharacterMotor cMotor;

    Animator artAnim;

	void Start ()
	{
        artAnim = GetComponent<Animator>();
	}
	void Update ()
	{
        artAnim.SetBool("isGrounded", cMotor.IsGrounded);
    }
}

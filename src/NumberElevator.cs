using UnityEngine;

/// <summary>
/// Platform that moves to its end point once the right answer is given, and stays there.
/// </summary>
public class NumberElevator : MonoBehaviour
{
    public GameObject endPoint;
    public float moveSpeed = 2f;

    bool moving;

    public void TurnOnMoving()
    {
        Debug.Log(" TurnOnMoving " + this);
        moving = true;
    }

    void Update()
    {
        if (moving)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPoint.transform.position, moveSpeed * Time.deltaTime);
        }
    }
}

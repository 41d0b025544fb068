/*
 * Moves a platform back and forth between patrol bounds measured from its start position, pausing
 * for waitTime at each end, while a sine wave sways it on the other axis. With vertical set, it
 * travels along y between downPatrolY and upPatrolY and sways on x. Otherwise it travels along x
 * between leftPatrolX and rightPatrolX and sways on y. GetHorizontalSpeed returns plus or minus
 * moveSpeedSide for the current leg, or zero while waiting.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    float stunTime = 10f;

    public bool vertical = true;

    public float leftPatrolX = -5;
    public float rightPatrolX = 5;
    public float upPatrolY = 5;
    public float downPatrolY = -1;

    private Vector3 posVec;

    public float moveSpeedSide = 5;

    public float sineSpeed = 1;
    public float sineSize = 5;

    public float waitTime = 1;

    bool moveRight = true;

    enum STATES { WAIT_START, MOVE_WAIT, MOVE_RIGHT, MOVE_LEFT};
    STATES currentState;
    float currentStateTime;

    float startY;
    float startX;

    Vector3 leftPatrolPos;
    Vector3 rightPatrolPos;
    Vector3 upPatrolPos;
    Vector3 downPatrolPos;

    float moveTime;

    public ParticleSystem particleDieFX;

    // Start is called before the first frame update
    void Start()
    {
        startX = transform.position.x;
        startY = transform.position.y;

        // Bounds are offsets fixed here from the start position. For example, starting at x 10
        // with the defaults, horizontal travel runs between 5 and 15.
        leftPatrolPos = new Vector3(leftPatrolX, 0, 0) + transform.position;
        rightPatrolPos = new Vector3(rightPatrolX, 0, 0) + transform.position;
        upPatrolPos = new Vector3(0, upPatrolY, 0) + transform.position;
        downPatrolPos = new Vector3(0, downPatrolY, 0) + transform.position;
    }

    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTime = 0;

        switch (currentState)
        {
            case STATES.WAIT_START:
                break;

            case STATES.MOVE_WAIT:
                break;
        }
    }

    public float GetHorizontalSpeed()
    {
        if (currentState == STATES.MOVE_RIGHT)
        {
            return moveSpeedSide;
        }
        else if (currentState == STATES.MOVE_LEFT)
        {
            return -moveSpeedSide;
        }

        return 0;
    }

    // Update is called once per frame
    void Update()
    {
        currentStateTime += Time.deltaTime;
        // moveTime never resets, so the sine sway stays continuous across every state change.
        moveTime += Time.deltaTime;

        switch (currentState)
        {
            // The first Update only enters MOVE_WAIT, so motion begins on the following frame.
            case STATES.WAIT_START:
                SetState(STATES.MOVE_WAIT);
                break;

            case STATES.MOVE_WAIT:

                if (vertical)
                {
                    // While waiting only the sway axis moves, by up to sineSize either side of the
                    // start coordinate.
                    transform.position = new Vector3(sineSize * Mathf.Sin(sineSpeed * moveTime) + startX, transform.position.y, transform.position.z);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x, sineSize * Mathf.Sin(sineSpeed * moveTime) + startY, transform.position.z);
                }

                if (currentStateTime > waitTime)
                {
                    // moveRight chooses the next leg; the two tests exclude each other, so only
                    // one state is set.
                    if (moveRight)
                    {
                        SetState(STATES.MOVE_RIGHT);
                    }

                    if (!moveRight)
                    {
                        SetState(STATES.MOVE_LEFT);
                    }
                }
                break;

            case STATES.MOVE_RIGHT:

                if (vertical)
                {
                    // The travel step is applied first and the sway axis is then overwritten, so
                    // the sway never accumulates drift.
                    transform.position += new Vector3(0, (moveSpeedSide * Time.deltaTime), 0);
                    transform.position = new Vector3(sineSize * Mathf.Sin(sineSpeed * moveTime) + startX, transform.position.y, transform.position.z);
                }
                else
                {
                    transform.position += new Vector3((moveSpeedSide * Time.deltaTime), 0, 0);
                    transform.position = new Vector3(transform.position.x, sineSize * Mathf.Sin(sineSpeed * moveTime) + startY, transform.position.z);
                }

                // check for turn around
                if ((!vertical && transform.position.x >= rightPatrolPos.x) || vertical && transform.position.y >= upPatrolPos.y)
                {
                    moveRight = false;
                    SetState(STATES.MOVE_WAIT);
                }

                break;

            case STATES.MOVE_LEFT:

                if (vertical)
                {
                    transform.position += new Vector3(0, -(moveSpeedSide * Time.deltaTime), 0);
                    transform.position = new Vector3(sineSize * Mathf.Sin(sineSpeed * moveTime) + startX, transform.position.y, transform.position.z);
                }
                else
                {
                    transform.position += new Vector3(-(moveSpeedSide * Time.deltaTime), 0, 0);
                    transform.position = new Vector3(transform.position.x, sineSize * Mathf.Sin(sineSpeed * moveTime) + startY, transform.position.z);
                }
                

                // check for turn around
                if ((!vertical && transform.position.x <= leftPatrolPos.x) || vertical && transform.position.y <= downPatrolPos.y)
                {
                    moveRight = true;
                    SetState(STATES.MOVE_WAIT);
                }

                break;
        }
    }
}

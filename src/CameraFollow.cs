/*
 * Moves the camera in LateUpdate, either scrolling it at a fixed x speed or easing it toward the
 * followed player plus an offset. The follow target is first clamped to min and max, then any x or
 * y lock set by CamVolume zones replaces that axis. The height is then held while the player is
 * airborne, and finally an eased y offset is added. SnapToTargetPos jumps straight to a point, and
 * moveDiff records each frame's movement for other code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraFollow : MonoBehaviour
{

    [Header("Follow")]
    public GameObject followTarget;                 //The target that the camera is following.
    public Vector3 offset;                  //The initial offset from the target.

    private PlayerBase myPlayer;

    /// <summary>
    /// Locks set by SetFollowX and SetFollowY. When set, a lock's position replaces the clamped
    /// target on that axis, so a lock can place the camera outside min and max.
    /// </summary>
    public GameObject followVolumeX;
    public GameObject followVolumeY;
    /// <summary>
    /// Held camera height. It is updated only when the player is grounded or climbing, or when the
    /// target falls more than 1 unit below it.
    /// </summary>
    private float lastFollowY=0f;

     public float triggerObjRange=10f;
    public float autoScrollXSpeed = 0;

    [Header("Look Ahead")]
    public float lookAheadX=2.5f;
    public float lookAheadY=2.5f;
    public float lookAheadSmoothing=5f;
    private Vector3 lookAhead = new Vector3(0f,0f,0f);

    [Header("Constraints")]
    public Vector3 min;                     //Minimum coordinate that the camera can go to.
    public Vector3 max;                     //Maximum coordinate that the camera can go to.

    public float smoothing = 5f;  
    public const float DEFAULT_FOV = 30;

    private Vector3 oldPos;
    private Vector3 moveDiff;

    private float currentOffsetY=0f;
    private float targetY=0f;
    private float lastTargetY=0f;
    private float startingTargetY=0f;

    /// <summary>
    /// Fraction of the remaining gap that UpdateY closes per frame. A value of 1 or more makes the
    /// offset jump at once.
    /// </summary>
    private float ySpeed=0.1f;
    private float maxEaseInTimeY=3f;
    private float easeInTimeY=0f;
    public static CameraFollow staticThis;

    /// <summary>
    /// Finds the Player-tagged object if no target is set, and registers this camera as staticThis.
    /// startingTargetY keeps the offset that ResetOffsetY returns to.
    /// </summary>
    void Awake()
    {
        oldPos = transform.position;
        if (followTarget == null)
        {
            followTarget = GameObject.FindGameObjectWithTag("Player");
        }

        if (followTarget != null)
        {
            myPlayer = followTarget.GetComponent<PlayerBase>();
            lastFollowY = followTarget.transform.position.y;
        }
        staticThis = this;
        lastTargetY = targetY;
        startingTargetY = targetY;
    }

    public Vector3 MoveDiff()
    {
        return moveDiff;
    }

    public void NewOffsetY(float newTargetY)
    {
        NewOffsetY(newTargetY, ySpeed, maxEaseInTimeY);
    }

    /// <summary>
    /// Starts a new eased move of the y offset from its current value. easeInTimeY restarts at 0
    /// unless the speed is 1 or more.
    /// </summary>
    void NewOffsetY(float newTargetY, float newSpeed, float newEaseInTime)
    {
        lastTargetY = targetY;
        easeInTimeY = 0f;
        maxEaseInTimeY = newEaseInTime;
        targetY = newTargetY;

        if(newSpeed>=1)
        {
           easeInTimeY = maxEaseInTimeY;
        }
        ySpeed = newSpeed;
        Debug.Log("NewOffsetY: "+newTargetY);
    }


    public void ResetOffsetY()
    {
         NewOffsetY(startingTargetY, ySpeed, maxEaseInTimeY);
    }
    
    /// <summary>
    /// Lerps by ySpeed, and during the ease-in scales the step by elapsed / maxEaseInTimeY. For
    /// example, offset 0, target 2 and ySpeed 0.1 give 0.2, and 1.5 s into a 3 s ease the step is
    /// halved to 0.1.
    /// </summary>
    void UpdateY()
    {
        
        float newValue = Mathf.Lerp(currentOffsetY, targetY, ySpeed);
        

         easeInTimeY += Time.deltaTime;
        if(easeInTimeY<maxEaseInTimeY)
        {
            float offsetStep = (newValue-currentOffsetY);
            float easeInRatio = easeInTimeY/maxEaseInTimeY;
            offsetStep*=easeInRatio;
            currentOffsetY +=offsetStep;
        }
        else
        {
             currentOffsetY= newValue;
        }
       
    }

    public void SnapToTarget()
    {

        if (myPlayer != null && followTarget!=null)
        {
                SnapToTargetPos(myPlayer.transform.position);
        }

    }

    /// <summary>
    /// Places the camera at once, clamped and keeping its z. oldPos follows, so moveDiff holds the
    /// whole jump. In auto-scroll mode it recentres followTarget locally and, when scrolling right,
    /// destroys every enemy whose x is left of the camera's centre.
    /// </summary>
    public void SnapToTargetPos(Vector3 snapPos)
    {
        Vector3 targetCamPos = snapPos;
        targetCamPos.x = Mathf.Clamp (targetCamPos.x, min.x, max.x);
        targetCamPos.y = Mathf.Clamp (targetCamPos.y, min.y, max.y);
        targetCamPos.z = oldPos.z;
        transform.position = targetCamPos;

        moveDiff = transform.position - oldPos;
        oldPos = transform.position;


        Debug.Log(" SnapToTargetPos "+snapPos);
        if(autoScrollXSpeed!=0f)
        {
            if(followTarget!=null)
            {
                followTarget.transform.localPosition=Vector3.zero;
            }
            
            if (autoScrollXSpeed > 0f)
            {
                
                EnemyBase[] allEnemies = GameObject.FindObjectsOfType<EnemyBase>();
                for (int i = 0; i < allEnemies.Length; i++)
                {
                    if (allEnemies[i].transform.position.x < transform.position.x)
                    {
                        Destroy(allEnemies[i].gameObject);
                    }
                }
            }
        }
    }


    public void SetFollowX(GameObject newObj)
    {
        followVolumeX = newObj;
    }

    /// <summary>
    /// Clears only if the leaving object is still the lock, so leaving an older overlapping volume
    /// keeps the newer one.
    /// </summary>
    public void ClearFollowX(GameObject newObj)
    {
        if(newObj == followVolumeX)
        {
        followVolumeX =null;
        }
    }

    public void SetFollowY(GameObject newObj)
    {
        followVolumeY = newObj;
    }

    public void ClearFollowY(GameObject newObj)
    {
        if(newObj == followVolumeY)
       { 
            followVolumeY =null;
        }
    }

    /// <summary>
    /// Sets the held height directly.
    /// </summary>
    public void  SetFollowY(float yValue)
    {
        lastFollowY = yValue;
    }

    void LateUpdate()
    {


        // Auto-scroll ignores the target and the clamping, and calls UpdatePosByCamera on the
        // player each frame.
        if (autoScrollXSpeed != 0f)
        {
            transform.position += new Vector3(autoScrollXSpeed * Time.deltaTime, 0f, 0f);

            oldPos = transform.position;
            myPlayer.UpdatePosByCamera(10f);
        }
        else if (followTarget != null)
        {
            UpdateY();
            Vector3 targetCamPos = followTarget.transform.position + offset+lookAhead;
            targetCamPos.x = Mathf.Clamp(targetCamPos.x, min.x, max.x);
            if (followVolumeX != null)
            {
                targetCamPos.x = followVolumeX.transform.position.x;
            }
            targetCamPos.y = Mathf.Clamp(targetCamPos.y, min.y, max.y);

            if (followVolumeY != null)
            {
                targetCamPos.y= followVolumeY.transform.position.y;
               
            }
            targetCamPos.z = oldPos.z;

            // For example, with the height held at 4, a jump to 6 keeps 4. Falling to 2.5, which
            // is below 3, makes the camera follow down.
            if(myPlayer.IsGrounded() || myPlayer.Climbing() || targetCamPos.y<lastFollowY-1f)
            {
             lastFollowY = targetCamPos.y;
            }
            else
            {
                targetCamPos.y = lastFollowY;
            }

            // The eased offset is added after the hold, so it moves the camera even while the
            // player is airborne.
            targetCamPos.y +=currentOffsetY;
            // Closes smoothing × deltaTime of the gap per frame, about 0.08 at 5 and 60 fps.
            transform.position = Vector3.Lerp (transform.position, targetCamPos, smoothing * Time.deltaTime);

            moveDiff = transform.position - oldPos;
            oldPos = transform.position;
        }
    }
}

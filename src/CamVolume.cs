/*
 * A trigger zone that, while the Player-tagged object is inside, makes CameraFollow lock its x
 * and/or y to followObj, which is this object unless set. It can also change the eased y offset,
 * the camera zoom and a HUD object's position. On exit it unlocks an axis only if its followObj is
 * still the one registered there, and it resets the offset. Zoom and HUD position are left as they
 * are.
 */
using UnityEngine;

public class CamVolume : MonoBehaviour
{
    public GameObject followObj;
    public bool followX=true;
    public bool followY=true;

    public bool setOffsetY=false;
    public float offsetY;

    public bool updateZoom=false;
    public float newZoom=5.5f;

     public bool setHudPos=false;
    public float newHudX = 0f;
    public float newHudY = 0f;
    public GameObject hudObj=null;
   
   
    void Start()
    {
        if (followObj == null)
        {
            followObj = this.gameObject;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if(followX)
            {
                // Each call looks up CameraFollow on the main camera. A later volume's Set
                // replaces an earlier one.
                Camera.main.gameObject.GetComponent<CameraFollow>().SetFollowX(followObj);
            }
            if(followY)
            {
                Camera.main.gameObject.GetComponent<CameraFollow>().SetFollowY(followObj);
            }

            if (setOffsetY)
            {
                Camera.main.gameObject.GetComponent<CameraFollow>().NewOffsetY(offsetY);
            }
            if(updateZoom)
            {
                // Sets orthographicSize directly, with no easing.
                Camera.main.orthographicSize = newZoom;
            }

            if(setHudPos)
            {
                 hudObj.transform.localPosition = new Vector3( newHudX,newHudY, hudObj.transform.localPosition.z);
            }
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
         if (collision.gameObject.CompareTag("Player"))
        {
            if(followX)
            {
                Camera.main.gameObject.GetComponent<CameraFollow>().ClearFollowX(followObj);
            }
            if(followY)
            {
                Camera.main.gameObject.GetComponent<CameraFollow>().ClearFollowY(followObj);
            }

            if(setOffsetY)
            {
               Camera.main.gameObject.GetComponent<CameraFollow>().ResetOffsetY();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

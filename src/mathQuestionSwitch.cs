/*
 * Acts as an answer slot for a carried object. When a player carrying answerObj touches it, the
 * object is taken from the player, a correct sound plays, and the object is pulled to answerObjPos
 * over about a second. After that, the object and this switch are disabled and numberElevator
 * starts moving. Carrying anything else only plays the wrong-answer sound.
 */
using UnityEngine;

public class MathQuestionSwitch : MonoBehaviour
{
    enum STATES { WAIT, CHECK_ANSWER};

    public GameObject answerObj;
    public GameObject answerObjPos;

    public NumberElevator numberElevator;

    STATES currentState;
    float currentStateTime;


    // Start is called before the first frame update
    void Start()
    {

    }

    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTime = 0;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (currentState == STATES.WAIT)
        {
            if (collision.CompareTag(PlayerBase.playerTag))
            {
                PlayerBase playerBase = collision.gameObject.GetComponent<PlayerBase>();

                if (playerBase.GetCarryObj().gameObject == answerObj)
                {
                    playerBase.ClearCarryObj();

                    // got it
                    SoundManager.staticThis.PlaySound(SoundManager.staticThis.answerCorrect);
                    SetState(STATES.CHECK_ANSWER);
                }
                else
                {
                    SoundManager.staticThis.PlaySound(SoundManager.staticThis.answerInCorrect);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        currentStateTime += Time.deltaTime;

        switch (currentState)
        {
            case STATES.CHECK_ANSWER:
                {
                    float moveTime = 1f;

                    float moveProgress = currentStateTime / moveTime;

                    // Lerping from the current position by a growing fraction closes in faster
                    // than a straight line and lands exactly on the target once the fraction
                    // reaches 1.
                    answerObj.transform.position = Vector3.Lerp(answerObj.transform.position, answerObjPos.transform.position, moveProgress);

                    // The extra 0.1 s holds the object at its target before hiding it. Disabling
                    // this object stops Update, so the elevator is switched on only once.
                    if(currentStateTime > moveTime + 0.1f)
                    {
                        answerObj.gameObject.SetActive(false);

                        gameObject.SetActive(false);

                        numberElevator.TurnOnMoving();
                    }
                }
                break;
        }
    }
}

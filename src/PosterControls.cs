/*
 * Switches a poster between its keyboard and controller artwork using one static flag,
 * controllerActive, which other code can also change through CheckControllerType. Start and Update
 * show controllerGroup when the flag is true and keyboardGroup otherwise. Update then watches
 * input: typed text or an arrow key switches to keyboard, while a Rewired system-player horizontal
 * axis past 0.5, Jump or Interact switches to controller.
 */
using UnityEngine;
using Rewired;

public class PosterControls : MonoBehaviour
{
    public GameObject keyboardGroup;
    public GameObject controllerGroup;
    static public bool controllerActive;
	// Use this for initialization
	void Start ()
	{ 
        ToggleController(controllerActive);
    }

    /// <summary>
    /// Sets the shared flag from Unity input. A mouse click or keyboard input picks keyboard, and a
    /// Vertical axis beyond 0.5 in either direction picks controller; with no input the flag keeps
    /// its value.
    /// </summary>
    static public void CheckControllerType()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            controllerActive = false;
        }
        else if (Input.inputString != "" || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
        {
            controllerActive = false;
        }
        else if (Mathf.Abs(Input.GetAxis("Vertical")) > 0.5f)
        {
            controllerActive = true;
        }
    }

    private void ToggleController(bool value)
    {
        controllerGroup.SetActive(value);
        keyboardGroup.SetActive(!value);
        Debug.Log(" ToggleController " + value.ToString());
    }

    // Update is called once per frame
    void Update ()
    {
        // A menu's CheckControllerType may have changed the shared mode: the shown group follows it.
        if (controllerGroup.activeSelf != controllerActive)
        {
            ToggleController(controllerActive);
        }

		if(controllerActive)
        {
            if (Input.inputString != "" || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
            {
                controllerActive = false;
                ToggleController(controllerActive);
            }
        }
        else if (Input.inputString == "" && !Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow))
        {
            // Controller input is checked only on frames with no keyboard input, so pressing both
            // keeps the keyboard art.
            bool goActive = false;
            if (Mathf.Abs(ReInput.players.GetSystemPlayer().GetAxis("Horizontal")) > 0.5f)
            {
                goActive = true;
            }
            else if (ReInput.players.GetSystemPlayer().GetButtonDown("Jump"))
            {
                goActive = true;
            }

            if (ReInput.players.GetSystemPlayer().GetButtonDown("Interact"))
            {
                goActive = true;
            }

            if (goActive)
            {
                controllerActive = true;
                ToggleController(controllerActive);
            }
        }
	}
}

/*
 * Shows and hides its own GameObject as a text box. It writes page text to storyTextUI when that
 * is set and otherwise to the world-space storyText, and it toggles an optional audio icon.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerTextBox : MonoBehaviour
{
	public TextMeshProUGUI storyTextUI;
	public TextMeshPro storyText;
	public Image audioImage;

	void Awake ()
	{
		
	}

	void Start ()
	{
		
	}

	public void TurnOn()
	{
        this.gameObject.SetActive(true);
    }

	/// <summary>
	/// Activates the object first and then sets the text; NextPage does the same write without
	/// changing visibility.
	/// </summary>
	public void TurnOn(string newText)
	{
		this.gameObject.SetActive(true);
		if (storyTextUI != null)
		{
			storyTextUI.text = newText;
		}
		else
		{
			storyText.text = newText;
		}
	}

	public void HasAudio(bool audioOn)
	{
		if (audioImage != null)
		{
			audioImage.gameObject.SetActive(audioOn);
		}
	}

	public void NextPage(string newText)
	{
		if (storyTextUI != null)
		{
			storyTextUI.text = newText;
		}
		else
		{
			storyText.text = newText;
		}
	}

	public void TurnOff()
	{
		this.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}

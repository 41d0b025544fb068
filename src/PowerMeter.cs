/*
 * Draws a power bar by scaling frontBar's x by powerTotal over powerTotalMax. UpdatePower stores a
 * new total, Update redraws every frame, and the instance is reachable through staticThis once
 * Start has run.
 */
using UnityEngine;

public class PowerMeter : MonoBehaviour
{
	public GameObject frontBar;
	public int powerTotalMax = 100;
	public int powerTotal = 0;
	static public PowerMeter staticThis;

	void Start()
	{
		staticThis = this;
	}

	public void UpdatePower(int newPower)
	{
		powerTotal = newPower;
		UpdateBar();
	}

	void UpdateBar()
	{
		// Example: a powerTotal of 25 with a maximum of 100 gives an x scale of 0.25.
		float scaleAmount = (float)powerTotal / (float)powerTotalMax;
		frontBar.transform.localScale = new Vector3(scaleAmount, frontBar.transform.localScale.y, frontBar.transform.localScale.z);
		
		if (frontBar.transform.localScale.x >= 0f)
		{
			frontBar.GetComponent<SpriteRenderer>().color = Color.yellow;
		}
		else
		{
			frontBar.GetComponent<SpriteRenderer>().color = Color.grey;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	    UpdateBar();
	}
}

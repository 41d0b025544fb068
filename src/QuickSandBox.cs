/*
 * A trigger that, on each frame a PlayerBase stays inside, passes it the top edge of this box
 * collider, read once at Start.
 */
using UnityEngine;

public class QuickSandBox : MonoBehaviour
{
	float topY;

	void Start ()
	{
		BoxCollider2D box = this.GetComponent<BoxCollider2D>();
		topY = box.bounds.max.y;
	}

	void OnTriggerStay2D(Collider2D collision)
	{
		if (collision.gameObject.GetComponent<PlayerBase>())
		{
			collision.gameObject.GetComponent<PlayerBase>().TouchQuickSand(topY);
		}
	}
}

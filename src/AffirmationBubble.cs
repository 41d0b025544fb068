using UnityEngine;

/// <summary>
/// The bubble LondonPlayer holds and hides at Start.
/// </summary>
public class AffirmationBubble : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// The meter object LondonPlayer holds.
/// </summary>
public class SwingMeter : MonoBehaviour
{
}

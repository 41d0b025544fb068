using UnityEngine;

/// <summary>
/// The HUD's key slot; locked doors check whether greenKeyObj is active.
/// </summary>
public class ItemHUD : MonoBehaviour
{
    public static ItemHUD staticThis;

    public GameObject greenKeyObj;

    void Awake()
    {
        staticThis = this;
    }

    public void GetGreenKey()
    {
        greenKeyObj.SetActive(true);
    }

    public void UseGreenKey()
    {
        greenKeyObj.SetActive(false);
    }
}

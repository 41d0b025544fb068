/*
 * Scales a bar's x to currentTotal / totalMax every frame and on each UpdateNum. Awake sets a
 * static reference for other code.
 */
using UnityEngine;

public class CooldownBar : MonoBehaviour
{
    public float totalMax = 100;
    public GameObject frontBar;
    public float currentTotal;

    public static CooldownBar staticThis;
    private void Awake()
    {
        staticThis = this;
    }

    public void SetupNum(float newMax)
    {
        totalMax = newMax;
    }
    public void UpdateNum(float newNum)
    {
        currentTotal = newNum;
        UpdateBar();
    }

    void UpdateBar()
    {
        // 25 of 100 gives an x scale of 0.25; the ratio is not clamped.
        float percent = currentTotal / totalMax;

        frontBar.transform.localScale = new Vector3(percent,
            frontBar.transform.localScale.y,
            frontBar.transform.localScale.z);
    }
    void Update()
    {
        UpdateBar();
    }
}

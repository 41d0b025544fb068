using UnityEngine;

/// <summary>
/// The player's health bar and the face beside it; the super sad face replaces the health faces
/// while superSad is set.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public static HealthBar staticThis;

    public GameObject frontBar;
    /// <summary>
    /// Index 0 is the face for the lowest health, the last one the face for full health.
    /// </summary>
    public GameObject[] healthFaces;
    public GameObject superSadFace;
    public bool superSad;

    void Awake()
    {
        staticThis = this;
    }

    void Start()
    {
        UpdateFacesForced();
    }

    /// <summary>
    /// LondonPlayer sets superSad without a redraw, so the faces follow the flag here.
    /// </summary>
    void Update()
    {
        if (superSadFace.activeSelf != superSad)
        {
            UpdateFacesForced();
        }
    }

    public void UpdateHealth(int health)
    {
        frontBar.transform.localScale = new Vector3(health / (float)PlayerBase.staticThis.healthMax, frontBar.transform.localScale.y, frontBar.transform.localScale.z);
        UpdateFacesForced();
    }

    /// <summary>
    /// The faces split the health range evenly: with 4 faces, below 25% shows face 0 and full
    /// health shows face 3.
    /// </summary>
    public void UpdateFacesForced()
    {
        superSadFace.SetActive(superSad);

        float fraction = PlayerBase.staticThis.health / (float)PlayerBase.staticThis.healthMax;
        int faceIndex = Mathf.Min(healthFaces.Length - 1, (int)(fraction * healthFaces.Length));
        for (int i = 0; i < healthFaces.Length; i++)
        {
            healthFaces[i].SetActive(!superSad && i == faceIndex);
        }
    }
}

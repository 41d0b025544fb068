/*
 * Fires letter shots from a hand at an irregular rhythm while its owner has switched it on with
 * TurnOn and off with TurnOff. After every shot, the wait until the next one is redrawn from a
 * sine wave.
 */
using UnityEngine;

public class TaylorSisterHandShooter : MonoBehaviour
{
    public float shootTimeMax = 3.0f;
    public float shootTimeMaxSpeed = 5.0f;
    private float shootTimer = 0;

    public float throwX = -1;
    private float throwY = 1;
    public float throwSpeed = 8.0f;

    private float timeMax;
    private float sineTime;
    public bool shootingActive;

    public GameObject myOwner;

    public LetterShot prefabShot;

    // Start is called before the first frame update
    void Start()
    {
        // Because shootTimer starts at 0, the first shot comes a full shootTimeMax after shooting
        // begins.
        timeMax = shootTimeMax;
    }

    void ShootLetter()
    {
        LetterShot shot = Instantiate<LetterShot>(prefabShot, this.transform.position, Quaternion.identity);

        if (shot != null)
        {
            shot.transform.parent = myOwner.transform.parent;
            // The shot is parented to the owner's parent rather than to the moving hand. Its x
            // speed is random between -throwX and throwX, its y is fixed, and both are scaled by
            // throwSpeed.
            shot.ShotStart(throwSpeed * new Vector2(Random.Range(-throwX, throwX), throwY), this.gameObject);
        }
    }

    void UpdateShot()
    {
        sineTime += shootTimeMaxSpeed * Time.deltaTime;
        shootTimer += Time.deltaTime;
        if (shootTimer >= timeMax)
        {
            // The next interval spans 0.05 to shootTimeMax + 0.05. With shootTimeMax at 3 and
            // sineTime at π/6, it is 3·0.5 + 0.05 = 1.55 s.
            timeMax = shootTimeMax * Mathf.Abs(Mathf.Sin(sineTime)) + 0.05f;
            shootTimer = 0;
            ShootLetter();
        }
    }

    public void TurnOn()
    {
        shootingActive = true;
    }

    public void TurnOff()
    {
        shootingActive = false;
    }

    void Update()
    {
        if (shootingActive)
        {
            UpdateShot();
        }
    }
}

using UnityEngine;

/// <summary>
/// Player who throws a homing book. The action throws it only while the player has it; catching
/// the book gives it back.
/// </summary>
public class TaylorPlayer : PlayerBase
{
    public ShotBoomerang bookPrefab;
    public Vector3 bookOffset = new Vector3(0f, 0.75f, 0f);
    /// <summary>
    /// The book spawns this far out on the facing side, so it does not touch the player at once.
    /// </summary>
    public float throwClearX = 1f;

    bool hasBook = true;

    public override void ProcessAction()
    {
        if (actionPressed && hasBook && !inBackgroundHiding)
        {
            float dir = playerArt.transform.localScale.x < 0 ? -1f : 1f;
            ShotBoomerang book = Instantiate(bookPrefab, transform.position + bookOffset + new Vector3(dir * throwClearX, 0f, 0f), Quaternion.identity);
            book.ShotStart(dir, gameObject);
            book.StartBoomerang(this, bookOffset);
            hasBook = false;
        }
    }

    public void GrabbedBook()
    {
        hasBook = true;
    }
}

using UnityEngine;

/// <summary>
/// Player who throws a homing book. The action throws it only while no book of hers is out:
/// catching the book gives it back, and so does its end against a wall or at its lifetime.
/// </summary>
public class TaylorPlayer : PlayerBase
{
    public ShotBoomerang bookPrefab;
    public Vector3 bookOffset = new Vector3(0f, 0.75f, 0f);
    /// <summary>
    /// The book spawns this far out on the facing side, so it does not touch the player at once.
    /// </summary>
    public float throwClearX = 1f;

    ShotBoomerang thrownBook;

    public override void ProcessAction()
    {
        if (actionPressed && thrownBook == null && !inBackgroundHiding)
        {
            float dir = playerArt.transform.localScale.x < 0 ? -1f : 1f;
            thrownBook = Instantiate(bookPrefab, transform.position + bookOffset + new Vector3(dir * throwClearX, 0f, 0f), Quaternion.identity);
            thrownBook.ShotStart(dir, gameObject);
            thrownBook.StartBoomerang(this, bookOffset);
        }
    }

    public void GrabbedBook()
    {
        thrownBook = null;
    }
}

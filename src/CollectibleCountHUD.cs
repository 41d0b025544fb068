/*
 * Shows one icon per collectible in the scene and lights them in order as they are found. Start
 * counts the objects with the collectible tag and clones the hidden on and off prefabs into a row.
 * Only the off row is left visible. FoundOne reveals the next icon and bumps the count that
 * CollectibleCount and FoundAll read.
 */
using UnityEngine;


public class CollectibleCountHUD : MonoBehaviour
{
    public float iconSpacingX = 0.35f;
    int collectibleFound;
    int collectibleTotal;
    SpriteRenderer[] showIcons;
    SpriteRenderer[] showIconsOff;

    public SpriteRenderer iconPrefab;
    public SpriteRenderer iconPrefabOff;

    public static CollectibleCountHUD staticThis;

    void Start()
    {
        Debug.Log(" Start " + this);

        staticThis = this;
        // The total is fixed here, from the tagged objects active at Start.
        GameObject[] allObjs = GameObject.FindGameObjectsWithTag(CollectibleObj.collectibleTag);

        collectibleTotal = allObjs.Length;

        showIcons = new SpriteRenderer[collectibleTotal];

        if (iconPrefab != null)
        {
            iconPrefab.gameObject.SetActive(false);

            for (int i = 0; i < showIcons.Length; i++)
            {
                showIcons[i] = Instantiate(iconPrefab, this.transform);
                // Icon i sits i * iconSpacingX to the right, so the third icon is 0.7 across with
                // the default spacing.
                showIcons[i].transform.position = transform.position
                    + new Vector3(i * iconSpacingX, 0, 0);
            }
        }

        if (iconPrefabOff != null)
        {
            showIconsOff = new SpriteRenderer[collectibleTotal];
            iconPrefabOff.gameObject.SetActive(false);

            for (int i = 0; i < showIconsOff.Length; i++)
            {
                showIconsOff[i] = Instantiate(iconPrefabOff, this.transform);
                showIconsOff[i].transform.position = transform.position
                    + new Vector3(i * iconSpacingX, 0, 0);

                ToggleIcon(i, false);
            }
        }
    }
    
    /// <summary>
    /// Both rows share an index, so lighting an icon hides the off icon at the same spot.
    /// </summary>
    void ToggleIcon(int index, bool value)
    {
        if (showIcons[index] != null)
        {
            showIcons[index].gameObject.SetActive(value);
        }

        if(showIconsOff != null && index < showIconsOff.Length)
        {
            showIconsOff[index].gameObject.SetActive(!value);

        }
    }

    void TurnIconOff(SpriteRenderer newSprite)
    {
    }
    void TurnIconOn(SpriteRenderer newSprite)
    {
    }

    public int CollectibleCount()
    {
        return collectibleFound;
    }
    public bool FoundAll()
    {
        return collectibleFound >= collectibleTotal;
    }
    public void FoundOne()
    {
        // The icon is toggled at the old count before incrementing, so the first find lights icon
        // 0.
        ToggleIcon(collectibleFound, true);
        collectibleFound++;
    }
    void Update()
    {
        
    }
}

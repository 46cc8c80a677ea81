/*
 * Turns on one numbered house under the Render child and reveals that house's upgrade items, which
 * are the children of its Upgrade object. Items are shown all at once or up to a count, and
 * Upgrade pops a single item in with a DOTween scale. Show must run before Upgrade or
 * GetHouseItemNum, because it sets the cached house and house_items.
 */
using DG.Tweening;
using UnityEngine;


public class HomeManager : Singleton<HomeManager>
{
    Transform house;
    Transform house_items;

    public void Init()
    {
    }

    /// <summary>
    /// id is a child index under Upgrade. The item is scaled up from zero to its own scale with an
    /// overshooting ease.
    /// </summary>
    public void Upgrade(int id)
    {
        Transform target = house_items.GetChild(id);
        Vector3 originScale = target.localScale;
        target.gameObject.SetActive(true);
        target.localScale = Vector3.zero;
        target.DOScale(originScale, 0.3f).SetEase(Ease.OutBack);
    }

    public void Show(int house_id, int current_item_id)
    {
        transform.Find("Render").gameObject.SetActive(true);
        house = transform.Find("Render/house" + house_id);
        house.gameObject.SetActive(true);
        house_items = house.Find("Upgrade");

        //Show unlocked items
        if (current_item_id == 100)
        {
            foreach (Transform child in house_items)
            {
                child.gameObject.SetActive(true);
            }
            return;
        }

        foreach (Transform child in house_items)
        {
            child.gameObject.SetActive(false);
        }

        // Turns on the first current_item_id children, so 3 turns on children 0, 1 and 2. The
        // count must not exceed childCount, except for the value 100 handled above.
        for (int index = 0; index < current_item_id; index++)
        {
            house_items.GetChild(index).gameObject.SetActive(true);
        }
    }

    public int GetHouseItemNum()
    {
        return house_items.childCount;
    }

    /// <summary>
    /// Turns off every Render child whose name contains "house" and leaves the other children as
    /// they are.
    /// </summary>
    public void HideHouse()
    {
        foreach (Transform child in transform.Find("Render"))
        {
            if (child.name.Contains("house"))
            {
                child.gameObject.SetActive(false);
            }
        }
    }


    public void Hide()
    {
        HideHouse();

        transform.Find("Render").gameObject.SetActive(false);
    }
}

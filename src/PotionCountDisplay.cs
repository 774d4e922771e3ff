/*
 * Shows potions as a row of child images: the first count are white and the rest black. The icon
 * that just filled or emptied gets a short punch-scale tween. The images are gathered lazily on
 * the first SetPotionCount, which also limits the visible icons to three.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PotionCountDisplay : MonoBehaviour
{
    Image[] potions;
    int currentPotion;

    void Initialize()
    {
        // Passing true includes inactive children, so icons hidden by SetPotionMaxCount stay in
        // the array.
        potions = GetComponentsInChildren<Image>(true);
        SetPotionMaxCount(3);
    }

    public void SetPotionCount(int newCount)
    {
        if (potions == null)
        {
            Initialize();
        }
        SetPotionColors(newCount);

        // Colors are applied even when the count is unchanged.
        if (newCount == currentPotion) { return; }
        if (newCount > currentPotion)
        {
            // Copied to a local so the completion callback keeps this index after currentPotion is
            // overwritten below. Going from 1 to 2, for example, punches potions[1].
            int punchedIndex = currentPotion;
            // DOKill(true) completes any running tween first, so a new punch starts from normal
            // scale.
            potions[punchedIndex].transform.DOKill(true);
            potions[punchedIndex].transform.DOPunchScale(2f * Vector3.one, 0.25f, 1, 0.2f).OnComplete(delegate
           {
               potions[punchedIndex].transform.localScale = Vector3.one;
           });
        }
        else if (newCount < currentPotion)
        {
            // Going from 2 to 1 punches potions[1], the icon that just emptied.
            potions[newCount].transform.DOKill(true);
            potions[newCount].transform.DOPunchScale(2f * Vector3.one, 0.25f, 1, 0.2f).OnComplete(delegate
            {
                potions[newCount].transform.localScale = Vector3.one;
            });
        }
        currentPotion = newCount;
    }

    public void SetPotionMaxCount(int newCount)
    {
        // Relies on potions having already been filled by Initialize.
        for (int i = 0; i < potions.Length; i++)
        {
            if (i < newCount)
            {
                potions[i].gameObject.SetActive(true);
            }
            else
            {
                potions[i].gameObject.SetActive(false);
            }
        }
    }

    void SetPotionColors(int newCount)
    {
        for (int i = 0; i < potions.Length; i++)
        {
            if (i < newCount)
            {
                potions[i].GetComponent<Image>().color = Color.white;
            }
            else
            {
                potions[i].GetComponent<Image>().color = Color.black;
            }
        }
    }
}

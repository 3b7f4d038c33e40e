/*
 * Moves an item into the next free slot of a grid built from this object's children and counts the
 * arrival. On the way, the item hops along a sine arc in z. The slot comes from the child count
 * after the item is parented here, with Size slots per line in the chosen direction. While moving,
 * items spin depending on the achievement manager's enemy count, and shields and soldiers get
 * per-type tweaks. CallMoveStack starts the coroutine for callers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillStacks : MonoBehaviour {

    public StackDirection Direction;
    public enum StackDirection {
        Horizontal,
        Vertical
    }
    public int KillCount;
    [Range(0, 3)]
    public float Speed;
    [Range(0, 0.2f)]
    public float SlotDistance;
    [Range(1, 10)]
    public int Size;
    [Range(0,1)]
    public float EndScale;
    public bool DestroyOnReach;

    public IEnumerator MoveStack(Transform item, float jumpHeight)
    {
        yield return new WaitForSeconds(0.05f);
        // The divisor is negative, so the arc bulges toward negative z; a height of 10 becomes
        // -0.2.
        jumpHeight /= -50;
        // The item counts in childCount from here on, so the slot maths below uses childCount - 1
        // as its zero-based index.
        item.parent = this.transform;
        item.SetAsFirstSibling();
        float targetX = 0, targetY = 0;
        switch (Direction)
        {
            case StackDirection.Horizontal:
                // Horizontal, with n = childCount - 1: the column is n % Size and the row is n /
                // Size, giving x = column * SlotDistance and y = row * SlotDistance. Size 4 and n
                // = 6 give x = 2 * SlotDistance and y = SlotDistance.
                targetX = (transform.childCount - 1) % Size * SlotDistance;
                targetY = -(((transform.childCount - 1) % Size - (transform.childCount - 1)) / Size) * SlotDistance;
                break;
            case StackDirection.Vertical:
                // Vertical swaps the axes and the signs: Size 4 and n = 6 give x = -SlotDistance
                // and y = -2 * SlotDistance.
                targetX = ((transform.childCount - 1) % Size - (transform.childCount - 1)) / Size * SlotDistance;
                targetY = -((transform.childCount - 1) % Size) * SlotDistance;
                break;
            default:
                break;
        }
        Vector2 target = new Vector2(targetX, targetY);
        Vector3 startScale = item.localScale;
        float totalDistance = Vector2.Distance(item.localPosition, target);
        // Only x and y are compared. MoveTowards lands exactly on the target, which ends the loop.
        while (new Vector2(item.transform.localPosition.x, item.transform.localPosition.y) != target)
        {
            float distance = totalDistance - Vector2.Distance(item.localPosition, target);
            // Progress runs from 0 to 1, so z is 0 at both ends and reaches jumpHeight halfway.
            float z = Mathf.Sin(distance / totalDistance * Mathf.PI) * jumpHeight;
            // Speed is in local units per second.
            item.localPosition = Vector3.MoveTowards(item.localPosition, new Vector3(target.x, target.y, z), Time.deltaTime * Speed);
            // An enemy count of 3 spins the item one way around x, and 4 or more spins it the
            // other way; lower counts leave its rotation alone.
            if(AchievementManager.enemyCount == 3)
            {
                item.transform.eulerAngles = new Vector3(Time.time * 850f, 0, 0);
            }
            
            if (AchievementManager.enemyCount >= 4)
            {
                item.transform.eulerAngles = new Vector3(Time.time * -850f, 0, 0);
            }

                if (item.name == "Shield")
            {
                    // The shield swells towards 1.05 times the scale it started the move with.
                    item.localScale = Vector3.Lerp(item.localScale, startScale * 1.05f, Time.deltaTime * 10);
                    GameObject shieldBase = item.transform.Find("ShieldBase").gameObject;
                    shieldBase.SetActive(false);
            }
            if (item.name == "OrangeSoldier" || item.name == "BlueSoldier" || item.name == "YellowSoldier" || item.name == "RedSoldier")
            {
                GameObject shadow = item.transform.Find("Shadow").gameObject;
                shadow.SetActive(false);
            }

            yield return 0;
        }
        // Flattens z back to 0, since the loop only checks x and y.
        item.localPosition = new Vector3(target.x, target.y, 0);
        // An EndScale of 0 keeps the item's current scale.
        if (EndScale > 0)
        {
            item.localScale = new Vector3(EndScale, EndScale, EndScale);
        }
        // KillCount grows before any destroy, so destroyed items still count.
        KillCount += 1;
        if (DestroyOnReach)
        {
            Destroy(item.gameObject);
        }
    }

    public void CallMoveStack(Transform item, float height)
    {
        StartCoroutine(MoveStack(item, height));
    }
}

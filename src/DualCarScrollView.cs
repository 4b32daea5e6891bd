/*
 * Lays out the car list two to a column. Slot 0 (random) and slot 1 share the first column, slots
 * 2 and 3 the next, and so on. In horizontal mode the odd slot sits 50 units lower in y. Loading,
 * sorting and item creation come from CarScrollView; this class replaces the positioning and the
 * scroll range, and adds Select, which scrolls to a given car and pre-selects its item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DualCarScrollView : CarScrollView
{
    #region Create ScrollViewList
    public override void CreateList()
    {
        // Destroys the previously spawned item objects before the base rebuild clears the cache,
        // so old items do not stay under this view.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        base.CreateList();
    }
    #endregion

    #region ScrollView implementation
    public void Select(CarContentInfoScriptable info)
    {
        int index = -1;
        for (int i = 0; i < _cars.Count; i++)
        {
            if (_cars[i].ID == info.ID)
            {
                index = i;
                break;
            }
        }

        // Scrolls to half the car's list position: a car at list position 5 gives GoToItem(2), and
        // its item in slot 6 is then pre-selected.
        GoToItem(index / 2);

        // Slot index is the list position plus one because of the random slot.
        DualCarSelectionScrollViewItem item = ObjectAtIndex(index + 1, true).GetComponent<DualCarSelectionScrollViewItem>();
        item.PreSelect();
    }

    public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
    {
        GameObject obj;
        try
        {
            obj = _itemCache[index];
            CarSelectionScrollViewItem item = obj.GetComponent<CarSelectionScrollViewItem>();
            //Check if player unlocked this car
            if (item.isLocked && PlayerDataManager.Instance.PlayerData.openCarIds.Contains(item.objectId))
            {
                item.infobuttonObj.SetActive(false);
                item.nameObj.SetActive(true);
                item.imageObj.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            }
        }
        catch (KeyNotFoundException)
        {
            obj = null;
        }

        if (obj == null && loadIfNotInCache)
        {
            obj = CreateCarScrollViewItem(playerIndex == 1, index == 0 ? null : _cars[index - 1]);
            _itemCache[index] = obj;
        }

        return obj;
    }

    protected override void UpdateItemPositions()
    {
        if (!repeating)
        {
            // Without wrapping, the position is clamped to the range from 0 to the full length
            // plus two springs.
            _currentPosition = Mathf.Max(Mathf.Min(_currentPosition, _fullScrollingLength + _springLength * 2), 0);
        }
        // Factor grows on each odd slot, so slots 0 to 4 give 0, 1, 1, 2, 2; in horizontal mode
        // the odd-slot shift below then gives the column.
        int Factor = 0;
        for (int i = 0; i < this.itemCount; ++i)
        {
            Factor += i % 2;
            float basePosition = (Factor) * distanceBetweenItems + _springLength;
            float position = basePosition - _currentPosition;

            if (repeating)
            {
                // When wrapping, an item more than half the list length away moves one full cycle
                // (the length plus one spacing) to the other side.
                if (position > _fullScrollingLength * 0.5f)
                {
                    position -= _fullScrollingLength + distanceBetweenItems;
                }
                else if (position < -_fullScrollingLength * 0.5f)
                {
                    position += _fullScrollingLength + distanceBetweenItems;
                }
            }

            float dist = Mathf.Abs(position);
            if (dist <= distanceItemVisible)
            {
                float scale;

                GameObject item = ObjectAtIndex(i, true);
                if (item.transform.parent == null || item.activeSelf == false)
                {
                    item.transform.SetParent(transform);
                    item.SetActive(true);
                }

                // Scale is 1 within scalingMinDistance and falls linearly to minObjectScale at
                // scalingMaxDistance, then stays there. With min 100, max 300, minObjectScale 0.5
                // and dist 200: 0.5 + (1 - 100/200) × 0.5 = 0.75.
                if (dist < scalingMaxDistance)
                {
                    // Calculate scale factor
                    if (dist > scalingMinDistance)
                    {
                        float minRelatedDist = dist - scalingMinDistance;
                        float scalingDistance = scalingMaxDistance - scalingMinDistance;
                        if (scalingDistance <= 0)
                        {
                            scale = 1.0f;
                        }
                        else
                        {
                            scale = Mathf.Min(minObjectScale + ((1f - (minRelatedDist / scalingDistance)) * (1 - minObjectScale)), 1);
                        }
                    }
                    else
                    {
                        scale = 1;
                    }
                }
                else
                {
                    scale = minObjectScale;
                }

                // The result is multiplied by itemScaleFactor and capped at it.
                scale = Mathf.Min(scale * itemScaleFactor, itemScaleFactor);

                item.transform.localScale = new Vector3(scale, scale, item.transform.localScale.z);
                float verticalOffset = 0f;
                if (vertical)
                {
                    item.transform.localPosition = new Vector3(0, position, 1f);
                }
                else
                {
                    verticalOffset = 30;
                    // Odd slots move back one spacing and 50 units lower in y, so slot 1 lands in
                    // column 0 beside slot 0, and slot 3 in column 1 beside slot 2.
                    if (i % 2 == 1)
                    {
                        verticalOffset += -50;
                        position -= distanceBetweenItems;
                    }
                    item.transform.localPosition = new Vector3(position, verticalOffset, 1);

                }
            }
            else
            {
                // Slots out of view are looked up without being built, and only active items
                // parented here are hidden.
                GameObject item = ObjectAtIndex(i, false);

                if (item != null && item.transform.parent == transform && item.activeSelf)
                {
                    item.SetActive(false);
                    ObjectHidden(item);
                }
            }
        }
    }

    protected override void ItemCountChanged()
    {
        // The length is half of (itemCount - 1) spacings: 9 slots with spacing 200 give 800.
        // _springLength keeps whatever value it already has, because this override does not assign
        // it.
        _fullScrollingLength = (itemCount - 1) * distanceBetweenItems / 2;
        _scrollMinPosition = _springLength;
        _scrollMaxPosition = _fullScrollingLength + _springLength;
    }

    #endregion
}

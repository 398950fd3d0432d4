/*
 * Shows small icons for the station areas a prop may be placed in. The first ActiveIconsByProp
 * call builds one icon per station room whose area has a sprite. Each call then activates only the
 * icons whose area the prop allows, and UpdatePositions lays them out in a row. When the active
 * icons reach the number of mapped areas, the "all rooms" label is shown and the icons are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class RoomIconGrid : MonoBehaviour
{
    public int spacing;

    public float tooltipOffsetX;
    public float tooltipOffsetY;

    public UILabel allAreasLabel;

    private UIAtlas _atlas;
    UIAtlas.Sprite[] _iconNames;

    /// <summary>
    /// Null until the first ActiveIconsByProp call; ActivateAllIcons needs it to exist before it is
    /// called.
    /// </summary>
    private List<RoomIconArea> _iconObjects;

    //################################################
    // PRIVATE METHODS ###############################
    //################################################

    private void UpdatePositions()
    {
        // The layout treats every icon as having the first active icon's width.
        RoomIconArea[] allObjectsArray = GetActiveObjects(_iconObjects);

        if (allObjectsArray.Length >= Config.smallAreaSpriteNameMap.Count)
        {
            NGUITools.SetActive(allAreasLabel.gameObject, true);
            ActivateAllIcons(false);
        }
        else
        {
            Vector2 newPosition = Vector2.zero;
            // The row starts half a row left of zero, plus half an icon. Three icons of width 20
            // start at -30 + 10 = -20, so with spacing 4 they sit at -20, 4 and 28.
            newPosition.x = allObjectsArray.Length == 0 ? 0 : -(allObjectsArray.Length * allObjectsArray[0].Width / 2) + allObjectsArray[0].Width / 2;

            for (int i = 0; i < allObjectsArray.Length; i++)
            {
                // The cast truncates toward zero, so -12.5 becomes -12 and every position is a
                // whole number.
                int max = (int)newPosition.x;
                newPosition.x = max;

                allObjectsArray[i].transform.localPosition = newPosition;
                newPosition.x += allObjectsArray[i].Width + spacing;
            }

            NGUITools.SetActive(allAreasLabel.gameObject, false);
        }
    }

    private RoomIconArea[] GetActiveObjects(List<RoomIconArea> objects)
    {
        RoomIconArea[] objectsArray = objects.ToArray();

        return Array.FindAll(objectsArray, (obj) =>
        {
            const bool state = true;
            // activeSelf reads the icon's own flag, regardless of whether this grid's object is
            // active.
            return obj.gameObject.activeSelf == state;
        });
    }

    private void CreateIcons()
    {
        _atlas = GUIHelper.Instance.GetAtlasByName("ManagementModeAtlas");
        _iconObjects = new List<RoomIconArea>();

        // The room list is read only once, so rooms added later get no icon, while two rooms with
        // the same area each get one.
        List<StationRoom> tempList = StationRoom.AllRooms;
        Dictionary<StationRoom.Area, string> spritesMap = Config.GetSmallAreaSpriteMap();

        for (int i = 0; i < tempList.Count; ++i)
        {
            if (!spritesMap.ContainsKey(tempList[i].CurrentArea))
            {
                continue;
            }

            string spriteName = spritesMap[tempList[i].CurrentArea];

            GameObject icon = Instantiate(new GameObject(tempList[i].CurrentArea.ToString())) as GameObject;
            icon = Instantiate(new GameObject(spriteName)) as GameObject;

            icon.layer = gameObject.layer;
            icon.transform.parent = gameObject.transform;
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;

            UISprite sprite = NGUITools.AddSprite(icon, _atlas, spriteName);
            // Earlier rooms draw on top. With 5 rooms, i = 0 gets depth 9 and i = 4 gets depth 5,
            // and skipped rooms still count in i.
            sprite.depth = 4 + (tempList.Count - i);
            sprite.MakePixelPerfect();

            RoomIconArea roomIcon = icon.AddComponent<RoomIconArea>();
            roomIcon.Room = tempList[i].CurrentArea;
            // The sprite's x scale, as set by MakePixelPerfect, serves as the icon width, and its
            // full scale as the collider size.
            roomIcon.Width = sprite.transform.localScale.x;

            BoxCollider collider = icon.AddComponent<BoxCollider>();
            collider.size = sprite.transform.localScale;
            collider.center = new Vector3(0, 0, -4);

            SetTooltipData data = icon.AddComponent<SetTooltipData>();
            Vector2 offset = new Vector2(tooltipOffsetX, tooltipOffsetY);

            data.text = Language.Get(Config.GetTooltipKeyForArea(tempList[i].CurrentArea));
            data.offset = offset;

            _iconObjects.Add(roomIcon);
        }
    }

    private void CheckLabels()
    {
        if (allAreasLabel == null)
        {
            Debug.LogError("Missing label from script! Drag label to the script!");
        }

        allAreasLabel.text = Language.Get("MM_PROPSHOP_ALLROOMS");
    }

    public void ActiveIconsByProp(Prop prop)
    {
        // Props with no station grid object leave the icons as they were.
        StationGridObject stationGridObject = PrefabHolder.Instance.GetStationGridObjectById(prop.Id);
        if (stationGridObject == null)
        {
            return;
        }

        if (_iconObjects == null)
        {
            CreateIcons();
            CheckLabels();
        }

        List<StationRoom.Area> allowedAreas = stationGridObject.areas.GetAllAllowedAreas(true);

        for (int i = 0; i < _iconObjects.Count; i++)
        {
            // Every icon is switched on or off by the current prop, so a previous selection leaves
            // nothing behind.
            _iconObjects[i].gameObject.SetActive(allowedAreas.Contains(_iconObjects[i].Room));
        }

        UpdatePositions();
    }

    /// <summary>
    /// UpdatePositions uses this to hide every icon while the label is shown.
    /// </summary>
    public void ActivateAllIcons(bool state)
    {
        for (int i = 0; i < _iconObjects.Count; i++)
        {
            _iconObjects[i].gameObject.SetActive(state);
        }
    }
}

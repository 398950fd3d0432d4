/*
 * Plain record of a water supply, holding position and rotation as strings.
 */
using UnityEngine;

public struct WaterSupplyInfo
{
    public bool hasWaterSupply;

    public float amount;

    public string goName;

    public string parent;

    public string position;
    public string rotation;
}

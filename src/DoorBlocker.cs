/*
 * A station grid object that, on its first frame, claims the grid nodes under it, or destroys
 * itself if any node is missing or cannot be occupied. Its node-take table is rebuilt whenever
 * Size changes.
 */
using System;
using UnityEngine;

public class DoorBlocker : StationGridObject
{
    public DoorBlocker()
    {
    }

    private bool _firstUpdate = true;


    protected override void Awake()
    {
        base.Awake();

        areas.allRooms = true;
    }

    protected override void Update()
    {
        if (this._firstUpdate)
        {
            this._firstUpdate = false;
            this._rotation = StationGridObject.Direction.North;
            this.Rotation = this._startingRotation;
            StationGrid.StationNode[,] nearestArea = StationGrid.Instance.GetNearestArea(base.transform.position, this.Size, this.Size);
            // A single null or unoccupiable node in the Size by Size area is enough to reject the
            // placement.
            bool flag = true;
            for (int i = 0; i < nearestArea.GetLength(0); i++)
            {
                for (int j = 0; j < nearestArea.GetLength(1); j++)
                {
                    StationGrid.StationNode stationNode = nearestArea[i, j];
                    if (stationNode != null)
                    {
                        if (!this.CanOccupyNode(stationNode, i, j, true))
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            if (flag)
            {
                this.Occupy(nearestArea);
            }
            else
            {
                Debug.LogError("Pre-placed station prop in wrong place, prop name: " + base.name);
                UnityEngine.Object.Destroy(base.gameObject);
            }
        }
    }

	public override int Size
	{
		get
		{
			return this._size;
		}
		set
		{
			if (this._size != value)
			{
				// Zero or negative sizes become 1; the table is rebuilt only when the requested
				// value differs from the current one.
				this._size = ((value <= 0) ? 1 : value);
				this.RecreateNodeTake();
			}
		}
	}

    protected override void RecreateNodeTake()
    {
        // The array holds size + size*size entries, but the loops fill only indices 0 to
        // size*size-1: for size 2, indices 0 to 3 of 6 become NotTaken and the last two keep the
        // enum's default value.
        StationGridObject.NodeTakeType[] array = new StationGridObject.NodeTakeType[this._size + this._size * this._size];
        for (int i = 0; i < this._size; i++)
        {
            for (int j = 0; j < this._size; j++)
            {
                array[i + this._size * j] = StationGridObject.NodeTakeType.NotTaken;
            }
        }
        this._nodeTake = array;
    }
}

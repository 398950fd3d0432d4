/*
 * Builds a layered navigation graph over a square area centred on this object and stores it in
 * serialized fields. When CreatGridNow is set, from the inspector or by Start when
 * CreatGridAtStart is on, Update lays out a GridSize by GridSize lattice of ray origins and casts
 * each one downward to find a surface. It then casts again from LayerHeight below each hit to find
 * the surfaces underneath, for up to Layers levels. Each hit that is not a DynamicObstacleFixed
 * becomes a waypoint with an obstacle flag and eight connection slots. A second pass fills those
 * slots with close waypoints from the eight surrounding cells, a third pass flags every waypoint
 * left with an empty slot, and the lists are then copied into arrays that GridPositionFixed
 * indexes by cell and layer.
 */
using UnityEngine;


using System.Collections.Generic;


[AddComponentMenu("Dynamic Navigation/ Grid Fixed")]
[ExecuteInEditMode]
  public class Grid:MonoBehaviour
{
    /// <summary>
    /// Radius of the clearance capsule tested above each waypoint; Update logs a warning when it is
    /// at most 0.6 of CubeSize.
    /// </summary>
    public float CapsuleSize = 0.8f;
    /// <summary>
    /// When set, Start repeats the capsule test on the stored waypoints and overwrites their
    /// IsObstacle flags.
    /// </summary>
    public bool CheckCollisionAtstart;
    float amount;
    /// <summary>
    /// Copy of ConnectionID taken at the end of a build; slot i*8+k holds the waypoint index of the
    /// k-th neighbour of waypoint i, or 0 where the slot stayed empty.
    /// </summary>
    [HideInInspector]
    public int[] ConnectionsIDAR;
    /// <summary>
    /// Working list for ConnectionsIDAR; it is emptied once the array is copied.
    /// </summary>
    [HideInInspector]
    public List<int> ConnectionID = new List<int>();
    /// <summary>
    /// Copy of ConnectionVectors with the same i*8+k layout, holding neighbour positions; a zero
    /// vector marks an empty slot.
    /// </summary>
    [HideInInspector]
    public Vector3[] ConnectionsVAR;
    [HideInInspector]
    public List<Vector3> ConnectionVectors = new List<Vector3>();
    int counter;
    public bool CreatGridAtStart;
    public bool CreatGridNow;
    /// <summary>
    /// Spacing of the lattice in world units; its fractional part must be a multiple of 1/16 or
    /// Update cancels the build.
    /// </summary>
    public float CubeSize = 1f;
    public bool DebugShowConnections;
    public bool DebugShowNonwalkable;
    public bool DebugShowSizeOutline = true;
    public bool DestroyGrid;
    public int DynamicObstacleFixedCollisionLayer = 13;
    /// <summary>
    /// Ray origins of the top layer; cell (row r, column c) is at 1 + r*GridSize + c, and index 0
    /// repeats the corner at index 1. With GridSize 3, row 1 column 2 is index 6.
    /// </summary>
    [HideInInspector]
    public Vector3[] GridSearch;
    /// <summary>
    /// Layer-major lookup of length GridSearch.Length*Layers: entry cell + GridSearch.Length*layer
    /// holds the index in WaypointVectors of that cell's waypoint on that layer.
    /// </summary>
    [HideInInspector]
    public int[] GridSearch2;
    /// <summary>
    /// Cell index for each entry of gridvectors, kept in step with it through every layer.
    /// </summary>
    [HideInInspector]
    public List<int> gridref = new List<int>();
    /// <summary>
    /// Cell index of each hit found on the current layer, parallel to Layer.
    /// </summary>
    [HideInInspector]
    public List<int> gridref2 = new List<int>();
    /// <summary>
    /// Ray origins for the layer being cast; replaced by Layer after each layer.
    /// </summary>
    [HideInInspector]
    public List<Vector3> gridvectors = new List<Vector3>();
    public int GridSize = 100;
    public int IgnoreCollisionLayer = 15;
    /// <summary>
    /// One flag per waypoint, in the same order as WaypointVectors.
    /// </summary>
    [HideInInspector]
    public List<bool> IsObstacle = new List<bool>();
    LayerMask layy;
    /// <summary>
    /// Next layer's ray origins: each hit moved down by LayerHeight, so the next cast starts below
    /// that surface.
    /// </summary>
    [HideInInspector]
    public List<Vector3> Layer = new List<Vector3>();
    public float LayerHeight = 3f;
    public int Layers = 2;
    public int NotWalkableCollisionLayer = 14;
    [HideInInspector]
    [ExecuteInEditMode]
    public Vector2[] PortalConnections;
    /// <summary>
    /// Largest height difference at which two neighbouring waypoints are connected.
    /// </summary>
    public float SlopeHeight = 1f;
    /// <summary>
    /// Height added above each hit to make a waypoint, and the base of the capsule's length (times
    /// 1.5).
    /// </summary>
    public float StepHeight = 0.3f;
    Vector3 positionadder;
    Vector3 positionadder2;
    float savecapsize;
    float savecubesize;
    bool startpos;
    bool swit;
    /// <summary>
    /// Empty-slot marker compared against connection positions.
    /// </summary>
    Vector3 zero = Vector3.zero;
    [HideInInspector]
    public List<GameObject> WaypointObjects = new List<GameObject>();
    [HideInInspector]
    public Vector3[] WaypointVAR;
    /// <summary>
    /// Waypoint positions, each StepHeight above its ray hit, in the order the layers were cast.
    /// </summary>
    [HideInInspector]
    public List<Vector3> WaypointVectors = new List<Vector3>();

    public void MakeGrid2()
    {
    }

    /// <summary>
    /// Runs before the first Update, so a CreatGridAtStart build follows any Start collision check
    /// rather than preceding it.
    /// </summary>
    void Start()
    {
    	if(CheckCollisionAtstart)
    	{
    		// Ignores the DynamicObstacleFixed and Ignore layers but still hits NotWalkable
    		// colliders, matching the test used during a build.
    		layy = ~ ( (1 << DynamicObstacleFixedCollisionLayer)  | (1 <<  IgnoreCollisionLayer) );
    		for(int i = WaypointVectors.Count,a=0;a<i;a++)
    		{
    			Vector3 fromposition =  WaypointVectors[a];
    			fromposition.y +=CubeSize;
    			Vector3 position =  WaypointVectors[a];
    			// Example: waypoint y 0.3, CubeSize 1, StepHeight 0.3 gives a capsule between y
    			// 1.3 and 1.75.
    			position.y =fromposition.y+(StepHeight*1.5f);

    			if(Physics.CheckCapsule(position,fromposition,CapsuleSize,layy))
    			{
    				IsObstacle[a]=true;
    			}else
    			{
					IsObstacle[a]=false;
    			}

    		}
    	}
    	if(CreatGridAtStart)
    	{
    		CreatGridNow = true;
    	}
    }

    /// <summary>
    /// Because of ExecuteInEditMode this also runs in the editor, so the inspector flags can
    /// trigger a build without entering play mode.
    /// </summary>
    public void Update()
    {
        if (DebugShowSizeOutline)
        {
            Vector3 positionadder = transform.position;
            Vector3 position = transform.position;
            Vector3 position2 = transform.position;
            Vector3 position3 = transform.position;

            // Corners sit half the grid width from the centre, minus one cell on three sides: with
            // GridSize 100 and CubeSize 1, x spans -49 to 49 and z spans -49 to 50.
            positionadder.x = transform.position.x + (GridSize * CubeSize / 2 - CubeSize);
            positionadder.z = transform.position.z + (GridSize * CubeSize / 2);


            position.x = transform.position.x - (GridSize * CubeSize / 2 - CubeSize);
            position.z = transform.position.z + (GridSize * CubeSize / 2);


            position2.x = transform.position.x - (GridSize * CubeSize / 2 - CubeSize);
            position2.z = transform.position.z - (GridSize * CubeSize / 2 - CubeSize);
              


            position3.x = transform.position.x + (GridSize * CubeSize / 2 - CubeSize);
            position3.z = transform.position.z - (GridSize * CubeSize / 2 - CubeSize);
              




            Debug.DrawLine(position, positionadder);

            Debug.DrawLine(position2, position);

            Debug.DrawLine(position2,position3 );

            Debug.DrawLine(positionadder,position3);
        }




        // Rechecks CubeSize only when it changes from the last checked value.
        if (savecubesize != CubeSize)
        {

            savecubesize = CubeSize;
            // Compares real and integer division of the fractional part in ten-thousandths by 625:
            // for 1.5, 5000/625 gives 8 both ways, so it passes; for 1.3, about 4.8 against 4
            // leaves a positive remainder and the build is cancelled.
            if (((CubeSize - (int)CubeSize) * 10000 / 625) - ((int)((CubeSize - (int)CubeSize) * 10000) / 625) > 0)
            {
                Debug.Log("The cube size is not compatible! ");
                CreatGridNow = false;
            }


        }

        if (savecapsize != CapsuleSize)
        {

            savecapsize = CapsuleSize;
            // Example: CapsuleSize 0.5 with CubeSize 1 gives 0.5, which triggers the warning.
            if ((CapsuleSize / CubeSize) <= .6f)
            {
                Debug.Log("Your capsule size is significantly small than your cube size.  The results may not be desirable.. ");
            }


        }



        if (CreatGridNow == true)
        {
            // The all-zero vector is used below as the empty value of every connection slot.
            Vector3 fromposition = transform.position; fromposition.x = 0; fromposition.y = 0; fromposition.z = 0;
            // The down rays pass through DynamicObstacleFixed, Ignore and NotWalkable colliders;
            // NotWalkable geometry is flagged later by the capsule test instead.
            layy = ~ ( (1 << DynamicObstacleFixedCollisionLayer)  | (1 <<  IgnoreCollisionLayer) | (1 << NotWalkableCollisionLayer) );
            Layer.Clear();
            gridref.Clear();
            gridref2.Clear();
            gridvectors.Clear();
            IsObstacle.Clear();
            WaypointVectors.Clear();
            counter = 0;
            // One origin per cell; with the extra corner entry added first, gridvectors ends with
            // GridSize*GridSize + 1 entries.
            amount = GridSize * GridSize;
            positionadder = transform.position;
            positionadder.x = transform.position.x - ((GridSize * CubeSize) / 2);
            positionadder.z = transform.position.z + ((GridSize * CubeSize) / 2);
            // Entry 0 is the top-left corner; the loop adds that same point again as entry 1.
            gridvectors.Add(positionadder);
            if (gridvectors.Count > 0)
            {
                gridref.Add((gridvectors.Count - 1));
            }
            counter = 1;
            // Walks each row left to right, then moves one cell down in z. With GridSize 3,
            // counter goes 2, 3, 4; on reaching 4 x resets and the next row starts.
            for (int i2 = 0; i2 < amount; i2++)
            {

                gridvectors.Add(positionadder);
                gridref.Add((gridvectors.Count - 1));
                positionadder.x += CubeSize;
                counter++;
                if (counter > GridSize)
                {
                    positionadder.x = transform.position.x - (GridSize * CubeSize) / 2;
                    positionadder.z -= CubeSize;
                    counter = 1;
                }

            }
            
			
			
            GridSearch = gridvectors.ToArray();
            // Room for every cell on every layer; slots with no waypoint keep the default 0.
            int amountx = GridSearch.Length * Layers;
            GridSearch2 = new int[amountx];
            int amount2 = gridvectors.Count;
            int layinc = -1;

            // Each pass casts only from cells that hit on the previous pass, so a cell that misses
            // drops out of all lower layers.
            for (int l = 0; l < Layers; l++)
            {
                layinc++;
                for (int i2 = 0; i2 < amount2; i2++)
                {
                    RaycastHit hit;
                    hit = new RaycastHit();
					
                    // Casts 3000 units along the object's down axis.
                    if (Physics.Raycast(gridvectors[i2], -transform.up, out hit, 3000, layy))
                    {
                        // Hits on a DynamicObstacleFixed still feed the next layer, but add no
                        // waypoint, GridSearch2 slot, obstacle flag or connection slots.
                        DynamicObstacleFixed ignoreknow = (DynamicObstacleFixed)hit.transform.GetComponent("DynamicObstacleFixed");	
                        Vector3 steppoint = hit.point; steppoint.y += StepHeight;
                        Vector3 layerpoint = hit.point; layerpoint.y -= LayerHeight;
                        Layer.Add(layerpoint);
						
                        if (ignoreknow == null)
                        {
                            WaypointVectors.Add(steppoint);
                        }
						
                        // Records the cell of this hit, including DynamicObstacleFixed hits, so it
                        // stays paired with the Layer entry just added.
                        gridref2.Add(gridref[i2]);
                        Vector3 fromposition2 = steppoint; fromposition2.y +=CubeSize;
                        // Capsule from CubeSize above the waypoint up a further StepHeight*1.5.
                        Vector3 position2 = steppoint; position2.y = fromposition2.y+(StepHeight*1.5f);
                        if (ignoreknow == null)
                        {
                            // Unlike the ray mask, this one includes NotWalkable, so waypoints
                            // under NotWalkable colliders get flagged.
                            LayerMask layy2 = ~ ( (1 << IgnoreCollisionLayer)  | (1 <<  DynamicObstacleFixedCollisionLayer));
                            if (Physics.CheckCapsule(position2, fromposition2, CapsuleSize, layy2))
                            {
                                IsObstacle.Add(true);
                            }
                            else
                            {
                                IsObstacle.Add(false);
                            }
                            // Reserves eight empty slots per waypoint so waypoint i owns slots i*8
                            // to i*8+7.
                            for (int a = 0; a < 8; a++)
                            {
                                ConnectionVectors.Add(fromposition);
                                ConnectionID.Add(0);
                            }
                        }
						
						
                        // A skipped DynamicObstacleFixed hit keeps 0, the marker of a cell with no
                        // waypoint.
                        if (ignoreknow == null)
                        {
                            GridSearch2[gridref[i2] + (GridSearch.Length * layinc)] = WaypointVectors.Count - 1;
                        }
                    }
					
                }
                // Swaps in the hits collected on this layer as the origins and cell indices for
                // the next layer.
                gridvectors.Clear();
                gridref.Clear();

                int amount22 = Layer.Count;
                for (int i2 = 0; i2 < amount22; i2++)
                {
                    gridref.Add(gridref2[i2]);
                    gridvectors.Add(Layer[i2]);
                }
                amount2 = gridvectors.Count;
                Layer.Clear();
                gridref2.Clear();

            }

          
           
            // Connection pass: each waypoint's own cell index is rebuilt from its x and z, because
            // WaypointVectors does not store it.
            int amount3 = WaypointVectors.Count;
            for (int i2 = 0; i2 < amount3; i2++)
            {
                int k = 8;	
			
                int layersum = (Layers + 1);
                float lastdistance = 0;
                float firstsearch = Mathf.Abs((GridSearch[0].x - WaypointVectors[i2].x) / CubeSize);
                float firstsearch2 = Mathf.Abs((GridSearch[0].z - WaypointVectors[i2].z) / CubeSize);
                // Columns plus rows times GridSize plus 1, rounded to nearest: with GridSize 100,
                // column 5 of row 2 gives 206, matching the GridSearch layout.
                lastdistance = (firstsearch + (firstsearch2 * GridSize)) + 1;
                int finalconvert = (int)(lastdistance + 0.5f);
                int newresult = 0; 
				
                int gg = 0;
                for (int e = 0; e < k; e++)
                {

                    gg +=1;
                    // Offsets to the eight surrounding cells: three in the row above, left, right,
                    // then three in the row below.
                    switch (e)
                    {
                        case 0:
                            newresult  = (finalconvert - GridSize)-1;
                            break;
                        case 1:
                            newresult = (finalconvert - GridSize);
                            break;
                        case 2:
                            newresult = (finalconvert - GridSize)+1;
                            break;
                        case 3:
                            newresult = (finalconvert -1);
                            break;
                        case 4:
                            newresult = (finalconvert +1);
                            break;
                        case 5:
                            newresult = (finalconvert + GridSize)-1;
                            break;
                        case 6:
                            newresult = (finalconvert + GridSize)+1;
                            break;
                        case 7:
                            newresult = (finalconvert + GridSize);
                            break;
                    }
                    if (newresult != 0)
                    {
                        // Tries each neighbour cell on Layers+1 layers; the range test discards
                        // slot indices past the end of GridSearch2, including the whole extra
                        // layer.
                        for (int l = 0; l < layersum; l++)
                        {
							
							
                            if (newresult + (GridSearch.Length * l) >= 0 & newresult + (GridSearch.Length * l) < GridSearch2.Length)
                            {

                                if (IsObstacle[GridSearch2[newresult + (GridSearch.Length * l)]] == true)
                                {
									
                                }
						
					
						
					
						
                                // The x test also drops neighbours that wrap across a row end:
                                // with GridSize 100 and CubeSize 1, the +1 neighbour of the last
                                // cell in row 0 is the first cell in row 1, 99 units away.
                                if (Mathf.Abs(WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]].x - WaypointVectors[i2].x) <= CubeSize * 1.7f)
                                {
							
							
                                    if (Mathf.Abs(WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]].z - WaypointVectors[i2].z) <= CubeSize * 1.7f)
                                    {
							
								
                                        if (Mathf.Abs(WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]].y - WaypointVectors[i2].y) < SlopeHeight)
                                        {
								
								
								
                                            // Writes into the first slot still holding the empty
                                            // marker; once all eight are filled, further matches
                                            // are dropped.
                                            if (ConnectionVectors[(i2 * 8) + 0] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 0] = WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 0] = GridSearch2[newresult + (GridSearch.Length * l)];
											
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 1] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 1] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 1] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 2] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 2] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 2] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 3] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 3] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 3] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 4] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 4] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 4] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 5] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 5] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 5] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 6] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 6] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 6] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
                                            else if (ConnectionVectors[(i2 * 8) + 7] == fromposition)
                                            {
                                                ConnectionVectors[(i2 * 8) + 7] =
                                                    WaypointVectors[GridSearch2[newresult + (GridSearch.Length * l)]];
                                                ConnectionID[(i2 * 8) + 7] =
                                                    GridSearch2[newresult + (GridSearch.Length * l)];
                                            }
								
                                        }
						
                                    }
								
                                }
							
                            }
						
                        }
                    }


                }




            }

            // Counts filled slots for each waypoint.
            int fs = WaypointVectors.Count;
            for (int ddq = 0; ddq < fs; ddq++)
            {
                int xx = 0;
                int amount2221 = 8;
                for (int ch = 0; ch < amount2221; ch++)
                {

                    if (ConnectionVectors[(ddq * 8) + ch] != zero)
                    {

                        xx++;
                    }

                }
                // A waypoint with fewer than eight connections, such as one on the grid edge or
                // beside a gap or steep step, is flagged as an obstacle.
                if (xx < 8)
                {
                    IsObstacle[ddq] = true;
                }

            }

			
            // Publishes the results as arrays and empties the connection lists; resetting
            // CreatGridNow makes each build run once.
            PortalConnections = new Vector2[WaypointVectors.Count];
            ConnectionsVAR = ConnectionVectors.ToArray();
            ConnectionsIDAR = ConnectionID.ToArray();
            WaypointVAR = WaypointVectors.ToArray();
            ConnectionID.Clear();
            ConnectionVectors.Clear();
            Debug.Log("Grid Created");
            CreatGridNow = false;
        }

        // Empties the working lists and lookup arrays and resets its own flag, so it also runs
        // once.
        if (DestroyGrid == true)
        {
            Layer.Clear();
            gridvectors.Clear();
            WaypointVectors.Clear();
            GridSearch = new Vector3[0];
            GridSearch2 = new int[0];
            ConnectionsIDAR = new int[0];
            ConnectionsVAR = new Vector3[0];
            gridref.Clear();
            gridref2.Clear();
            DestroyGrid = false;

        }
		

		
		
        if (DebugShowConnections || DebugShowNonwalkable)
        {
            int amount221 = WaypointVectors.Count;
            for (int i2 = 0; i2 < amount221; i2++)
            {
                Vector3 fromposition = transform.position; fromposition.x = 0; fromposition.y = 0; fromposition.z = 0;
                // Only the first four slots of each waypoint are drawn.
                int k = 4;
			 

                for (int e = 0; e < k; e++)
                {
				
                    // Draws slots that are neither empty nor equal to the waypoint's own position.
                    if (DebugShowConnections && ConnectionsVAR[(i2 * 8) + e] != fromposition && 
                        ConnectionsVAR[(i2 * 8) + e] != WaypointVectors[i2])
                    {
				 
                        Debug.DrawLine(WaypointVectors[i2], ConnectionsVAR[(i2 * 8) + e], Color.blue);
                    }
				
				
                    // Draws the same lines in red for waypoints flagged as obstacles.
                    if (ConnectionsVAR[(i2 * 8) + e] != fromposition && 
                        ConnectionsVAR[(i2 * 8) + e] != WaypointVectors[i2] && DebugShowNonwalkable == true && 
                        IsObstacle[i2] == true)
                    {
				 
                        Debug.DrawLine(WaypointVectors[i2], ConnectionsVAR[(i2 * 8) + e], Color.red);
                    }
                }
            }
        }
		
    }
}

/*
 * Each frame, finds the waypoint of a Grid component that this object is standing on and stores
 * its index and position. Update turns the object's x and z into a grid cell index, shifts it to a
 * walkable neighbour cell when that cell is flagged on a layer, and then picks, across all layers,
 * the walkable waypoint closest in height to the object's feet that a line cast can reach. The
 * cell index is cleared at the end of every frame, so the search repeats from scratch, and
 * statictarget stops it after one frame.
 */
using UnityEngine;


using System.Collections.Generic;



    [AddComponentMenu("Dynamic Navigation/ Grid Position Fixed")]
  public class GridPositionFixed : MonoBehaviour
  {

        /// <summary>
        /// Height of this object's pivot above the ground, subtracted from its y to estimate where
        /// its feet are.
        /// </summary>
        public float AxisHeight = 1.5f;
        [HideInInspector]
        public int cg;

        bool changerows;

        int count;
        int cubex;
        int cubez;
        [HideInInspector]
        public List<Vector3> CurrentConnections = new List<Vector3>();

        [HideInInspector]
        public List<int> CurrentIDConnections;

        /// <summary>
        /// Index into the grid's WaypointVectors of the chosen waypoint; it keeps its last value on
        /// frames where nothing qualifies.
        /// </summary>
        public int CurrentWaypoint;

        public Vector3 CurrentWaypointVec;

        public bool DetectGrid = true;
        /// <summary>
        /// Transform carrying the Grid component that is searched.
        /// </summary>
        public Transform Grid;
        bool gridfound;

        public bool RayCastCheck = true;

        /// <summary>
        /// When set, detection is switched off after the first frame, leaving the first result in
        /// place.
        /// </summary>
        public bool statictarget;

        bool swit;

        float totcube;

        public bool UpdateStatic;

        Vector3 zero;



        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (DetectGrid == true)
            {
                if (Grid)
                {
                    int i;
                    Grid gridref = (Grid)Grid.GetComponent("Grid");
                    // Since cg is cleared at the end of each frame, this recomputes the cell every
                    // frame once the grid has waypoints.
                    if (gridref.WaypointVectors.Count > 0 && cg == 0)
                    {
                        // Whole columns and rows from the grid corner, truncated toward zero.
                        cubex = (int)Mathf.Abs(((gridref.GridSearch[0].x - transform.position.x) / gridref.CubeSize));
                        cubez = (int)Mathf.Abs(((gridref.GridSearch[0].z - transform.position.z) / gridref.CubeSize));

                        // Caps column and row at GridSize-2 so that cg, one column further right,
                        // is at most the last column.
                        if (cubex >= gridref.GridSize - 2)
                        {

                            cubex = gridref.GridSize - 2;
                        }
                        if (cubez >= gridref.GridSize - 2)
                        {
                            cubez = gridref.GridSize - 2;
                        }


                        // With GridSize 100, column offset 5.7 and row offset 2.3 give 5 + 200 + 2
                        // = 207, the Grid index of row 2, column 6.
                        cg = cubex + (cubez * gridref.GridSize) + 2;
                        gridfound = true;
                    }
                    int amount2 = gridref.Layers;
                    // On each layer, if the current cell's waypoint is flagged, cg moves to the
                    // first unflagged neighbour in the order right, left, below, below-right,
                    // below-left, above, above-left, above-right. Later layers start from the
                    // moved cell.
                    for (i = 0; i < amount2; i++)
                    {
                        if (gridref.IsObstacle[gridref.GridSearch2[cg + (gridref.GridSearch.Length * i)]] == true)
                        {

                            if (gridref.IsObstacle[gridref.GridSearch2[(cg + 1) + (gridref.GridSearch.Length * i)]] == true)
                            {
                                if (gridref.IsObstacle[gridref.GridSearch2[(cg - 1) + (gridref.GridSearch.Length * i)]] == true)
                                {
                                    if (gridref.IsObstacle[
                                        gridref.GridSearch2[(cg + gridref.GridSize) + (gridref.GridSearch.Length * i)]] == true)
                                    {


                                        if (gridref.IsObstacle[
                                              gridref.GridSearch2[
                                                  (cg + gridref.GridSize + 1) + (gridref.GridSearch.Length * i)]] == true)
                                        {
                                            if (gridref.IsObstacle[
                                                      gridref.GridSearch2[
                                                          (cg + gridref.GridSize - 1) +
                                                          (gridref.GridSearch.Length * i)]] == true)
                                            {
                                                // Skips the three upper-row checks when the
                                                // above-left slot index would be negative.
                                                if ((cg - gridref.GridSize - 1) + (gridref.GridSearch.Length * i) >= 0)
                                                if (gridref.IsObstacle[
                                                          gridref.GridSearch2[
                                                              (cg - gridref.GridSize) + (gridref.GridSearch.Length * i)]] ==
                                                      true)
                                                {
                                                    if (gridref.IsObstacle[
                                                              gridref.GridSearch2[
                                                                  (cg - gridref.GridSize - 1) +
                                                                  (gridref.GridSearch.Length * i)]] == true)
                                                    {
                                                        if (gridref.IsObstacle[
                                                                  gridref.GridSearch2[
                                                                      (cg - gridref.GridSize + 1) +
                                                                      (gridref.GridSearch.Length * i)]] == false)
                                                        {
                                                            cg = (cg - gridref.GridSize) + 1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cg = (cg - gridref.GridSize) - 1;
                                                    }
                                                }
                                                else
                                                {
                                                    cg = cg - gridref.GridSize;
                                                }
                                            }
                                            else
                                            {
                                                cg = (cg + gridref.GridSize) - 1;
                                            }
                                        }
                                        else
                                        {
                                            cg = (cg + gridref.GridSize) + 1;
                                        }
                                    }
                                    else
                                    {
                                        cg = cg + gridref.GridSize;
                                    }
                                }
                                else
                                {


                                    cg = cg - 1;
                                }
                            }
                            else
                            {


                                cg = cg + 1;
                            }
                        }
                    }

					
                    // Chooses among all layers of the final cell; a cell whose GridSearch2 entry
                    // is 0 is treated as having no waypoint.
                    if (gridfound == true && cg != 0)
                    {
                        float height = float.PositiveInfinity;

                        int amount = gridref.Layers;
                        for (i = 0; i < amount; i++)
                        {
                            int newresult = cg + (gridref.GridSearch.Length * i);
                            if (newresult >= 0 & newresult < gridref.GridSearch2.Length)
                            {

                              
                                if (gridref.GridSearch2[newresult] != 0)
                                {
									
                                    // Waypoint height against the estimated feet plus StepHeight,
                                    // truncated to whole units. Example: y 1.5, AxisHeight 1.5,
                                    // StepHeight 0.3 give a target of -0.3; a waypoint at 0.3
                                    // differs by 0.6, which becomes 0.
                                    int newhieght =
                                        (int)Mathf.Abs(
                                            gridref.WaypointVectors[gridref.GridSearch2[newresult]].y -
                                            (transform.position.y - (AxisHeight + gridref.StepHeight)));

									
                                    // The comparison is less than or equal, so on equal heights a
                                    // later layer replaces an earlier choice.
                                    if (newhieght <= height)
                                    {
										
                                        // With the default LayerHeight of 3, only waypoints less
                                        // than 1.8 units away in height are accepted.
                                        if (newhieght < gridref.LayerHeight * 0.6f)
                                        {
											
                                            if (gridref.IsObstacle[gridref.GridSearch2[newresult]] == false)
                                            {
										
										
										
                                                bool check = false;
                                                // The literal 15 is a layer bit mask, so the line is
                                                // tested against layers 0 to 3; any hit rejects the
                                                // waypoint.
                                                if (Physics.Linecast(transform.position,
                                                          gridref.WaypointVectors[gridref.GridSearch2[newresult]],
                                                          (int)15))
                                                {
                                                    check = true;
                                                }
                                                if (check == false)
                                                {

                                                    CurrentWaypoint = gridref.GridSearch2[newresult];
                                                    CurrentWaypointVec = gridref.WaypointVectors[gridref.GridSearch2[newresult]];
                                                    height = newhieght;
                                                }
                                            }
                                        }
                                    }
                                }
							
							
							
						
                            }
					
					
                        }




                    }
                    // Clears the search state so next frame recomputes the cell from the current
                    // position.
                    cg = 0;
                    gridfound = false;
                    cubex = 0;
                    cubez = 0;




                }
            }

            if (statictarget == true)
            {
				
                DetectGrid = false;
            }

            // Cycles count from 0 up to CurrentConnections.Count-1 and back to 0, one step per
            // frame.
            if (count < CurrentConnections.Count - 1)
            {
                count++;
            }
            else
            {
                count = 0;
            }

            // Draws a line from this object to the chosen waypoint each frame.
            Debug.DrawLine(transform.position, CurrentWaypointVec, Color.red);
        }

    }

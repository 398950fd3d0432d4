/*
 * Steers an agent across a waypoint grid by flooding distances outward from the target's waypoint,
 * then walking down them from the agent's own waypoint. Each Update first honours a clearpath
 * request, then advances the flood a few rings while FindPath is set, then rebuilds path and vpath
 * while drawpath is set, and finally drops reached nodes, replans when a linecast to the next node
 * stays blocked and sets SlowToStop. These flags carry the work across frames, so a search started
 * on one frame finishes on a later one. The Grid component and the GridPositionFixed components on
 * the agent and the target supply the waypoint numbers.
 */
using UnityEngine;
using System.Collections.Generic;


    [AddComponentMenu("Dynamic Navigation/ Navigator Fixed")]
	public class NavigatorFixed : MonoBehaviour {
		
		/// <summary>
		/// Ring limit for one search; once counter passes it, the search is marked failed.
		/// </summary>
		public int Maxdist = 800;
		public bool FindPath;
		public bool NavigateTarget;
		public bool RetreatTarget;
		public bool DebugsActive;
		public bool ShowPath;
		public bool SlowToStop;
		public float SlowToStopDist = 1.0f;
		public float ChangeNodeDist = 2.0f;
		/// <summary>
		/// Rings expanded per frame for a static target, with PathSpeed used for a moving one;
		/// higher values finish a search in fewer frames.
		/// </summary>
		public int StaticPathSpeed = 1;
		public int PathSpeed = 2;
		public bool SmoothPath = true;
		/// <summary>
		/// When retreating, how many steps past reaching the agent the search keeps running
		/// (otherwise 2), which gives higher distances to flee toward.
		/// </summary>
		public int RetreatDistance = 20;	
		public Transform Grid;
		public int MaxDrawDist = 300;
		private bool gosec;
		[HideInInspector]
		public bool drawpath;
		[HideInInspector]
		public int CurrentWaypoint;
		[HideInInspector]
		public int GoalWaypoint;
		/// <summary>
		/// Distance per waypoint from the last finished search: 0 is unreached, the goal is 1, each
		/// ring adds 1 and stepping into an obstacle adds 500.
		/// </summary>
		[HideInInspector]
		public float[] Distances;
		[HideInInspector]
		public float[] Distancesnew;
		[HideInInspector]
		public float[] Distancespass;
		[HideInInspector]
		public List<int> path = new List<int>();
		/// <summary>
		/// temp holds the ring being expanded; temp2 and temp3 are parallel lists of distance and
		/// id for the next frontier.
		/// </summary>
		[HideInInspector]
		public List<int> temp = new List<int>();
		[HideInInspector]
		public List<float> temp2 = new List<float>();
		[HideInInspector]
		public List<int> temp3 = new List<int>();
		[HideInInspector]
		public List<Vector4> choicesvec = new List<Vector4>();
		[HideInInspector]
		public List<Vector3> vpath = new List<Vector3>();
		[HideInInspector]
		public List<int> choicedist = new List<int>();
		[HideInInspector]
		public Vector3 CurrentTargetWaypoint;
		[HideInInspector]
		public bool clearpath;
		[HideInInspector]
		public Transform Target;

		private bool added = false;
		private Transform lasttarg;
		private bool newtarg;
		private Vector3 zer = Vector3.zero;
		private int targsave2 = 0;
		private int targsavecount = 0;
		/// <summary>
		/// found is set once the agent's waypoint is reached or the frontier runs out; foundcount
		/// then counts the steps since.
		/// </summary>
		private bool found = false;
		/// <summary>
		/// Ring number of the running search, -1 before its first ring.
		/// </summary>
		private int counter = -1;
		private int fcount = 0;
		private bool pathfail = false;
		private float timer = 0;
		private int foundcount = 0;
		private int lastw = 0;
		private bool currentpass = false;
		
		
		// Use this for initialization
		void Start () {

		}
	
		// Update is called once per frame
		
		void Update () {
			if(Grid != null){
				
			
			// wnum sizes the distance array for each new search.
			Grid g= (Grid)Grid.GetComponent("Grid");
			int wnum = g.WaypointVectors.Count;
							
			if(clearpath == true){
				path.Clear();
				vpath.Clear();
				choicesvec.Clear();
				choicedist.Clear();
				temp.Clear();
				temp2.Clear();
				temp3.Clear();
				counter = -1;
				added = false;
				found = false;
				foundcount = 0;

				// While a new target is pending, the clear leaves FindPath on so the search can
				// proceed; otherwise the path is redrawn from the existing Distances and no search
				// runs.
				if(newtarg == false){
					drawpath = true;
					FindPath = false;

				}
			
				clearpath = false;
			}


			if(FindPath == true && Target){


				GridPositionFixed Tposs = (GridPositionFixed)Target.GetComponent("GridPositionFixed");

				// With the default 2 the search expands one ring past the agent's waypoint and
				// ends on the third step after reaching it.
				int retreatplus = 2;
				if(RetreatTarget == true){
					retreatplus = RetreatDistance;
				}


				
				// Seeds a search: the goal gets distance 1 so that 0 can mean unreached, and it
				// forms the first frontier.
				if(added == false){
					
					GridPositionFixed Tpos = (GridPositionFixed)Target.GetComponent("GridPositionFixed");
					GoalWaypoint = Tpos.CurrentWaypoint;
					// A new array for each search, so Distances keeps the previous result until
					// this one finishes.
					Distancespass = new float[wnum];

					
					Distancespass[GoalWaypoint] = 1;	
					temp2.Add(1);
					temp3.Add(GoalWaypoint);
					added = true;
					
				}
				if(added == true){
					int AConnectNum = 8;



					int PathSpeednum = 0;

					if(Tposs.statictarget == true){
						PathSpeednum = StaticPathSpeed;
					}
					else{
						PathSpeednum = PathSpeed;
	                }

					
					// Each pass expands one ring; only frontier entries with distance above
					// counter move into temp, and the rest are dropped with temp2.
					for(int h= 0; h < PathSpeednum;h++){
						
						if(Distancespass[CurrentWaypoint] != 0){
							found = true;
						}
						if(found == true){
							foundcount++;
						}	                    
						if(foundcount < retreatplus){
							counter++;
							int x = temp2.Count;						
							for(int i= 0; i < x;i++){
								if(temp2[i] > counter) {
									temp.Add(temp3[i]);}
							}
							temp2.Clear();
							temp3.Clear();
							
							int y = temp.Count;
							for(int would =0; would < y; would++){
								// Obstacle waypoints receive a distance but do not spread it to
								// their neighbours; only the portal link below is still followed
								// from them.
								if(g.IsObstacle[temp[would]] == false){
							
										for(int AConnect= 0; AConnect < AConnectNum; AConnect++){	
																	
											// ConnectionsIDAR keeps 8 neighbour ids per waypoint
											// at id*8+k, with 0 meaning no link (waypoint 5's slot
											// 2 is at 42); a neighbour is set only while
											// unreached, so the first ring to reach it fixes its
											// distance.
											if(g.ConnectionsIDAR[(temp[would]*8)+AConnect] != 0 && Distancespass[g.ConnectionsIDAR[(temp[would]*8)+AConnect]] == 0){	
												float inc = 1.0f;
												if(g.IsObstacle[g.ConnectionsIDAR[(temp[would]*8)+AConnect]] == true){
													inc = 500;							                                                                                                
												}												
												Distancespass[g.ConnectionsIDAR[(temp[would]*8)+AConnect]] = Distancespass[temp[would]]+inc;									    										
												if(DebugsActive == true){
													Debug.DrawLine(g.WaypointVAR[temp[would]],g.ConnectionsVAR[(temp[would]*8)+AConnect],Color.blue);
												}										
												temp2.Add(Distancespass[temp[would]]+inc);										
												temp3.Add(g.ConnectionsIDAR[(temp[would]*8)+AConnect]);												
											}	
	
										}

								}

									// PortalConnections x names a linked waypoint, 0 for none; the
									// link is followed at cost 1 only when the linked waypoint's y
									// flag is 1.
									if(g.PortalConnections[temp[would]].x != 0){
										int num = (int)g.PortalConnections[temp[would]].x;
										if(Distancespass[num] == 0 && g.PortalConnections[num].y == 1)
										{
											Distancespass[num] = Distancespass[temp[would]]+ 1;
											temp2.Add(Distancespass[temp[would]] + 1);
											temp3.Add(num);
										}
									}
								}
							}                        
                        // An empty ring means the reachable area is exhausted, which ends the
                        // search as reaching the agent does.
                        if(temp.Count <= 0){
							found= true;
						                        
						}
	                    temp.Clear();

					}

                    
                    // The search fails if its rings exceeded Maxdist or the agent's waypoint was
                    // never reached.
                    if(foundcount > retreatplus | (counter > Maxdist)){
                      				
                        if(counter > Maxdist | Distancespass[CurrentWaypoint] == 0){
                           
                            pathfail = true;
                        clearpath = true;
                           
                        if(DebugsActive == true){
                    	Debug.Log("Path Failed");
                    		}
	                    }
	                    else{
	                    	
	                    	pathfail = false;
	                    }
                            
                        temp.Clear();
                        temp2.Clear();
                        temp3.Clear();
                    
                        
						// Publishes the result and hands over to the path walk in this same
						// Update.
						Distances = Distancespass;                    
                        counter = -1;
                        added = false;
                        found = false;
                        foundcount = 0;
						
						drawpath = true;
						FindPath = false;
                    	
                    }
                    // Cleared on every searched frame, so a later clearpath redraws from Distances
                    // instead of keeping a search alive.
                    newtarg = false;


				}

			}

			if(drawpath == true){
			
			bool movedfrom = true;
			
			// With an existing path the walk restarts from its first node, unless the agent's own
			// waypoint already has the smaller distance.
			if(path.Count > 2){
				
				GridPositionFixed CurrentPos = (GridPositionFixed)GetComponent("GridPositionFixed");
				int currentnum = CurrentPos.CurrentWaypoint;
				if(Distances[path[0]] > Distances[currentnum]){
					
						CurrentWaypoint = CurrentPos.CurrentWaypoint;
						movedfrom = true;
				}
				else{
					movedfrom = false;
					CurrentWaypoint = path[0];
				}
			}
			else{
				
					GridPositionFixed CurrentPos = (GridPositionFixed)GetComponent("GridPositionFixed");
					CurrentWaypoint = CurrentPos.CurrentWaypoint;
			}

						
			path.Clear();
			vpath.Clear();
			bool done = false;
			
			path.Clear();
			vpath.Clear();

						
			if(done == false){
				
				path.Add(CurrentWaypoint);
				vpath.Add(g.WaypointVAR[CurrentWaypoint]);
				done = true;
				
			}
			
			// One node is added per step, so the walk runs for the start's distance capped at
			// MaxDrawDist; a distance of 12 allows up to 12 steps.
			float num = Distances[CurrentWaypoint];
				
			if(num > MaxDrawDist){
				num = MaxDrawDist;
			}
				
				for(int i= 0; i < num; i++){
				
				int AConnectNum = 8;
					int num2 = 0;
					Vector3 vec2 = zer;
					// temp is the best distance seen so far and temp4 the straight-line length
					// used to break ties between equal distances.
					float temp = 9999999;
					float temp4 = 9999999;
					
						
					// A flagged portal on the last node is a candidate when its linked waypoint
					// was reached.
					if(g.PortalConnections[path[path.Count-1]].y == 1){
						int num3 = (int)g.PortalConnections[path[path.Count-1]].x;
						if(Distances[num3] != 0 ){
							if(Distances[num3] < temp){
								num2 = num3;
								vec2 = g.WaypointVAR[num3];
								temp = Distances[num3];
							}
						}
						
						
					}
					
					
					// Retreating inverts the choice: from 0 the walk seeks neighbours with larger
					// distances, away from the target.
					if(RetreatTarget == true){
						temp = 0;
						temp4 = 0;
					}
					for(int AConnect = 0; AConnect < AConnectNum; AConnect++){
						
						bool trigger = false;
						
									// Unreached neighbours, with distance 0, are never stepped
									// onto.
									if(g.ConnectionsVAR[path[path.Count-1]*8] != zer && Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] != 0){
										if(RetreatTarget == false){
					if(g.IsObstacle[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] == false){
			
			// Toward the target, the non-obstacle neighbour with the smallest distance wins; on
			// equal distance the one nearer in space to the last node is kept.
			if(Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] <= temp){
			
				float thisdist = Vector3.Distance(g.WaypointVAR[path[path.Count-1]],g.ConnectionsVAR[(path[path.Count-1]*8)+AConnect]);
				if(Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] == temp){
					if(thisdist < temp4){
					num2 = g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect];
					
					vec2 = g.WaypointVAR[num2];
					temp4 = thisdist;
					temp = Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]];
				}
				}
				else{
					num2 = g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect];
					
					vec2 = g.WaypointVAR[num2];
					temp4 = thisdist;
					temp = Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]];
					}
			}
		
			}
			}
			if(RetreatTarget == true){


				if(g.IsObstacle[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] == false){
			
			// A larger-distance neighbour already in the path only raises the bar; otherwise it
			// becomes the next step, which keeps the retreat walk from looping back.
			if(Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] > temp){
																	
				if(path.Count > 0){
				
					for(int removesec = 0; removesec < path.Count; removesec++){
							if(g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect] == path[removesec]){
								trigger = true;
							}
					}
				}
				if(trigger == true){
					temp = Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]];
				}
				else{
					num2 = g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect];
					
					
					vec2 = g.WaypointVAR[num2];
					temp = Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]];
					}
					
				
					
				
			}
			
			// If no larger neighbour has been chosen, a smaller one not already in the path is
			// taken instead.
			if(Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]] < temp && num2 == 0){
																	
				if(path.Count > 0){
				
					for(int removesec = 0; removesec < path.Count; removesec++){
							if(g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect] == path[removesec]){
								trigger = true;
							}
					}
				}
				if(trigger == false){
					
					num2 = g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect];
					
					
					vec2 = g.WaypointVAR[num2];
					temp = Distances[g.ConnectionsIDAR[(path[path.Count-1]*8)+AConnect]];
					}
					
				
					
				
			}
			
			}
			}
			
									}
								}
					
					// num2 stays 0 when no neighbour qualified, and the step then adds nothing.
					if(num2 != 0){
						temp = 999999;
											path.Add(num2);
						vpath.Add(vec2);
			
			// Drops the node before the new one when all 8 of its neighbours are free and not
			// portal-flagged, so the agent can cut straight across open ground.
			if(SmoothPath == true && path.Count > 1 && path[path.Count - 2] != CurrentWaypoint && path[path.Count-2] != GoalWaypoint && path[path.Count -2] != CurrentWaypoint && path[path.Count -2] != GoalWaypoint){
			

					int AConnectNumss = 8;
					int countss= 0;
					for(int AConnectss = 0; AConnectss < AConnectNumss; AConnectss++){
						if(g.IsObstacle[g.ConnectionsIDAR[(path[path.Count-2]*8)+AConnectss]] != true && g.PortalConnections[g.ConnectionsIDAR[(path[path.Count-2]*8)+AConnectss]].y != 1){
							countss++;
						}
					        
						
					}
					
					if(countss > 7){
						path.Remove(path[path.Count-2]);
						vpath.Remove(vpath[vpath.Count-2]);
					}
					
				
				
			}
			
			}
				
				}
			
			// When the walk started from the agent's own waypoint, that first node is dropped.
			if(movedfrom == true){
			if(path.Count > 2){
				if(path[0] != CurrentWaypoint | path[0] != GoalWaypoint){
					
					path.Remove(path[0]);
					vpath.Remove(vpath[0]);
				}
			}
				movedfrom = false;
			}
			drawpath = false;

		}
		
			
			
		
		
		// The line to the next node is checked only after 0.6 s, and any clear check resets the
		// timer, so a replan needs the line blocked on every check until the timer passes 1 s by
		// anything other than the target.
		if(path.Count > 1){

			timer = timer + Time.deltaTime;
			if(timer > 0.6f && Target){ 
			int Mask = 1 << 3 | 1 << 2 |  1 << 0 | 1 << 1;
					RaycastHit hit;
					hit = new RaycastHit();
					Vector3 start = transform.position;
			// The ray starts at the current waypoint's height rather than the agent's.
			start.y = g.WaypointVAR[CurrentWaypoint].y;
					
					if(Physics.Linecast(start, vpath[0],out hit, Mask)){
				
						if(timer > 1f ){
							if(hit.transform == Target.transform){
								timer = 0;
							}
							else{
								
								clearpath = true;
								temp.Clear();
								temp2.Clear();
								temp3.Clear();
								SlowToStop = true;
			                if(DebugsActive == true){
			        Debug.Log("Path Lost, Creating new..");}
								timer = 0.0f;
							}
						}
					}
					else{
			timer = 0;
			}
				}
			}
			
			
			
			// SlowToStop stays set while at most one node remains.
			if(path.Count <= 1){
						SlowToStop = true;
					}

					else{
						SlowToStop = false;
					}
			
            // RetreatTarget alone passes this test, but Target is dereferenced below and must be
            // set.
            if(Target != null && (NavigateTarget == true || RetreatTarget)){
			GridPositionFixed CurrentPos = (GridPositionFixed)GetComponent("GridPositionFixed");
			
			CurrentWaypoint = CurrentPos.CurrentWaypoint;
                
                GridPositionFixed Tpos = (GridPositionFixed)Target.GetComponent("GridPositionFixed");
               	
               	if(Tpos != null){                
				bool lastwsame = false;
				if(Tpos.statictarget == true){
					if(Tpos.CurrentWaypoint != lastw){
						lastwsame = true;
					}
				}	
				// A search restarts when the target object changes or a static target's waypoint
				// differs from lastw; newtarg keeps the next clearpath from cancelling it.
				if((lasttarg != Target) | lastwsame){
				
					FindPath = true;

					drawpath = false;
					SlowToStop = true;
					if(path.Count > 0){
						clearpath = true;
					}
                        lasttarg = Target;
                        lastw = Tpos.CurrentWaypoint;
                        newtarg = true;
                       

                        
                    }
                    else{

						// Otherwise a static target gets only a redraw from the old distances once
						// its path holds 1 to 3 nodes, while a moving target is searched again
						// every frame.
						if(Tpos.statictarget == true){
							if(path.Count < 4 && path.Count > 0){
						
						     drawpath = true;
							}
						}
						else{

						FindPath = true;

						}
                    
                    
                    }
			}
			// An empty path always asks for a new search.
			if(path.Count < 1){

					

				SlowToStop = true;
				
                FindPath = true;

			}
			
			if(path.Count > 1){
			float num2 = Mathf.Abs(vpath[0].x - transform.position.x);
			float num3= Mathf.Abs(vpath[0].z - transform.position.z);
			float num = Mathf.Abs(vpath[0].y - transform.position.y);
			
				CurrentTargetWaypoint = vpath[0];
				// A node counts as reached within ChangeNodeDist on x and z and within LayerHeight
				// plus StepHeight vertically; with ChangeNodeDist 2, offsets of 1.5 on x and -1 on
				// z pass.
				if(num2 < ChangeNodeDist & num3 < ChangeNodeDist && num < g.LayerHeight + g.StepHeight){
                
					path.Remove(path[0]);
					vpath.Remove(vpath[0]);
					

						// If nothing on layers 0 to 3 blocks the line to the following node, that
						// node is skipped as well.
						if(SmoothPath == true){
						if(path.Count > 1){
						
						
						
						int Mask = 1 << 3 | 1 << 2 |  1 << 0 | 1 << 1;
						
						Vector3 start = transform.position;
						start.y = g.WaypointVAR[CurrentWaypoint].y;
						if(!Physics.Linecast(start, vpath[0],Mask)){
							
							if(path[0] != GoalWaypoint | path[0] != CurrentWaypoint){
							path.Remove(path[0]);
							
							vpath.Remove(vpath[0]);
							
							}
							
						}
						}
						}
				}
			}
			}
            
			// Draws the agent's line to the next node in green, then segments between path nodes.
			if(ShowPath == true && vpath.Count > 1){
				Debug.DrawLine(transform.position,vpath[0],Color.green);
				int vpathnum = vpath.Count;
				for(int drawnum = 0;drawnum < vpathnum;drawnum++){

					if(drawnum < vpath.Count-2){
					Debug.DrawLine(vpath[drawnum],vpath[drawnum+1],Color.green);}
				}
				}

			}
		}
		
		
}

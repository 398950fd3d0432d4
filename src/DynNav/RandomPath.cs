/*
 * Sends the AIMove component on the same object toward a random transform from Targets, and picks
 * a new one whenever its trigger stays on the current target.
 */
using UnityEngine;
using System.Collections.Generic;


namespace DynNav
{
	public class RandomPath : MonoBehaviour {
		public List<Transform> Targets;
		public Transform CurrentTarget;
		public int RAN;
		// Use this for initialization
		void Start () {
			if(Targets.Count > 0){
			
			// Random.value 0.6 with five targets gives index 3.
			RAN = (int)(Random.value*Targets.Count);
			AIMove AI = (AIMove)GetComponent("AIMove");
			CurrentTarget = Targets[RAN];
			AI.Target = Targets[RAN];

			}
		}
	
		// Update is called once per frame
		void Update () {
		
		}
		void OnTriggerStay(Collider other){
			if(other.transform == CurrentTarget){

				RAN = (int)(Random.value*Targets.Count);
				AIMove AI = (AIMove)GetComponent("AIMove");
				CurrentTarget = Targets[RAN];
				AI.Target = Targets[RAN];


			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hose laid from a fixed start point to the fireman who holds its end. Where the straight line to
/// the end gets blocked, the hose sticks at the last free end position; it comes loose again when
/// the line from the point before is free. Its length is spent along the stuck points.
/// </summary>
public class NavigatingHose : MonoBehaviour {

	public float maximumLength = 20f;
	public bool laying;
	public MainCoupler fromMainCoupler;
	/// <summary>
	/// The fireman holding the end, or null while the end lies elsewhere.
	/// </summary>
	public Fireman owner;

	private List<Vector3> _stuckPoints = new List<Vector3>();
	private Vector3 _lastEnd;

	public List<Vector3> StuckPoints {
		get { return _stuckPoints; }
	}

	public void StartLaying(Vector3 position, Vector3 direction) {
		_stuckPoints.Clear();
		_stuckPoints.Add(position);
		_lastEnd = position;
		laying = true;
		ForcedUpdate();
	}

	public void Clear() {
		_stuckPoints.Clear();
		laying = false;
		owner = null;
	}

	public Vector3 GetLastStuckPoint() {
		return _stuckPoints[_stuckPoints.Count - 1];
	}

	public Vector3 GetSecondLastStuckPoint() {
		return _stuckPoints[_stuckPoints.Count - 2];
	}

	/// <summary>
	/// The length left after the hose laid between the stuck points.
	/// </summary>
	public float GetMaxLengthFromCurretStuckpoint() {
		float length = maximumLength;
		for(int i = 1; i < _stuckPoints.Count; i++) {
			length -= Vector3.Distance(_stuckPoints[i - 1], _stuckPoints[i]);
		}
		return length;
	}

	void LateUpdate() {
		if(laying) {
			ForcedUpdate();
		}
	}

	public void ForcedUpdate() {
		owner = transform.GetComponentInParents<Fireman>();
		if(_stuckPoints.Count == 0) {
			return;
		}
		Vector3 end = owner ? owner.transform.position : transform.position;
		while(_stuckPoints.Count > 1 && !IsBlocked(GetSecondLastStuckPoint(), end)) {
			_stuckPoints.RemoveAt(_stuckPoints.Count - 1);
		}
		if(IsBlocked(GetLastStuckPoint(), end)) {
			_stuckPoints.Add(_lastEnd);
		}
		_lastEnd = end;
	}

	/// <summary>
	/// Solid colliders block, except the floor, characters, what the hose's end belongs to and what
	/// the hose is laid from: the coupler it starts at, else the truck its equipment was stored in.
	/// </summary>
	private bool IsBlocked(Vector3 from, Vector3 to) {
		int mask = ~(1 << LayerMask.NameToLayer("Floor") | 1 << LayerMask.NameToLayer("Character"));
		Transform laidFrom = fromMainCoupler ? fromMainCoupler.transform : transform.GetComponentInParents<CarryableObject>().lastStorage.transform;
		foreach(RaycastHit hit in Physics.RaycastAll(from, to - from, Vector3.Distance(from, to), mask)) {
			if(!hit.collider.isTrigger && hit.transform.root != transform.root && hit.transform.root != laidFrom.root) {
				return true;
			}
		}
		return false;
	}
}

/*
 * Animates a container's access panel with iTween, using one of six motions chosen by the
 * inspector-set type: a hatch scales flat on Z, a side door or trunk rotates about a local axis,
 * and a slide door moves along local Y. Init records the slide targets from the current local
 * transform, then builds an open hashtable, a close hashtable and the iTween function that plays
 * both. Init must run before any open or close call, and Awake calls it. OpenDoor plays the open
 * tween, whose oncomplete message calls CloseDoor, so a plain open swings back shut. Attach plays
 * the same open tween without that callback, so the panel stays open.
 */
using UnityEngine;
using System.Collections;

public class ContainerDoor : MonoBehaviour {

    public enum AccessType {
        Hatch,
        LeftDoor,
        RightDoor,
        LeftSlideDoor,
        RightSlideDoor,
        Trunk,
    }

	/// <summary>
	/// Only SetupAccess reads this, so a change made after Init takes effect only after Init is
	/// called again.
	/// </summary>
	public AccessType type = AccessType.Hatch;

    /// <summary>
    /// Matches the (GameObject, Hashtable) signature shared by iTween.ScaleTo, RotateTo and MoveTo,
    /// so one field can hold whichever function fits the access type.
    /// </summary>
    private delegate void TweenDelegate(GameObject go, Hashtable table);

    /// <summary>
    /// start holds the opening parameters and end the closing ones; tweenDelegate plays both.
    /// </summary>
    private struct AccessInfo {
        public Hashtable start;
        public Hashtable end;
        public TweenDelegate tweenDelegate;

    }

    /// <summary>
    /// Local position at Init time; both slide types tween back to it when closing.
    /// </summary>
    private Vector3 _originalPosition;
    private Vector3 _slidePositionL;
    private Vector3 _slidePositionR;

    private AccessInfo _access;

    /// <summary>
    /// time and easetype are copied into the hashtables when SetupAccess runs, so later edits need
    /// another Init.
    /// </summary>
    public float time = 1.0f;
    public iTween.EaseType easetype = iTween.EaseType.linear;
    /// <summary>
    /// Side doors turn this many degrees about local Z, positive for left and negated for right.
    /// </summary>
    private float _doorRotationDegrees = 90.0f;
    private float _trunkRotationDegrees = 90.0f;

    void Awake() {
        Init();
    }

    public void Init() {
        SetSlidePositions();
        SetupAccess();
    }


    /// <summary>
    /// Must run before SetupAccess, because the slide cases copy these Vector3 values into their
    /// hashtables when they are built.
    /// </summary>
    private void SetSlidePositions() {
        _originalPosition = transform.localPosition;
        _slidePositionL = _originalPosition;
        _slidePositionL.y = _originalPosition.y + transform.localScale.y;
        _slidePositionR = _slidePositionL;
        // Subtracts the same offset instead: with y 0.2 and scale 0.8, L is 1.0 and R is
        // -0.6.
        _slidePositionR.y = _originalPosition.y - transform.localScale.y;
    }

    private void SetupAccess() {
        switch (type) {
            // The hatch opens by scaling Z to 0, and closing sets Z scale to 1 whatever it was
            // before.
            case AccessType.Hatch:
				_access.start = iTween.Hash("name", "openhatch",
				     "ignoretimescale", false,
				     "time", time,
				     "z", 0,
				     "easetype", easetype,
				     "oncomplete", "CloseDoor");

				_access.end = iTween.Hash("name", "closehatch",
				     "ignoretimescale", false,
				     "time", time,
				     "z", 1,
				     "easetype", easetype);

				_access.tweenDelegate = iTween.ScaleTo;
			break;

			case AccessType.LeftDoor:
				_access.start = iTween.Hash("name", "opendoorL",
				    "ignoretimescale", false,
				    "time", time,
				    "z", _doorRotationDegrees,
				    "easetype", easetype,
				    "islocal", true,
				    "oncomplete", "CloseDoor");

				// Closing zeroes local Y rotation as well as Z, although opening only turns Z.
				_access.end = iTween.Hash("name", "closedoor",
				    "ignoretimescale", false,
				    "time", time,
				    "z", 0,
				    "y", 0,
				    "easetype", easetype,
				    "islocal", true);

				_access.tweenDelegate = iTween.RotateTo;
			break;

			case AccessType.RightDoor:
				_access.start = iTween.Hash("name", "opendoorR",
				    "ignoretimescale", false,
				    "time", time,
				    "z", -_doorRotationDegrees,
				    "easetype", easetype,
				    "islocal", true,
				    "oncomplete", "CloseDoor");

				_access.end = iTween.Hash("name", "closedoor",
				    "ignoretimescale", false,
				    "time", time,
				    "z", 0,
				    "y", 0,
				    "easetype", easetype,
				    "islocal", true);

				_access.tweenDelegate = iTween.RotateTo;
			break;

			case AccessType.LeftSlideDoor:
				_access.start = iTween.Hash("name", "openslidedoorL",
				    "ignoretimescale", false,
				    "time", time,
				    "position", _slidePositionL,
				    "easetype", easetype,
				    "islocal", true,
				    "oncomplete", "CloseDoor");

				// Closing returns the door to the local position captured at Init, not to wherever
				// it was when opened.
				_access.end = iTween.Hash("name", "closeslidedoor",
				    "ignoretimescale", false,
				    "time", time,
				    "position", _originalPosition,
				    "easetype", easetype,
				    "islocal", true);

				_access.tweenDelegate = iTween.MoveTo;
			break;

			case AccessType.RightSlideDoor:
				_access.start = iTween.Hash("name", "openslidedoorR",
				    "ignoretimescale", false,
				    "time", time,
				    "position", _slidePositionR,
				    "easetype", easetype,
				    "islocal", true,
				    "oncomplete", "CloseDoor");

				_access.end = iTween.Hash("name", "closeslidedoor",
				    "ignoretimescale", false,
				    "time", time,
				    "position", _originalPosition,
				    "easetype", easetype,
				    "islocal", true);

				_access.tweenDelegate = iTween.MoveTo;
			break;

			// The trunk pivots about local X instead of Z.
			case AccessType.Trunk:
				_access.start = iTween.Hash("name", "opentrunk",
				    "ignoretimescale", false,
				    "time", time,
				    "x", _trunkRotationDegrees,
				    "easetype", easetype,
				    "islocal", true,
				    "oncomplete", "CloseDoor");

				_access.end = iTween.Hash("name", "closetrunk",
				    "ignoretimescale", false,
				    "time", time,
				    "x", 0,
				    "easetype", easetype,
				    "islocal", true);

				_access.tweenDelegate = iTween.RotateTo;
			break;

        }
    }
        
    public void OpenDoor() {
		// tweenDelegate stays null until SetupAccess assigns it, so calling this before Init
		// throws.
		_access.tweenDelegate(gameObject, _access.start);
    }

    public void CloseDoor() {
		_access.tweenDelegate(gameObject, _access.end);
    }

    /// <summary>
    /// Opens the door with its own open tween, without the oncomplete that shuts it again, so
    /// it stays open until CloseDoor; for a hatch that scales Z to 0.
    /// </summary>
    public void Attach() {
		// Clone gives a shallow copy, so removing oncomplete here leaves the shared start table
		// intact for later OpenDoor calls.
		Hashtable table = (Hashtable)_access.start.Clone();
		table.Remove("oncomplete");

		_access.tweenDelegate(gameObject, table);
    }
}

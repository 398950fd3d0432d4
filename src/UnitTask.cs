/*
 * Base for tasks whose subclasses run Update each frame. Begin claims the target xn for the
 * fireman unless several targetters are allowed; if another already holds it, xn is dropped and
 * the fireman's task cleared. End releases only its own claim.
 */
using UnityEngine;

public abstract class UnitTask {
    protected Fireman _fireman;
    protected Unit _unit;
    protected bool _canHaveMultipleTargetters;

    protected FireTruck _firetruck;
    protected TaskTarget xn;
    protected bool taskCompleted;

    public abstract void Update();

    protected UnitTask(Fireman fireman) {
        _fireman = fireman;
    }

    protected UnitTask(Unit unit) {
        _unit = unit;
    }

    protected void StopVehicle(bool value) {
        if (_firetruck != null) {
            _firetruck.StopVehicle = value;
        }
    }

    public virtual void Begin() {
        if (_fireman != null) {
            _fireman.GetMovementAgent().Stop();
        }

        if (!_canHaveMultipleTargetters) {

            // xn must be set before Begin when single targetting applies.
            if (xn.IsTargetedBy == null) {
                xn.IsTargetedBy = _fireman;
            } else {
                if (_fireman != null) {
                    _fireman.CurrentTask = null;
                }
                xn = null;
            }
        }
    }

    public virtual void End() {

        if (!_canHaveMultipleTargetters) {
            if (xn != null)
            if (xn.IsTargetedBy == _fireman) {
                xn.IsTargetedBy = null;
            }
        }

    }

    /// <summary>
    /// Lets the fire truck move again.
    /// </summary>
    public void NextTaskEnd() {
        StopVehicle(false);
    }

    /// <summary>
    /// Distance ignoring height, e.g. (0,5,0) and (3,0,4) give 5.
    /// </summary>
    protected static float xyDist(Vector3 vec1, Vector3 vec2) {
        vec1.y = 0;
        vec2.y = 0;
        return (vec1 - vec2).magnitude;
    }

}

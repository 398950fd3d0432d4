/*
 * Keeps one lazily created shared object holding a vehicle list and a level name, reached only
 * through Instance.
 */
using System.Collections.Generic;

public class DispatchData {
    List<Vehicle> _vehicles;

    DispatchData() {
        _vehicles = new List<Vehicle>();
    }

    public List<Vehicle> Vehicles {
        get { return _vehicles; }
        set { _vehicles = value; }
    }

    public void Reset() {
        // Empties the current list in place and leaves LevelToLoad unchanged.
        _vehicles.Clear();
    }

    public string LevelToLoad {
        get; set;
    }

    static DispatchData _instance;
    public static DispatchData Instance {
        get {
            if (_instance == null) { _instance = new DispatchData(); }
            return _instance;
        }
    }
}

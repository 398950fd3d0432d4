/*
 * Lazily loaded singleton asset that holds the list of game events. Instance loads it from
 * Resources on first access, and Create replaces the list with an empty one.
 */
using UnityEngine;

using System.Collections.Generic;

public class EventHolder : ScriptableObject
{
    static EventHolder _instance;

    public static EventHolder Instance
    {
        get
        {
            if (_instance == null)
                _instance = (EventHolder)Resources.Load("Scriptable Objects/EventHolder", typeof(EventHolder));
            
            return _instance;
        }
    }

    public List<GameEvent> events;

    public void Create()
    {
        events = new List<GameEvent>();
    }
}

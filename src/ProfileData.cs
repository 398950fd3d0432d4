/*
 * Holds the named player profiles with their last-played times and the latest player's name, and
 * serializes both under the keys "profiles" and "latestPlayer", which the deserializing
 * constructor reads back by the same names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;


[System.Serializable]
public struct PlayerProfile
{
    public string name;
    public System.DateTime lastPlayed;

    public PlayerProfile(string playerName, System.DateTime lastTimeWhenPlayed)
    {
        this.name = playerName;
        this.lastPlayed = lastTimeWhenPlayed;
    }
}

[System.Serializable]
public class ProfileData : ISerializable
{
    
    public List<PlayerProfile> profiles;
    public string latestPlayer;

    public ProfileData()
    {
        // Starts with an empty list so profiles can be added at once, while latestPlayer stays
        // null until set.
        profiles = new List<PlayerProfile>();
    }


    #region ISerializable Members

    public ProfileData(SerializationInfo info, StreamingContext ctxt)
    {
        // These key names must match the ones written in GetObjectData, or loading a saved file
        // fails.
        profiles = (List<PlayerProfile>)info.GetValue("profiles", typeof(List<PlayerProfile>));
        latestPlayer = (string)info.GetValue("latestPlayer", typeof(string));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("profiles", profiles);
        info.AddValue("latestPlayer", latestPlayer);
    }

    #endregion
}

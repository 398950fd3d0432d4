/*
 * Keeps a cached copy of the player profiles and the latest player name read through
 * SaveLoadProfiles, and writes new profiles back through it. On start it loads the data, and if
 * the latest player has a profile, it makes that name the active player on the PlayerProfile
 * object. It then loads the main menu scene when no Logout object exists in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageProfilesOnFile : MonoBehaviour
{
    private List<PlayerProfile> _profiles;
    private string _latestPlayer;

    private void Start()
    {
        Debug.Log("Ladataan profiilit...");
        SaveLoadProfiles.Load();
        var profileData = SaveLoadProfiles.GetData();
        if (profileData != null)
        {
            _profiles = profileData.profiles;
            _latestPlayer = profileData.latestPlayer;
        }

        // When no data was loaded, _latestPlayer stays null and the profile loop is skipped.
        if (_latestPlayer != null)
        {
            foreach (var player in _profiles)
            {
                if (player.name == _latestPlayer)
                {
                    var gobj = GameObject.Find("PlayerProfile");
                   
                    var prifilesOnFile = gobj.GetComponent<ActivePlayer>();
                    //set the latest player active.
                    prifilesOnFile.Player = _latestPlayer;
                    var logoutButton = GameObject.Find("Logout");
                    
                    if (logoutButton == null)
                    {
                        //MainMenu Form wasn't loaded we must be in front of it
                        Application.LoadLevel("2_MainMenu");
                    }
                }
            }
        }
    }

    public void LoadProfileFromDisk()
    {
        SaveLoadProfiles.Load();
        var profileData = SaveLoadProfiles.GetData();
        if (profileData != null)
        {
            _profiles = profileData.profiles;
            _latestPlayer = profileData.latestPlayer;
        }
    }

    public void SaveProfileToFile(string name)
    {
        // Duplicate names are detected against _profiles as cached by the last load. This method
        // does not add the new profile to that cache, so GetProfiles reflects it only after
        // LoadProfileFromDisk.
        var exists = false;
        if (_profiles != null)
        {
            foreach (var t in _profiles)
            {
                if (t.name == name)
                    exists = true;
            }
        }

        if (!exists)
        {
            var profile = new PlayerProfile(name, System.DateTime.Now);
            SaveLoadProfiles.AddProfile(profile);
        }
        // The latest player is recorded and the data saved even when the profile already existed.
        SaveLoadProfiles.AddLatestPlayer(name);
        SaveLoadProfiles.Save();
    }

    //Used in LoginProfilesTable to get the list for showing purposes
    public List<PlayerProfile> GetProfiles()
    {
        return _profiles;
    }

    //Used in LoginAssignProfileButton
    public string GetLatestPlayer()
    {
        return _latestPlayer;
    }

    /*
     * Used by LoginAssignProfile Button to see if player already has profile on this machine.
     */

    public bool CheckIfProfileExsists(string name)
    {
        // Returns false before any profiles are loaded. Names are compared by exact,
        // case-sensitive string equality.
        if (_profiles == null)
            return false;
        foreach (var profile in _profiles)
        {
            if (profile.name == name)
                return true;
        }
        return false;
    }
}

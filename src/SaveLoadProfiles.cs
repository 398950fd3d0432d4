using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;




public class SaveLoadProfiles
{
    public static ProfileData _data;
    public  SaveLoadProfiles()
    {
    }

   /// <summary>
   /// A relative path, resolved against the process's current directory.
   /// </summary>
   public static string currentFilePath = "ProfileData.rsd";
    /// <summary>
    /// Saves data to .rsd file (same file as new / load data).
    /// </summary>
    public static void Save()
    {
        Save(currentFilePath);
    }

    public static void Save(string filePath)
    {
        //If no save file to write to - create a standard one.
        ProfileData data;
        // With no data loaded, an empty ProfileData is written but not kept in _data, so
        // AddLatestPlayer still does nothing afterwards.
        if (_data == null)
        {
            data = new ProfileData();

        }
        else
            data = _data;

        // stream output file
        System.IO.Stream outStream = File.Open(filePath, FileMode.Create);

        // make binary format and serializetr
        var binaryFormatter = new BinaryFormatter();
        // FileMode.Create replaces any existing file. Load sets the same binder, so both
        // directions resolve types the same way.
        binaryFormatter.Binder = new VersionDeserializationBinder();
        // serialize to stream and close
        binaryFormatter.Serialize(outStream, data);
        outStream.Close();
    }

    /// <summary>
    /// Load the  .rsd file (same file as new / save data)
    /// </summary>
    public static void Load()
    {
        Load(currentFilePath);
    }


    public static void Load(string filePath)
    {
        // If file exists, return it
        if (File.Exists(filePath))
        {
            ProfileData data = new ProfileData();
            System.IO.Stream inStream = File.Open(filePath, FileMode.Open);
            var binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new VersionDeserializationBinder();
            data = (ProfileData)binaryFormatter.Deserialize(inStream);

            inStream.Close();
            _data = data;
        }
        else
        {
            // A missing file only logs; _data keeps its previous value, which may be null.
            Debug.Log("No profiles available");

        }
    }

    public static ProfileData GetData()
    {
        return _data;
    }

    /// <summary>
    /// Adds the latest player. Saves the name of the player that was play the game last time so that 
    /// if that profile still exists this profile is loaded automatically when starting game.
    /// </summary>
    public static void AddLatestPlayer(string player)
    {
        // Does nothing until a profile has been added or a file loaded.
        if (_data != null)
        {
            _data.latestPlayer = player;
        }
    }

    public static void AddProfile(PlayerProfile profile)
    {
        if (_data == null)
            _data = new ProfileData();
        _data.profiles.Add(profile);
    }
}

using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Linq;

public class PlayerData
{
    private EntityData _data;
    /// <summary>
    /// Creates player data with a standard id.
    /// </summary>
    public PlayerData()
    {
        //Creating a dummy dictionary.
       Dictionary<string, string> dict = new Dictionary<string, string>();
            // The default instance holds only this entry; every other value appears on its first
            // write or, for several getters, on its first read.
            dict.Add("id", "PlayerData");
            _data = new EntityData(dict);
    }

    public PlayerData(EntityData data)
    {
        _data = data;
    }


    public EntityData Data
    {
        get { return _data; }
    }

    #region Seen

    /// <summary>
    /// Check if the item is seen, by default saves value in data
    /// </summary>
    public bool IsSeenItem(string id, bool setSeen = false)
    {
        // Only the key's presence decides; the stored value is not read here.
        if (Data.Has(id))
            return true;
        else
        {
            // The item is recorded only on the unseen path, so the call that records it still
            // returns false and the next call returns true.
            if (setSeen)
                SetSeenItem(id);
            return false;
        }
    }
    /// <summary>
    /// Set item as seen.
    /// </summary>
    public void SetSeenItem(string id)
    {
        Data.Add(id, Boolean.TrueString);
    }

    #endregion


    #region Encounters
    /// <summary>
    /// Sets the cooldown of an encounter. An encounter should not occure if
    /// the cooldown is != 0
    /// </summary>
    public void SetEventCooldown(int id, int cooldown)
    {
        // Ids are padded to at least three digits: id 7 is stored as "event_007", id 1234 as
        // "event_1234".
        Data.Add("event_" + id.ToString("D3"), cooldown.ToString());
    }

    /// <summary>
    /// Gets the cooldown for vent by id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns>Returns -1 if no event registered with id</returns>
    public int GetEventCooldown(int id)
    {
        // -1 means no cooldown was ever stored for the id, while a stored 0 comes back as 0, so
        // callers can tell the two apart.
        return Data.GetAsInt("event_" + id.ToString("D3"), -1);

    }
    #endregion

    /// <summary>
    /// Gets or sets wheter mission is on or not.
    /// </summary>
    public bool IsMissionOn
    {
        get { return _data.GetAsBool("ismissionon", false); }
        set { _data.Add("ismissionon", value.ToString()); }
    }

    #region Patients
    /// <summary>
    /// These names are the stored keys; renaming them hides counts already saved under the old
    /// names.
    /// </summary>
    string patientRescuedKey = "patientsrescued";
    string patientsDiedKey = "patientsdied";


    /// <summary>
    /// Returns the numbers of patients you have rescued
    /// </summary>
    public int PatiensRescued
    {
        get { return _data.GetAsInt(patientRescuedKey, 0); }
        private set
        {

            if (_data.Has(patientRescuedKey))
                _data.StatDictionary[patientRescuedKey] = value.ToString();
            else
                _data.StatDictionary.Add(patientRescuedKey, value.ToString());
        }
    }

    /// <summary>
    /// Returns the numbers of patients that died
    /// </summary>
    public int PatiensDied
    {
        get { return _data.GetAsInt(patientsDiedKey, 0); }
        private set
        {

            if (_data.Has(patientsDiedKey))
                _data.StatDictionary[patientsDiedKey] = value.ToString();
            else
                _data.StatDictionary.Add(patientsDiedKey, value.ToString());
        }

    }

    /// <summary>
    /// Returns the current mission
    /// </summary>
    public int CurrentMission
    {
        get { return _data.GetAsInt("missionnumber", 0); }
        set { _data.Add("missionnumber", value.ToString()); }
    }

    /// <summary>
    /// Increases the number of patients rescued.
    /// </summary>
    /// <param name="numberOfPatientsRescued"></param>
    public void IncreasePatientsRescued(int numberOfPatientsRescued = 1)
    {
        // A missing key counts as 0, so the first call stores the increment itself; from 4,
        // IncreasePatientsRescued(2) stores 6.
        int temp = _data.GetAsInt(patientRescuedKey, 0);
        temp += numberOfPatientsRescued;
        PatiensRescued = temp;

    }

    /// <summary>
    /// Increases the number of patients died.
    /// </summary>
    /// <param name="numberOfPatientsDied"></param>
    public void IncreasePatientsDied(int numberOfPatientsDied = 1)
    {
        // Same rule as for rescued patients: a missing key counts as 0.
        int temp = _data.GetAsInt(patientsDiedKey, 0);
        temp += numberOfPatientsDied;
        PatiensDied = temp;
    }

    #endregion

    #region Missions

    /// <summary>
    /// Registers a mission as ongoing. Must be called when start a mission! Because we must know the type of mission
    /// when the mission is finished/aborted in order to save it to playerinfo
    /// </summary>
    /// <param name="type"></param>
    public void StartMission(string id, MissionType type)
    {
        // The type is written only when absent, so a mission keeps the type it was first
        // registered with.
        SetMissionType(id, type);
        // Completed is reset every time, so restarting a finished mission marks it unfinished
        // again.
        SetIsCompleted(id, false);
        // With the date removed, the mission reads back as year 0, month 0 until it is completed
        // again.
        string key = FormDateCompletedKey(id);

        // it shouldn't be there but yyeah
        if (_data.Has(key))
            _data.Remove(key);
       
        // An existing failed flag is left as it is, so an earlier abort still counts after a
        // restart; only a first start writes False.
        string abandonedKey = FormHasFailedKey(id);
        if (!_data.Has(abandonedKey))
            SetAborted(id, false);
    }

    /// <summary>
    /// Set mission as a mission that player has abandoned. Optionally you can set the missionType, which improves data consistency.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void SetMissionAborted(string id, MissionType type)
    {
        string missionTypeKey = FormMissionTypeKey(id);
        if (!_data.StatDictionary.ContainsKey(missionTypeKey))
        {
            SetMissionType(id, type);
        }
        SetIsCompleted(id, false);
        SetAborted(id, true);

    }

    /// <summary>
    /// Returns MissionType enum given a string.
    /// </summary>
    /// <param name="typeString"></param>
    /// <returns></returns>
    public MissionType? GetMissionTypeByString(string typeString)
    {
       

        foreach (PlayerData.MissionType missionTypeValue in Enum.GetValues(typeof(PlayerData.MissionType)))
        {
            // The comparison ignores case, so "medical" and "MEDICAL" both give Medical.
            // typeString must not be null, and a name matching no member returns null.
            if (typeString.ToLower() == missionTypeValue.ToString().ToLower())
                return missionTypeValue;            
        }      

        return null;

    }

    /// <summary>
    /// Set mission as completed successfully
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void SetMissionCompleted(string id, MissionType type, int year = 0, int month = 0)
    {
        
        string missionTypeKey = FormMissionTypeKey(id);
        string abandonedKey = FormHasFailedKey(id);
        if (!_data.StatDictionary.ContainsKey(missionTypeKey))
        {
            SetMissionType(id, type);
        }
        // Failed is only initialised here and never cleared, so a mission that was aborted earlier
        // and is later completed reports both flags.
        if (!_data.StatDictionary.ContainsKey(abandonedKey))
        {
            SetAborted(id, false);
        }
        SetIsCompleted(id, true);
        // Year and month default to 0, which stores "0000_00"; such missions read back as
        // completed in year 0, month 0.
        SetMissionCompletedDate(id, year, month);
       
    }

    private void SetMissionCompletedDate(string id, int year, int month)
    {
        string dateCompletedKey = FormDateCompletedKey(id);
        string dateCompletedValue = FormDateCompletedValue(year, month);
        _data.Add(dateCompletedKey, dateCompletedValue);
    }

    /// <summary>
    /// Sets mission type
    /// </summary>
    private void SetMissionType(string id, MissionType type)
    {
        string key = FormMissionTypeKey(id);
        if (!_data.StatDictionary.ContainsKey(key))
        {
            _data.StatDictionary.Add(key, type.ToString());
        }

    }

    /// <summary>
    /// Set mission as completed.
    /// </summary>
    private void SetIsCompleted(string id, bool isCompleted)
    {
        string key = FormIsCompletedKey(id);
        string value = isCompleted ? Boolean.TrueString : Boolean.FalseString;
        if (!_data.StatDictionary.ContainsKey(key))
        {
            _data.StatDictionary.Add(key, value);
        }
        else
            _data.StatDictionary[key] = value;
    }


    /// <summary>
    /// Sets a mission as "aborted" by the player.
    /// </summary>
    private void SetAborted(string id, bool isAborted)
    {
        string key = FormHasFailedKey(id);
       

        string value = isAborted ? Boolean.TrueString : Boolean.FalseString;

        if (!_data.StatDictionary.ContainsKey(key))
        {
            _data.StatDictionary.Add(key, value);
        }
        else
            _data.StatDictionary[key] = value;
    }

    private string FormMissionTypeKey(string id)
    {
        return missionKeyParts[0] + id + missionKeyParts[2];
    }

    private string FormIsCompletedKey(string id)
    {
        return missionKeyParts[0] + id + missionKeyParts[1];
    }

    private string FormDateCompletedKey(string id)
    {
        return missionKeyParts[0] + id + missionKeyParts[4];
    }

    private string FormDateCompletedValue(int year, int month)
    {
        // The widths pad but never truncate: year 5, month 3 gives "0005_03", and year 12345 gives
        // "12345_03". FormDate splits on the underscore, so this layout has to stay in step with
        // it.
        return year.ToString("D4") + "_" + month.ToString("D2");
    }

    private string FormHasFailedKey(string id)
    {
        return missionKeyParts[0] + id + missionKeyParts[3];
    }

    /// <summary>
    /// Index meaning: 0 prefix, 1 completed flag, 2 type, 3 failed flag, 4 completion date. For id
    /// "12" the keys are missiondata_12_completed, missiondata_12_type, missiondata_12_failed and
    /// missiondata_12_date.
    /// </summary>
    private string[] missionKeyParts = new string[] { "missiondata_", "_completed", "_type", "_failed", "_date" };



     /// <summary>
    /// Retrieves all missions that has been completed or played.
    /// </summary>
    public Dictionary<string, MissionData> GetAllMissions()
    {
        Dictionary<string, MissionData> dict = new Dictionary<string, MissionData>();

        // Entries are rebuilt from flat keys of the form missiondata_<id><suffix>, and every key
        // for the same id merges into one MissionData. Keys holding none of the four suffixes
        // create no entry.
        foreach (KeyValuePair<string, string> kvp in _data.StatDictionary)
        {
            // trim away the beginning key part.
            string keyWithoutPrefix = kvp.Key;               
            keyWithoutPrefix = keyWithoutPrefix.Replace(missionKeyParts[0], string.Empty);
          
            // A key is classified by the first suffix it contains, tested in the order completed,
            // type, failed, date, so reordering these blocks changes the result for any key
            // holding more than one of them.
            if (keyWithoutPrefix.Contains(missionKeyParts[1]))
            {
                // Values under completed and failed keys must be "True" or "False" in any letter
                // case; anything else makes Boolean.Parse throw and ends the whole scan.
                bool isCompleted = Boolean.Parse(kvp.Value);
                keyWithoutPrefix = keyWithoutPrefix.Replace(missionKeyParts[1], string.Empty);
                if (!dict.ContainsKey(keyWithoutPrefix))
                    dict.Add(keyWithoutPrefix, new MissionData());
                MissionData data = dict[keyWithoutPrefix];
                data.isCompleted = isCompleted;

                continue;
            }
            if (keyWithoutPrefix.Contains(missionKeyParts[2]))
            {
                // The stored name must match a member exactly. SetMissionType writes it with
                // ToString, so the values it writes parse back.
                MissionType missionType = (MissionType)Enum.Parse(typeof(MissionType), kvp.Value);
                keyWithoutPrefix = keyWithoutPrefix.Replace(missionKeyParts[2], string.Empty);
                if (!dict.ContainsKey(keyWithoutPrefix))
                    dict.Add(keyWithoutPrefix, new MissionData());
                MissionData data = dict[keyWithoutPrefix];
                data.type = missionType;
                continue;
            }
            if (keyWithoutPrefix.Contains(missionKeyParts[3]))
            {
                bool isFailed = Boolean.Parse(kvp.Value);
                keyWithoutPrefix = keyWithoutPrefix.Replace(missionKeyParts[3], string.Empty);
                if (!dict.ContainsKey(keyWithoutPrefix))
                    dict.Add(keyWithoutPrefix, new MissionData());
                MissionData data = dict[keyWithoutPrefix];
                data.hasFailed = isFailed;
                continue;
            }
            if (keyWithoutPrefix.Contains(missionKeyParts[4]))
            {
                int month = 0;
                int year = 0;
                // A date that does not parse is logged and skipped; the mission keeps whatever its
                // other keys set, and its year and month stay 0.
                bool isParseDateOk = FormDate(kvp.Value, out year,out month);
                if (!isParseDateOk)
                {
                    Debug.LogError("Something went wrong when tried to parse mission completed date. Value looks like this: " + kvp.Value);                      
                    continue;
                }
                keyWithoutPrefix = keyWithoutPrefix.Replace(missionKeyParts[4], string.Empty);
                if (!dict.ContainsKey(keyWithoutPrefix))
                    dict.Add(keyWithoutPrefix, new MissionData());
                MissionData data = dict[keyWithoutPrefix];
                data.monthWhenCompleted = month;
                data.yearWhenCompleted = year;
            }
        }

        return dict;
    }

    private bool FormDate(string dateString, out int year, out int month)
    {
        // Exactly one underscore is required; "0005_03" gives year 5, month 3. When only the month
        // fails, year keeps its parsed value and month is 0.
        string[] strings = dateString.Split('_');
        if (strings.Length == 2)
        {
            bool yearParseResult = int.TryParse(strings[0].Trim(), out year);
            if (!yearParseResult)
            { 
                month = 0; 
                return false; 
            }
            bool monthParseResult = int.TryParse(strings[1].Trim(), out month);           
            return monthParseResult;
        }
        year = 0;
        month = 0;
        return false;
    }

    /// <summary>
    /// Returns how many missions the player has played. Optional: Specify a type for more detailed info. Set out parameters completed and abandoned to how many missions of each category.
    /// </summary>
    /// <returns></returns>
    public int GetTotalNumbersOfMissions(out int abandoned, out int completed, MissionType? type = null)
    {
        int numbers = 0;

        abandoned = 0;
        completed = 0;
        bool filterByType = type != null;
        Dictionary<string, MissionData> dict = GetAllMissions();
        foreach (KeyValuePair<string, MissionData> kvp in dict)
        {
            // Completed and abandoned are counted independently: one mission can add to both, and
            // one with neither flag adds only to the total.
            if (!filterByType || type.Value == kvp.Value.type)
            {
                numbers++;
                if (kvp.Value.isCompleted)
                    completed++;
                if (kvp.Value.hasFailed)
                    abandoned++;
            }

        }

        return numbers;
    }

    /// <summary>
    /// Returns how many missions the player has played. Optional: Specify a type for more detailed info.
    /// </summary>
    /// <returns></returns>
    public int GetTotalNumberOfMissions(MissionType? type = null)
    {
        if (type == null)
            return GetAllMissions().Count();
        else
            return GetAllMissionsOfType(type.Value).Count();
    }


    /// <summary>
    /// Returns total number of missions abandoned.
    /// </summary>
    /// <returns></returns>
    public int GetTotalNumberOfAbandonedMissions()
    {
        int i = 0;
        Dictionary<string, MissionData> dict = GetAllMissions();
        foreach (KeyValuePair<string, MissionData> kvp in dict)
        {
            if (kvp.Value.hasFailed)
                i++;
        }
        return i;
    }

    /// <summary>
    /// Returns how many missions the player has completed.
    /// </summary>
    /// <returns></returns>
    public int GetTotalNumberOfCompletedMissions()
    {
        int i = 0;
        Dictionary<string, MissionData> dict = GetAllMissions();
        foreach (KeyValuePair<string, MissionData> kvp in dict)
        {
            if (kvp.Value.isCompleted)
                i++;
        }
        return i;
    }

    /// <summary>
    /// Returns all missions that played at a specific month set as the in-game date.
    /// </summary>
    public Dictionary<string, MissionData> GetMissionsDuringMonth(int year, int month)
    {
        Dictionary<string, MissionData> all = GetAllMissions();

        Dictionary<string,MissionData> missionsDuringMonth = new Dictionary<string,MissionData>();
        foreach (KeyValuePair<string, MissionData> kvp in all)
        {
            // Missions that were never completed have year and month 0, so a query for 0, 0
            // returns them as well.
            if (kvp.Value.yearWhenCompleted == year && kvp.Value.monthWhenCompleted == month)
                missionsDuringMonth.Add(kvp.Key, kvp.Value);
        }
        return missionsDuringMonth;
    }

    /// <summary>
    /// Returns all missions that match given type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Dictionary<string,MissionData> GetAllMissionsOfType(MissionType type)
    {
        // GetAllMissions builds a new dictionary, so removing entries here leaves the player data
        // untouched. Keys are collected first because a Dictionary cannot be changed while it is
        // being enumerated.
        Dictionary<string, MissionData> all = GetAllMissions();
      
        List<string> keysToBeRemoved = new List<string>();
        foreach (KeyValuePair<string, MissionData> kvp in all)
        {
            // A mission with no stored type holds the enum default, InteriorFire, so it is kept
            // when filtering for that type.
            if(kvp.Value.type != type)
                keysToBeRemoved.Add(kvp.Key);
        }
        foreach (string keyToRemove in keysToBeRemoved)
        {
            all.Remove(keyToRemove);
        }

        return all;
    }

    #endregion

    /// <summary>
    /// Action for when the player increases rank.
    /// </summary>
    public event Action<PlayerData> playerRankChanged;

    /// <summary>
        /// Gets the player experience level
        /// </summary>
    public int ExperienceLevel
    {
        get
        {

            // Reading the level stores "0" when the key is missing. IncreaseExperienceLevel only
            // raises an existing key, so the level must be read at least once first, or the
            // increase returns false and nothing changes.
            if (!Data.StatDictionary.ContainsKey("gamestate"))
            {
                Data.StatDictionary.Add("gamestate", "0");
            }
            return int.Parse(Data.StatDictionary["gamestate"]);
        }
    }

    /// <summary>
    /// increases players experience level
    /// </summary>
    public bool IncreaseExperienceLevel()
    {
        if (Data.Has("gamestate"))
        {
            int currExp = Data.GetAsInt("gamestate", 0);
            currExp++;
            // The new value is stored before the event fires, so handlers that read
            // ExperienceLevel see the raised level.
            Data.StatDictionary["gamestate"] = currExp.ToString();

            if (playerRankChanged != null)
                playerRankChanged(this);

            return true;
        }
        return false;
    }

    #region Setting related properties

    /// <summary>
    /// Turns help / tutorials on /off.
    /// </summary>
    public static bool HelpState
    {
        // These settings are static and live in PlayerPrefs, so every PlayerData instance shares
        // them and they are not part of the entity data.
        get { return GetPlayerPrefsBoolValue("help"); }
        set { SetPlayerPrefsBoolValue("help", value); }
    }

    /// <summary>
    /// Gets or sets the camera scroll speed.
    /// </summary>
    public static float ScrollSpeedValue
    {
        get { return PlayerPrefs.GetFloat("ScrollSpeed", Config.UserCameraSpeed); }
        set { PlayerPrefs.SetFloat("ScrollSpeed", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Turns the fire indicator on/off.
    /// </summary>
    public static bool FireIndicatorState
    {
        get { return GetPlayerPrefsBoolValue("fireindicators"); }
        set { SetPlayerPrefsBoolValue("fireindicators", value); }
    }

    /// <summary>
    /// Turns the floating buildung texts on/off.
    /// </summary>
    public static bool FloatingTextsState
    {
        get { return GetPlayerPrefsBoolValue("floatingtexts"); }
        set { SetPlayerPrefsBoolValue("floatingtexts", value); }
    }

    /// <summary>
    /// Turns the minimap on/off.
    /// </summary>
    public static bool MinimapState
    {
        get { return GetPlayerPrefsBoolValue("minimap"); }
        set { SetPlayerPrefsBoolValue("minimap", value); }
    }

    /// <summary>
    /// Turns if the namning of the room is shown or off.
    /// </summary>
    public static bool RoomIndicatorState
    {
        get
        {
            return GetPlayerPrefsBoolValue("roomindicator");
        }
        set
        {
            SetPlayerPrefsBoolValue("roomindicator", value);
        }
    }

    /// <summary>
    /// Turns clouds on/off.
    /// </summary>
    public static bool CloudsState
    {
        get { return GetPlayerPrefsBoolValue("clouds"); }
        set { SetPlayerPrefsBoolValue("clouds", value); }
    }

    /// <summary>
    /// Gets or sets the state of lights.
    /// </summary>
    public static bool LightState
    {
        get { return GetPlayerPrefsBoolValue("lights"); }
        set { SetPlayerPrefsBoolValue("lights", value); }
    }

    /// <summary>
    /// Gets or sets wheter antialiasing is enabled or not.
    /// </summary>
    public static bool AntiAliasingState
    {
        get
        {
            return GetPlayerPrefsBoolValue("antialiasing");
        }
        set
        {
            SetPlayerPrefsBoolValue("antialiasing", value);
        }
    }

    /// <summary>
    /// Gets or sets the overall quality of scene.
    /// </summary>
    public static string QualityLevel
    {
        get { return PlayerPrefs.GetString("qualitylevel", "High"); }
        set { PlayerPrefs.SetString("qualitylevel", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Gets or sets the overall texture quality of the scene.
    /// </summary>
    public static string TextureLevel
    {
        get { return PlayerPrefs.GetString("texturelevel", "FullRes"); }
        set { PlayerPrefs.SetString("texturelevel", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Gets or sets the post process effects state.
    /// </summary>
    public static bool PostProcessEffectState
    {
        get
        {
            return GetPlayerPrefsBoolValue("postprocess");
        }
        set
        {
            SetPlayerPrefsBoolValue("postprocess", value);
        }
    }

    /// <summary>
    /// Gets or sets the vsync state.
    /// </summary>
    public static bool VSyncState
    {
        get { return GetPlayerPrefsBoolValue("vsync"); }
        set { SetPlayerPrefsBoolValue("vsync", value); }
    }

    /// <summary>
    /// Gets or sets the water reflection state.
    /// </summary>
    public static bool WaterReflectionState
    {
        get { return GetPlayerPrefsBoolValue("reflection"); }
        set { SetPlayerPrefsBoolValue("reflection", value); }
    }

    /// <summary>
    /// Gets or sets the water refractionq state.
    /// </summary>
    public static bool WaterRefractionState
    {
        get { return GetPlayerPrefsBoolValue("refraction"); }
        set { SetPlayerPrefsBoolValue("refraction", value); }
    }


    /// <summary>
    /// Gets or sets the state of shadows drawing.
    /// </summary>
    public static bool ShadowState
    {
        get { return GetPlayerPrefsBoolValue("shadows"); }
        set { SetPlayerPrefsBoolValue("shadows", value); }
    }

    /// <summary>
    /// Gets or sets the state of the master volume (turns on and off all sound)
    /// </summary>
    public static bool MasterEnabled
    {
        get { return GetPlayerPrefsBoolValue("masterenabled"); }
        set { SetPlayerPrefsBoolValue("masterenabled", value); }
    }

    /// <summary>
    /// Gets or sets the the state of if music is enabled or not.
    /// </summary>
    public static bool MusicEnabled 
    {
        get { return GetPlayerPrefsBoolValue("musicenabled"); }
        set { SetPlayerPrefsBoolValue("musicenabled", value); }
    }

    /// <summary>
    /// Gets or sets the state of if sound effects are enabled or not.
    /// </summary>
    public static bool SFXEnabled 
    {
        get { return GetPlayerPrefsBoolValue("sfxenabled"); }
        set { SetPlayerPrefsBoolValue("sfxenabled", value); }
    }

    /// <summary>
    /// Gets or sets the current value of the master volume audio mixer group.
    /// </summary>
    public static float MasterVolume
    {
        get { return PlayerPrefs.GetFloat("MasterVolume", 1.0f); }
        set { PlayerPrefs.SetFloat("MasterVolume", value); PlayerPrefs.Save(); }
    }
    /// <summary>
    /// Gets or sets the current value of the music audio mixer group.
    /// </summary>
    public static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("MusicVolume", 1.0f); }
        set { PlayerPrefs.SetFloat("MusicVolume", value); PlayerPrefs.Save(); }
    }
    /// <summary>
    /// Gets or sets value of the sfx audio mixer group.
    /// </summary>
    public static float SFXVolume
    {
        get { return PlayerPrefs.GetFloat("SFXVolume", 1.0f); }
        set { PlayerPrefs.SetFloat("SFXVolume", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Gets or sets the type of speakers the player uses.
    /// </summary>
    public static string SpeakerValue
    {
        get { return PlayerPrefs.GetString("speaker", "Stereo"); }
        set { PlayerPrefs.SetString("speaker", value); PlayerPrefs.Save(); }
    }

    #endregion

    #region places props 
    public bool ArePreplacedPropsPlaced
    {
        get 
        {                                
            if (_data.Has("preplacedprops"))
                return bool.Parse(_data.Get("preplacedprops"));
            else
            {
                // The first read before any write stores False, so the key exists after it.
                this.ArePreplacedPropsPlaced = false;
                return false;
            }
        }
        set 
        {
            string prefsValue = value ? Boolean.TrueString : Boolean.FalseString;
            _data.Add("preplacedprops", prefsValue);     
        }
    }
    #endregion

    #region gui related (promptscreens mm )
    public bool IsFireMissionPromptShown
    {
        get { return GetPlayerDataBoolValue("IsFireMissionPromptShown"); }
        set { SetPlayerDataBoolValue("IsFireMissionPromptShown", value); }
    }

    public bool IsTrafficMissionPromptShown
    {
        get { return GetPlayerDataBoolValue("IsTrafficMissionPromptShown"); }
        set { SetPlayerDataBoolValue("IsTrafficMissionPromptShown", value); }
    }

    public bool IsMedicalMissionPromptShown
    {
        get { return GetPlayerDataBoolValue("IsMedicalMissionPromptShown"); }
        set { SetPlayerDataBoolValue("IsMedicalMissionPromptShown", value); }
    }

    public bool IsStationWelcomePromptShown
    {
        get { return GetPlayerDataBoolValue("IsStationWelcomePromptShown"); }
        set { SetPlayerDataBoolValue("IsStationWelcomePromptShown", value); }
    }

    public bool IsPropShopPromptShown
    {
        get { return GetPlayerDataBoolValue("IsPropShopPromptShown"); }
        set { SetPlayerDataBoolValue("IsPropShopPromptShown", value); }
    }

    public bool IsUnitManagementPromptShown
    {
        get { return GetPlayerDataBoolValue("IsUnitManagementPromptShown"); }
        set { SetPlayerDataBoolValue("IsUnitManagementPromptShown", value); }
    }

    public bool IsRecruitmentMenuPromptShown
    {
        get { return GetPlayerDataBoolValue("IsRecruitmentMenuPromptShown"); }
        set { SetPlayerDataBoolValue("IsRecruitmentMenuPromptShown", value); }
    }

    public bool IsChiefsOfficePromptShown
    {
        get { return GetPlayerDataBoolValue("IsChiefsOfficePromptShown"); }
        set { SetPlayerDataBoolValue("IsChiefsOfficePromptShown", value); }
    }

    public bool IsAlarmStatePromptShown
    {
        get { return GetPlayerDataBoolValue("IsAlarmStatePromptShown"); }
        set { SetPlayerDataBoolValue("IsAlarmStatePromptShown", value); }
    }

    public bool IsPropPlacementPromptShown
    {
        get { return GetPlayerDataBoolValue("IsPropPlacementPromptShown"); }
        set { SetPlayerDataBoolValue("IsPropPlacementPromptShown", value); }
    }

    public bool IsDispatchModePromptShown
    {
        get { return GetPlayerDataBoolValue("IsDispatchModePromptShown"); }
        set { SetPlayerDataBoolValue("IsDispatchModePromptShown", value); }
    }

    public bool IsEventShown
    {
        get { return GetPlayerDataBoolValue("IsEventShown"); }
        set { SetPlayerDataBoolValue("IsEventShown", value); }
    }

    public bool IsSupportFireEngineHelpShown
    {
        get { return GetPlayerDataBoolValue("IsSupportFireEngineHelpShown"); }
        set { SetPlayerDataBoolValue("IsSupportFireEngineHelpShown", value); }
    }

    public bool IsSupportAmbulanceHelpShown
    {
        get { return GetPlayerDataBoolValue("IsSupportAmbulanceHelpShown"); }
        set { SetPlayerDataBoolValue("IsSupportAmbulanceHelpShown", value); }
    }

    public bool IsSupportEMSDoctorHelpShown
    {
        get { return GetPlayerDataBoolValue("IsSupportEMSDoctorHelpShown"); }
        set { SetPlayerDataBoolValue("IsSupportEMSDoctorHelpShown", value); }
    }

    #endregion


    #region Toggle Methods for working in code as well as from inspector

    /// <summary>
    /// Toggles the clouds state.
    /// </summary>
    public static void ToggleCloudsState()
    {
        CloudsState = !CloudsState;
    }
    /// <summary>
    /// Toggles the help state.
    /// </summary>
    public static void ToggleHelpState()
    {
        HelpState = !HelpState;
    }
    /// <summary>
    /// Toggles the light state on/off.
    /// </summary>
    public static void ToggleLightState()
    {
        LightState = !LightState;
    }

    /// <summary>
    /// Toggles the antialiasing effect.
    /// </summary>
    public static void ToggleAntiAliasingState()
    {
        AntiAliasingState = !AntiAliasingState;
    }

    /// <summary>
    /// Toggles post process effect on/off.
    /// </summary>
    public static void TogglePostProcessEffectState()
    {
        PostProcessEffectState = !PostProcessEffectState;
    }
    /// <summary>
    /// Toggles water reflection on/off.
    /// </summary>
    public static void ToggleWaterReflectionState()
    {
        WaterReflectionState = !WaterReflectionState;
    }
    /// <summary>
    /// Toggles water refraction on/off.
    /// </summary>
    public static void ToggleWaterRefractionState()
    {
        WaterRefractionState = !WaterRefractionState;
    }
    /// <summary>
    /// Toggles shadow state on/off.
    /// </summary>
    public static void ToggleShadowState()
    {
        ShadowState = !ShadowState;
    }
    /// <summary>
    /// Toggles the building on fire indicator.
    /// </summary>
    public static void ToggleFireIndicatorState()
    {
        FireIndicatorState = !FireIndicatorState;
    }
    /// <summary>
    /// Toggles the floating texts (buildingname/number).
    /// </summary>
    public static void ToggleFloatingTextsState()
    {
        FloatingTextsState = !FloatingTextsState;
    }
    /// <summary>
    /// Toggles the room indicator on/off.
    /// </summary>
    public static void ToggleRoomIdicatorState()
    {
        RoomIndicatorState = !RoomIndicatorState;

    }
    /// <summary>
    /// Toggles the minimap on/off.
    /// </summary>
    public static void ToggleMinimapState()
    {
        MinimapState = !MinimapState;
    }


    #endregion

    #region Language

    /// <summary>
    /// Determines if a language is set or not.
    /// </summary>
    public static bool IsLanguageSet
    {
        get
        {
            // A missing key and an empty stored value both count as unset.
            string currentLanguage = PlayerPrefs.GetString("language", string.Empty);
            return !string.IsNullOrEmpty(currentLanguage);
        }
    }

    public static bool IsVoiceLanguageSet
    {
        get
        {
            string currentVoiceLanguage = PlayerPrefs.GetString("voiceLanguage", string.Empty);
            return !string.IsNullOrEmpty(currentVoiceLanguage);
        }
    }


    /// <summary>
    /// Gets or sets the current language of the game.
    /// </summary>
    public static LanguageCode CurrentLanguage
    {
        get
        {
            LanguageCode toReturn = LanguageCode.DE;
            try
            {
                // A missing key or a stored name that is not a LanguageCode member makes
                // Enum.Parse throw, and the catch falls back to DE.
                toReturn = (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString("language"));
            }
            catch (Exception e)
            {
                Debug.LogWarning("No language is currently stored. Using German.\n" + e.Message);
            }
            return toReturn;
        }
        set
        {
            PlayerPrefs.SetString("language", value.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Gets or sets the current voice language of the game.
    /// </summary>
    public static LanguageCode CurrentVoiceLanguage
    {
        get
        {
            LanguageCode toReturn = LanguageCode.DE;
            try
            {
                // Same fallback as the interface language: anything that does not parse gives DE.
                toReturn = (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString("voiceLanguage"));
            }
            catch (Exception e)
            {
                Debug.LogWarning("No voice language is currently stored. Using German.\n" + e.Message);
            }
            return toReturn;
        }
        set
        {
            PlayerPrefs.SetString("voiceLanguage", value.ToString());
            PlayerPrefs.Save();
        }
    }

    #endregion

    private static Dictionary<LanguageCode, CultureInfo> _langCodeCultureInfoDictionary = new Dictionary<LanguageCode, CultureInfo>();

    /// <summary>
    /// Gets the CultureInfo for the current language
    /// </summary>
    /// <returns></returns>
    public static CultureInfo GetCurrentCulture()
    {
        // Cultures are cached per language on first use. A language with no case in the switch
        // gets InvariantCulture and is not cached, so the switch runs again on every call.
        if (!_langCodeCultureInfoDictionary.ContainsKey(CurrentLanguage))
        {
            if (!AddCurrentLanguageToLangCodeCultureInfoDictionary())
                return CultureInfo.InvariantCulture;
        }

        return _langCodeCultureInfoDictionary[CurrentLanguage];

    }

    private static bool AddCurrentLanguageToLangCodeCultureInfoDictionary()
    {
        CultureInfo culture = null;
        // Only EN, DE and FR map to a culture; a new LanguageCode member needs a case here, or
        // text is formatted with InvariantCulture.
        switch (CurrentLanguage)
        {
            case LanguageCode.EN:
                culture = new CultureInfo("en-GB");
                break;
            case LanguageCode.DE:
                culture = new CultureInfo("de-DE");
                break;
            case LanguageCode.FR:
                culture = new CultureInfo("fr-FR");
                break;
            default:
                return false;

        }
        _langCodeCultureInfoDictionary.Add(CurrentLanguage, culture);
        return true;
    }

    #region Playerprefs and Playerdata helper methods 
    /// <summary>
    ///  Helper method for writing boolean values to PlayerPrefs.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetPlayerPrefsBoolValue(string key, bool value)
    {
        // Every write is flushed with PlayerPrefs.Save, so each setter and toggle goes to disk at
        // once.
        if (value)
            PlayerPrefs.SetInt(key, 1);
        else
            PlayerPrefs.SetInt(key, 0);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Helper method for returning a PlayerPrefs boolean value.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static bool GetPlayerPrefsBoolValue(string key, bool defaultValue = true)
    {
        // Only a stored 1 reads as true. A missing key falls back to the default, which is true
        // unless a caller passes otherwise, so a setting that was never stored reads as enabled.
        int returnValue = -1;
        int tempVal = -1;

        if (defaultValue)
            tempVal = 1;
        else
            tempVal = 0;
        returnValue = PlayerPrefs.GetInt(key, tempVal);
        if (returnValue == 1)
            return true;
        else
            return false;

    }
    /// <summary>
    /// Helper method for writing boolean values to PlayerData instead of Player prefs. Useful for laptops where we dont want user to be able to manipulate settings meant only for the game.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    private void SetPlayerDataBoolValue(string key, bool value)
    {
        // Stored as Boolean.TrueString or FalseString so GetPlayerDataBoolValue can read them back
        // with Boolean.Parse.
        if (value)
            _data.Add(key, Boolean.TrueString);
        else
            _data.Add(key, Boolean.FalseString);
    }

    /// <summary>
    /// Helper method for returning a PlayerData boolean value.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private bool GetPlayerDataBoolValue(string key)
    {
        // A missing flag is stored as False on first read, so merely reading a prompt flag writes
        // to the player data.
        if (!_data.StatDictionary.ContainsKey(key))
        {
           this.SetPlayerDataBoolValue(key, false);
        }
        return Boolean.Parse(_data.Get(key));
    }

    #endregion

    #region public helper methods
    /// <summary>
    /// returns an enum type given a string.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="enumString"></param>
    /// <returns></returns>
    public static T GetParsedEnum<T>(string enumString)
    { 
        // The match is case-sensitive, and an unknown name throws instead of returning a default.
        return (T)Enum.Parse(typeof(T), enumString);
    }

    #endregion
    /// <summary>
    /// Fields with no matching key keep their defaults: not completed, not failed, InteriorFire,
    /// year 0, month 0.
    /// </summary>
    public class MissionData
    {
        public MissionData() { }

        public MissionData(MissionType type, bool isCompleted, bool isFailed, int yearWhenCompleted, int monthWhenCompleted)
        {
            this.isCompleted = isCompleted;
            this.hasFailed = isFailed;
            this.type = type;
            this.yearWhenCompleted = yearWhenCompleted;
            this.monthWhenCompleted = monthWhenCompleted;
        }

        public bool isCompleted;
        public bool hasFailed;
        public MissionType type;
        public int yearWhenCompleted;
        public int monthWhenCompleted;
    }


    /// <summary>
    /// Members are stored by name, so renaming one stops earlier saved missions from parsing, while
    /// reordering members does not affect them.
    /// </summary>
    public enum MissionType
    {
        InteriorFire,
        ExteriorFire,
        TrafficAccident,
        Medical
    }
}

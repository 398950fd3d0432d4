/*
 * Holds the game's shared catalogs and campaign state in one lazily created object. The first
 * access to Instance builds it, fills the vehicle, prop, trait, equipment, magazine, tutorial and
 * assignment-name catalogs from XML resources and localized text, then picks the asset version and
 * loads vehicle prefabs and textures for it. LoadGame, StartNewGame or StartFreePlay then build
 * the per-game state (player data, funds, time, character roster and, for campaigns, the station)
 * on top of those catalogs. The static Read methods reach the object through the instance field,
 * so they only work once Instance has assigned it. Other code queries catalogs and roster through
 * lookup methods and reacts to hiring and vehicle trades through the two events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Globalization;

public class AssetController {

    // Singleton pattern
    private static AssetController instance;

    /// <summary>
    /// Cleared to false by SetAssetController on every initialization or reset.
    /// </summary>
    public bool stationHasBeenLoadedInThisGame = false;
    public const string BuildSettingsPath = "Assets/Resources/";
    public const string ExcludedLevelsName = "ExcludedLevels";
    public const string LanguageSettingsName = "LanguageSettings";
    public const string AssetVersionName = "AssetVersion";

    public const string DefaultVoiceLanguage = "DefaultVoiceLanguage";

    public const string BuildSettingsFileExtension = ".txt";
    public const char LanguageSeparator = ';';

    /// <summary>
    /// Full character catalog read from the characters XML; the hired crew is the subset with
    /// IsHired set, computed on demand by PlayersCharacters.
    /// </summary>
    private List<Character> _characters;
    /// <summary>
    /// Catalog vehicle templates; bought or loaded vehicles are separate Vehicle objects kept in
    /// _playersVehicles.
    /// </summary>
    private List<Vehicle> _vehicles;
    private PlayerEconomy _economy;
    private List<Vehicle> _playersVehicles;
    private List<Prop> _props;
    private List<StationProp> _stationProps;
    private PlayerData _playerData;
    private List<Trait> _traits;
    private FireStation _station;
    private MMTime _time;
    public event Action CharacterHired;
    public event Action VehicleBoughtOrSold;
    private string _previousScene;
    /// <summary>
    /// Offset into the hired crew list from which RandomizedPlayersCharacters starts its rotation;
    /// drawn by RandomizeStartIndex and reset to 0 on initialization.
    /// </summary>
    private int _randomStartIndex;
    private bool _newGame = false;    
    private List<Magazine> _magazines;
    private List<Magazine> _tutorials;
    private List<Equipment> _equipments;
    /// <summary>
    /// Localized display name for each assignment except Any, keyed by enum value; filled by
    /// ReadAssignmentNames and searched in both directions by GetAssignmentName and
    /// GetAssignmentByName.
    /// </summary>
    private Dictionary<Character.Assignment, string> _assignmentNames;

    /// <summary>
    /// Vehicle model texture levels of details.
    /// </summary>
    private Dictionary<string, Texture[]> _modelTextures;

    /// <summary>
    /// List of excluded mission ids.
    /// </summary>
    private List<string> _excludedMissions;
    private List<string> ExcludedMissions
    {
        get { return this._excludedMissions; }
    }

    /// <summary>
    /// Prevent instantiation from outside.
    /// </summary>
    private AssetController()
    {
    }

    /// <summary>
    /// Use this property to retrieve AssetController singleton instance.
    /// </summary>
    public static AssetController Instance
    {
        get
        {
            // Construction is deferred to the first access. instance is assigned before
            // SetAssetController runs because the static Read methods it calls go through the
            // instance field.
            if (instance == null)
            {
                instance = new AssetController();
                instance.SetAssetController();
                // Runs once after the catalog pass, freeing loaded assets that are no longer
                // referenced.
                Resources.UnloadUnusedAssets();
            }
            return instance;
        }
    }

    /// <summary>
    /// Initializes singleton instance.
    /// </summary>
    private void SetAssetController()
    {
        
        // Besides this object's lists, a reset also clears the shared entity registry and the
        // static owned-vehicle counts, so those stores keep nothing from a previous game.
        EntityData.Reset();
        stationHasBeenLoadedInThisGame = false;
        BackToMainMenu = false;
        _isLoadingReady = false;
        _randomStartIndex = 0;
        // -1 is below the range LoadGame reads saves from, so it stands for having no save game to
        // load.
        GameToLoad = -1;
        _vehicles = new List<Vehicle>();
        _playersVehicles = new List<Vehicle>();
        Vehicle.ownedVehiclesOfType.Clear();
        _economy = new PlayerEconomy();
        _props = new List<Prop>();
        _characters = new List<Character>();
        _stationProps = new List<StationProp>();
        _traits = new List<Trait>();
        _magazines = new List<Magazine>();
        _tutorials = new List<Magazine>();
        _equipments = new List<Equipment>();
        _playerData = new PlayerData(null);
        _modelTextures = new Dictionary<string, Texture[]>();
        
        ReadAssignmentNames();
        ReadEquipmentInfo();
        ReadPropInfo();
        ReadVehicleInfo();
        ReadTraitInfo();
        ReadMagazineInfo();
        ReadTutorialInfo();
        ReadExcludedMissions();
        ReadAssetVersion();

        // Order matters here: ReadVehicleInfo must have filled _vehicles, and ReadAssetVersion
        // must have set the game version, because texture paths are built from each vehicle's
        // model name and that version.
        LoadVehicleTextures();
    }

    /// <summary>
    /// Reset singleton instance.
    /// </summary>
    public void ResetAssetController()
    {
        // Rebuilds the catalogs on the existing instance. Every list is replaced with a new one,
        // so references taken from earlier property reads keep pointing at the old lists.
        SetAssetController();
    }

    /// <summary>
    /// Looks up each assignment's display name under MM_ASSIGNMENT_ plus the upper-cased enum name,
    /// so a value named Foo reads MM_ASSIGNMENT_FOO. Any is skipped and therefore has no name.
    /// </summary>
    private void ReadAssignmentNames()
    {
        _assignmentNames = new Dictionary<Character.Assignment, string>();

        System.Array assignments = Enum.GetValues(typeof(Character.Assignment));
        foreach (Character.Assignment a in assignments)
        {
            if (a == Character.Assignment.Any)
            {
                continue;
            }
            string assignment = Language.Get("MM_ASSIGNMENT_" + a.ToString().ToUpper().Trim());
            _assignmentNames.Add(a, assignment);
        }
    }

    private static void ReadMagazineInfo()
    {
        instance._magazines.Clear();
        // The count comes from the language table, and int.Parse throws if that entry is not a
        // plain integer, aborting initialization. A total of 3 creates MAGAZINE001 to MAGAZINE003,
        // with D3 padding the one-based number to three digits.
        int total = int.Parse(Language.Get("MAGAZINE_TOTALNUMBER", "Magazine"));
        for (int i = 0; i < total; i++)
        {
            // We get first the title, and then the contents.
            Magazine magazine = new Magazine("MAGAZINE" + (i + 1).ToString("D3"), "Magazine");
            instance._magazines.Add(magazine);
        }
    }

    private static void ReadEquipmentInfo()
    {
        // Equipment numbers are one-based, so the loop runs from 1 to total inclusive, e.g.
        // EQUIPMENT_001 first. The id is added to the info dictionary because Equipment receives
        // nothing else.
        int total = int.Parse(Language.Get("EQUIPMENT_TOTALNUMBER", "Equipment"));
        for (int i = 1; i <= total; i++)
        {
            Dictionary<string, string> info = Language.GetAllBeginningWith("EQUIPMENT_" + i.ToString("D3"), "Equipment");
            info.Add("id", "EQUIPMENT_" + i.ToString("D3"));
            Equipment equipment = new Equipment(info);
            instance._equipments.Add(equipment);
        }
    }

    private static void ReadTutorialInfo()
    {
        instance._tutorials.Clear();
        // Uses the same scheme as magazines but reads the HelpTopics table, so a total of 2 yields
        // TUTORIAL001 and TUTORIAL002.
        int total = int.Parse(Language.Get("TUTORIAL_TOTALNUMBER", "HelpTopics"));
        for (int i = 0; i < total; i++)
        {
            // We get first the title, and then the contents.
            Magazine magazine = new Magazine("TUTORIAL" + (i + 1).ToString("D3"), "HelpTopics");
            instance._tutorials.Add(magazine);
        }
    }

    /// <summary>
    /// Called from LoadGame, StartNewGame and StartFreePlay rather than at initialization. Each
    /// game start clears the list and replaces any Character objects from an earlier game with new
    /// ones built from the XML.
    /// </summary>
    private static void ReadCharacterInfo()
    {
        instance._characters.Clear();
        TextAsset personnelXml = (TextAsset)Resources.Load("Xml/characters");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(personnelXml.ToString());
        XmlNodeList list = xmlDocument.GetElementsByTagName("char");
        string characterFile = "Personnel";

        foreach (XmlNode node in list)
        {
            string idString = node.Attributes["id"].Value.ToString();
            // Every localized entry whose key starts with the char element's id attribute is
            // handed to the Character constructor together with that id.
            Dictionary<string, string> personInfo = Language.GetAllBeginningWith(idString, characterFile);
            Character temp = new Character(personInfo, idString);
            instance._characters.Add(temp);
        }

    }

    private static void ReadVehicleInfo()
    {
        // The vehicle XML is parsed here and again in SetAssetVersion, and both walk the same
        // vehicle elements by their id attribute.
        XmlNodeList list = GetVehicleNodes();
        string vehicleFile = "Vehicles";

            foreach (XmlNode node in list)
            {
                string idString = node.Attributes["id"].Value.ToString();
                Dictionary<string, string> vehicleInfo = Language.GetAllBeginningWith(idString, vehicleFile);
                Vehicle temp = new Vehicle(vehicleInfo, idString);
                instance._vehicles.Add(temp);
            }
    }

    private static XmlNodeList GetVehicleNodes()
    {
        TextAsset vehiclesXml = (TextAsset)Resources.Load("Xml/vehicles");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(vehiclesXml.ToString());
        XmlNodeList list = xmlDocument.GetElementsByTagName("vehicle");
        return list;
    }

    private static void ReadTraitInfo()
    {
        TextAsset traitsXml = (TextAsset)Resources.Load("Xml/traits");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(traitsXml.ToString());
        XmlNodeList list = xmlDocument.GetElementsByTagName("trait");
        string traitsFile = "Traits";
        foreach (XmlNode node in list)
        {
            string idString = node.Attributes["id"].Value;
            Dictionary<string, string> traitInfo = Language.GetAllBeginningWith(idString, traitsFile);
            // Id and alias come from XML attributes and are added to the localized entries, so
            // every trait element needs both attributes. GetTraitById and GetTraitByAlias later
            // read them back through GetString.
            traitInfo.Add("id", idString);
            traitInfo.Add("alias", node.Attributes["alias"].Value);
            EntityData data = new EntityData(traitInfo);
            Trait trait = new Trait(data);
            instance._traits.Add(trait);
        }
    }

    /// <summary>
    /// Price is parsed with the invariant culture. Required rank is parsed with int.Parse without
    /// a culture, so that entry must be a number in the current culture's format.
    /// </summary>
    private static void ReadPropInfo()
    {
        TextAsset personnelXml = (TextAsset) Resources.Load("Xml/props");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(personnelXml.ToString());
        XmlNodeList list = xmlDocument.GetElementsByTagName("prop");
        string propFile = "Props";
        foreach (XmlNode node in list)
        {
            string idString = node.Attributes["id"].Value.ToString();

            string name = Language.Get(idString + "_NAME", propFile);
            float price = float.Parse(Language.Get(idString + "_PRICE", propFile), CultureInfo.InvariantCulture);
            string tag = Language.Get(idString + "_TAG", propFile);
            bool isOkToHaveMultiple = true;
            string icon = Language.Get(idString + "_ICON", propFile);
            string headline = Language.Get(idString + "_HEADLINE", propFile);
            string description = Language.Get(idString + "_DESCRIPTION", propFile);
            string isKeyProp = Language.Get(idString + "_ISKEYPROP", propFile);
            int requiredRank = int.Parse(Language.Get(idString + "_REQUIRED_RANK", propFile));

            // Multiple copies stay allowed unless the ISKEYPROP text reads false in any letter
            // case; any other text keeps isOkToHaveMultiple true.
            if (isKeyProp.ToLower() == "false")
            {
                isOkToHaveMultiple = false;
            }
            Prop temp = new Prop(name, idString, price, tag, isOkToHaveMultiple, icon, headline, description, requiredRank);
            instance._props.Add(temp);
        }

    }

    private void ReadExcludedMissions()
    {
        // The list is created before the resource check so that IsMissionExcluded searches an
        // empty list when no ExcludedLevels resource exists.
        _excludedMissions = new List<string>();

        TextAsset jsonExcluded = (TextAsset)Resources.Load(ExcludedLevelsName);
        if (jsonExcluded == null)
        {
            // There's no excluded levels list.
            return;
        }

        string excludedList = jsonExcluded.text;
        // The resource must decode to a JSON array of strings. Each is lower-cased so that
        // IsMissionExcluded can match case-insensitively by lower-casing its argument too.
        ArrayList excluded = NGUIJson.jsonDecode(excludedList) as ArrayList;

        foreach (object item in excluded)
        {
            string levelId = (string)item;
            levelId = levelId.ToLower();
            _excludedMissions.Add(levelId);
        }
    }

    private void ReadAssetVersion()
    {
        TextAsset temp = (TextAsset)Resources.Load(AssetVersionName);

        // A missing resource, or text that Enum.Parse does not accept as a GameVersion, falls back
        // to DE.
        if (temp == null)
        {
            SetAssetVersion(GameVersion.DE);
            return;
        }

        string version = temp.text;
        version = version.Trim();

        try
        {
            GameVersion gameVersion = (GameVersion) Enum.Parse(typeof (GameVersion), version);
            SetAssetVersion(gameVersion);
            
        } catch (Exception)
        {
            SetAssetVersion(GameVersion.DE); // Not a valid game version, set default version! 
        }
    }

    private void SetAssetVersion(GameVersion gameVersion)
    {
        // The version is stored on GameManager first, and LoadVehicleTextures later reads it from
        // there to choose the texture folder.
        GameManager.Instance.CurrentGameVersion = gameVersion;
        PrefabHolder.Instance.vehiclePrefabs.Clear();
        
        XmlNodeList list = GetVehicleNodes();
        foreach (XmlNode node in list)
        {
            string idString = node.Attributes["id"].Value.ToString();
            // Prefabs are looked up under ActionMode/Vehicles/<version>/<vehicle id>. Ids without
            // a prefab for this version are skipped, so the list can be shorter than the vehicle
            // XML and its positions need not line up with the catalog.
            GameObject vehiclePrefab = Resources.Load("ActionMode/Vehicles/" + gameVersion.ToString() + "/" + idString) as GameObject;
            if (vehiclePrefab != null)
            {
                PrefabHolder.Instance.vehiclePrefabs.Add(vehiclePrefab);
            }
        }
    }

    private static void LoadVehicleTextures()
    {
        foreach (Vehicle vehicle in instance._vehicles)
        {
            string versionString = GameManager.Instance.CurrentGameVersion.ToString();
            string modelName = vehicle.ModelName;
            string fullResourcePath = "Textures/Vehicles/" + versionString + "/" + modelName;
            // Loads all textures under Textures/Vehicles/<version>/<model name>. Models with none
            // get no entry, so ModelTextures callers must allow a missing key. Two vehicles
            // sharing a model name would make Dictionary.Add throw on the second.
            UnityEngine.Object[] objects = Resources.LoadAll(fullResourcePath, typeof(Texture));
            if (objects != null && objects.Length > 0)
            {
                // The untyped array from LoadAll is copied element by element into a Texture
                // array; the cast holds because LoadAll was filtered by type Texture.
                Texture[] textures = new Texture[objects.Length];
                for (int i = 0; i < objects.Length; i++)
                {
                    textures[i] = (Texture) objects[i];
                }

                instance._modelTextures.Add(modelName, textures);
            }
        }
    }

    public Dictionary<string, Texture[]> ModelTextures
    {
        get { return this._modelTextures; }
    }

    /// <summary>
    /// Reads a value from the current station. Before any game has created a station, it logs a
    /// warning and returns null.
    /// </summary>
    public string GetGlobalValue(string variable)
    {
        if (this._station != null)
        {
            return this._station.GetValue(variable);
        }
        else
        {
            Debug.LogWarning("GetGlobalValue: Station is null");
            return null;
        }
    }

    public List<Magazine> AllMagazines
    {
        get { return _magazines; }
    }

    public bool BackToMainMenu { get; set; }

    public int GameToLoad { get; set; }
    public bool NewGame
    {
        get { return _newGame; }
        set { _newGame = value; }
    }
    public List<Magazine> AllTutorials
    {
        get { return _tutorials; }
    }
    public string PreviousScene
    {
        get { return this._previousScene; }
        set { this._previousScene = value; }
    }

    /// <summary>
    /// Only numeric values take effect. The text is parsed with float.TryParse in the current
    /// culture, the lower-cased variable selects maintenance or cleanliness, and the number is
    /// added to that level. Unparsable values and other variable names are ignored without a
    /// warning.
    /// </summary>
    public void SetGlobalValue(string variable, string value)
    {
        if (this._station != null)
        {
            float newValue = 0f;
            bool parsed = float.TryParse(value, out newValue);

            variable = variable.ToLower();

            if (! parsed)
            {
                return;
            }

            if (variable == "maintenance")
            {
                this._station.IncreaseMaintenanceLevel(newValue);
            }
            else if (variable == "cleanliness")
            {
                this._station.IncreaseCleanlinessLevel(newValue);
            }
        }
        else
        {
            Debug.LogWarning("SetGlobalValue: Station is null");
        }
    }

    public Vehicle.VehicleType? GetVehicleTypeById(string id)
    {
        // Matches ids case-insensitively by upper-casing both sides, unlike GetVehicleById, which
        // needs an exact match. Returns null when no catalog vehicle has the id.
        Vehicle vehicle = AllVechicles.Find(obj => obj.Id.ToUpper() == id.ToUpper());
        if (vehicle == null)
        {
            return null;
        }
        else
        {
            return vehicle.Type;
        }
    }

    /// <summary>
    /// Rebuilds campaign state from save slot loadGameId. A negative id skips the save and leaves
    /// the economy, station props and player vehicles as they already are. Player data, station and
    /// time that the save did not supply are then created fresh.
    /// </summary>
    public void LoadGame(int loadGameId)
    {
        GameManager.Instance.CurrentGameState = GameMode.Campaign;
        if (loadGameId > -1)
        {
            // The highest numeric id in the save becomes EntityData.idCounter, so entities created
            // afterwards continue from it. For saved ids 3, 17 and 9, the counter ends at 17.
            // Missing or non-numeric ids are ignored for this.
            int bestEntityId = 0;
            // Get max entity ID from save game, and set incrementing with this.
            foreach (Dictionary<string, string> data in SaveLoad.GetSaveGameById(loadGameId).Data)
            {
                int entityId = 0;
                if (data.ContainsKey("id") && int.TryParse(data["id"], out entityId) && entityId > bestEntityId)
                {
                    bestEntityId = entityId;
                }

                EntityData entityData = new EntityData(data);

                // Each saved entry is routed by its type value; entries with another type or no
                // type are only wrapped in EntityData.
                if (entityData.StatDictionary.ContainsKey("type") && entityData.StatDictionary["type"] == "vehicle")
                {
                    foreach (Vehicle vehicle in instance.AllVechicles)
                    {
                        // Adds a copy carrying the saved entity data for every non-support catalog
                        // vehicle whose id matches exactly. The loop visits the whole catalog
                        // rather than stopping at the first match.
                        if (entityData.StatDictionary.ContainsKey("id") && vehicle.Id == entityData.StatDictionary["id"] && !vehicle.IsSupportUnit)
                        {
                            instance._playersVehicles.Add(new Vehicle(vehicle, true, entityData));
                        }
                    }
                }
                else if (entityData.StatDictionary.ContainsKey("type") && entityData.StatDictionary["type"] == "prop")
                {
                    this._stationProps.Add(new StationProp(entityData));
                }
                else if (entityData.StatDictionary.ContainsKey("type") && entityData.StatDictionary["type"] == "funds")
                {
                    // A funds entry replaces the economy object wholesale, so funds added earlier
                    // are discarded. A later funds entry in the same save would in turn replace
                    // this one.
                    this._economy = new PlayerEconomy(entityData);
                }
                else if (entityData.StatDictionary.ContainsKey("type") && entityData.StatDictionary["type"] == "firestation")
                {
                    this._station = new FireStation(entityData);
                }
                else if (entityData.StatDictionary.ContainsKey("type") && entityData.StatDictionary["type"] == "time")
                {
                    this._time = new MMTime(entityData);
                }
            }

            EntityData.idCounter = bestEntityId;
        }

        // Player data needs to be read first to be able to fix random values
        EntityData entityData2 = EntityData.GetEntityDataById("PlayerData");
        if (entityData2 != null)
        {
            instance._playerData = new PlayerData(entityData2);
        }
        else
        {
            instance._playerData = new PlayerData();
        }

        // Station and time fall back to defaults when the save had no such entry or no save was
        // read.
        if (this._station == null)
        {
            this._station = new FireStation(null);
        }

        if (this._time == null)
        {
            this._time = new MMTime();
        }

        ReadCharacterInfo();

        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if (missionContainer == null)
        {
            Debug.LogError("Cannot find a MissionContainer! Report this bug immediately.");
            Debug.Break();
        }
        // The mission container resumes at the mission number recorded in the player data.
        missionContainer.currentMissionNumber = instance.CurrentPlayerData.CurrentMission;

        this._newGame = false;
        // Set last, so IsLoadingReady reports true only after every step above has run.
        this._isLoadingReady = true;
    }

    /// <summary>
    /// False after initialization or reset. LoadGame and StartNewGame set it true; StartFreePlay
    /// leaves it unchanged.
    /// </summary>
    private bool _isLoadingReady = false;

    public bool IsLoadingReady()
    {
        return this._isLoadingReady;
    }

    /// <summary>
    /// Matches names exactly and returns an empty array when none match.
    /// </summary>
    public StationProp[] GetStationPropsByName(string name)
    {
        List<StationProp> instances = new List<StationProp>();
        foreach (StationProp prop in this.StationProps)
        {
            if (prop.Name == name)
            {
                instances.Add(prop);
            }
        }

        return instances.ToArray();
    }
    public Character[] GetCharactersInRoom(string roomName)
    {
        List<Character> characters = new List<Character>();
        foreach (Character character in this.PlayersCharacters)
        {
            // Room names compare case-insensitively, and characters with no current prop are
            // skipped.
            if (character.CurrentProp != null && character.CurrentProp.Room.name.ToLower() == roomName.ToLower())
            {
                characters.Add(character);
            }
        }

        return characters.ToArray();
    }

    public Character[] GetCharactersInAssignment(Character.Assignment assignment)
    {
        List<Character> characters = new List<Character>();
        foreach (Character character in this.PlayersCharacters)
        {
            if (character.CurrentAssignment == assignment)
            {
                characters.Add(character);
            }
        }

        return characters.ToArray();
    }

    public Character[] GetAllPlayerCharacters()
    {
        return this.PlayersCharacters.ToArray();
    }

    public Character[] GetRandomizedAllPlayerCharacters()
    {
        return this.RandomizedPlayersCharacters.ToArray();
    }

    /// <summary>
    /// Logs every hired character's first name, and the prop name for those using one, while
    /// matching the prop name exactly.
    /// </summary>
    public Character[] GetCharactersUsing(string propName)
    {
        List<Character> characters = new List<Character>();
        foreach (Character character in this.PlayersCharacters)
        {
            Debug.Log(character.FirstName);
            if (character.CurrentProp != null)
            {
                Debug.Log(character.FirstName + " is using " + character.CurrentProp.Name);
                if (character.CurrentProp.Name == propName)
                {
                    characters.Add(character);
                }
            }
        }

        return characters.ToArray();
    }

    /// <summary>
    /// Order matters here: player data must exist before CurrentPlayerData.ExperienceLevel is read,
    /// and _time must be assigned before its Month and Year date the transaction. The current
    /// rank's allowance is recorded as a MonthlyAllowance transaction, in addition to the 2000
    /// starting funds added to the current economy object.
    /// </summary>
    public void StartNewGame()
    {
        DispatchData.Instance.Reset();

        GameManager.Instance.CurrentGameState = GameMode.Campaign;
        this._newGame = true;
        _playerData = new PlayerData();
        ReadCharacterInfo();
        instance._economy.AddFunds(2000);
        this._station = new FireStation(null);
        this._isLoadingReady = true;
        this._time = new MMTime();

        // first month's allowance at start
        int currentRank = AssetController.Instance.CurrentPlayerData.ExperienceLevel;
     
        float monthlyAllowance = Config.CountMonthlyPayment(currentRank);

        this.Economy.SetTransactionData(
           AssetController.Instance.Time.Month,
           AssetController.Instance.Time.Year,
           PlayerEconomy.TransactionType.MonthlyAllowance,
           monthlyAllowance);

        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if (missionContainer == null)
        {
            Debug.LogError("Cannot find a MissionContainer! Report this bug immediately.");
            Debug.Break();
        }
        // A new campaign always starts at mission number 0.
        missionContainer.currentMissionNumber = 0;
    }

    /// <summary>
    /// Sets up player data, characters, funds and time like a new campaign, but creates no station,
    /// books no allowance, leaves _newGame and _isLoadingReady unchanged and does not touch the
    /// mission container.
    /// </summary>
    public void StartFreePlay()
    {
        DispatchData.Instance.Reset();

        GameManager.Instance.CurrentGameState = GameMode.FreePlay;
        _playerData = new PlayerData();
        ReadCharacterInfo();
        instance._economy.AddFunds(2000);
        this._time = new MMTime();
    }

    /// <summary>
    /// Gives each catalog character a recent thought by rotating from a random start. The counter
    /// advances before each lookup, so with 4 characters and a start of 2 the characters receive
    /// thoughts 3, 0, 1 and 2. The integer Range excludes its upper bound.
    /// </summary>
    public void SetRecentThoughts()
    {
        int[] randomValues = new int[this._characters.Count];
        int rand = UnityEngine.Random.Range(0, this._characters.Count - 1);
        for (int i = 0; i < this._characters.Count; i++)
        {
            randomValues[i] = rand;
            rand++;
            if (rand >= this._characters.Count)
            {
                rand = 0;
            }

            this._characters[i].RecentThought = RecentThoughts.GetRecentThought(rand);
        }
    }

    /// <summary>
    /// Only hired characters can be dismissed. Dismissal clears IsHired and lowers the salary total
    /// by the character's salary, and it raises no event.
    /// </summary>
    public bool DismissCharacter(Character character)
    {
        if (!PlayersCharacters.Contains(character))
        {
            Debug.LogWarning("Cannot dismiss character that is not hired!");
            return false;
        }

        character.IsHired = false;

        this.Economy.DecreaseTransactionData(
            PlayerEconomy.TransactionType.Salaries,
            character.Salary);

       
        return true;
    }

    /// <summary>
    /// The character must be in the catalog and, unless awarded is true, must also leave the
    /// recruitment pool; a refusal there means no hire. On success, IsHired takes the passed value,
    /// the salary total rises by the salary whatever that value is, and CharacterHired fires.
    /// </summary>
    public bool HireCharacter(Character character, bool isHired, bool awarded = false)
    {
        if (this._characters.Contains(character))
        {
            if (!awarded && !RecruitmentPool.Instance.RemoveCharacterFromPool(character))
            {
                // Character cannot be removed from character recruitment pool, so the character can't be hired either. 
                return false;
            }

            character.IsHired = isHired;
            this.Economy.IncreaseTransactionData(
                PlayerEconomy.TransactionType.Salaries,
                character.Salary);

            if (CharacterHired != null)
            {
                CharacterHired();
            }

            return true;
        }
        else
        {
            Debug.LogError("Character " + character + " couldn't be found!");
            return false;
        }
    }

    public List<Vehicle> AllVechicles
    {
        get { return this._vehicles; }
    }

    public List<Vehicle> PlayersVehicles
    {
        get { return _playersVehicles; }
    }

    /// <summary>
    /// Buys a vehicle.
    /// </summary>
    /// <param name="vehicle">The vehicle to be bought.</param>
    /// <returns>Returns the vehicle instance, or null if buying could not be made due to the lack of money.</returns>
    public Vehicle BuyVehicle(Vehicle vehicle)
    {
        // The final price is checked against the balance first. When funds fall short, nothing
        // changes and no event fires.
        float vehiclePrice = vehicle.FinalPrice;
        if (!Economy.CheckBalance(vehiclePrice))
        {
            return null;
        }

        // The player receives a new Vehicle built from the catalog template rather than the
        // template object itself; funds are then deducted and the event fires.
        Vehicle boughtVehicle = new Vehicle(vehicle, true, null);
        Economy.SubstractFunds(vehiclePrice);
        PlayersVehicles.Add(boughtVehicle);

        if (VehicleBoughtOrSold != null)
        {
            VehicleBoughtOrSold();
        }

        return boughtVehicle;
    }

    /// <summary>
    /// Sells a vehicle.
    /// </summary>
    /// <param name="vehicle">The vehicle to be sold.</param>
    /// <returns>true if selling was successful, otherwise false.</returns>
    public bool SellVehicle(Vehicle vehicle)
    {
        // The event fires whether or not the vehicle was in the list, and this method credits no
        // funds for the sale.
        bool soldVehicle = PlayersVehicles.Remove(vehicle);

        if (VehicleBoughtOrSold != null)
        {
            VehicleBoughtOrSold();
        }

        return soldVehicle;
    }

    public List<Character> AllCharachters
    {
        get { return this._characters; }
    }

    /// <summary>
    /// Built anew on every access by filtering the catalog on IsHired. Changes to the returned list
    /// therefore do not affect hiring, and each access inside a loop rebuilds it.
    /// </summary>
    public List<Character> PlayersCharacters
    {
        get
        {
            List<Character> playersCharacters = new List<Character>();

            foreach (Character character in this._characters)
            {
                if (character.IsHired)
                {
                    playersCharacters.Add(character);
                }
            }

            return playersCharacters;
        }
    }

    public List<Character> RandomizedPlayersCharacters
    {
        get
        {
            // The start index is set by RandomizeStartIndex. If crew are dismissed after it was
            // drawn, the index is wrapped to the new count.
            int count = this.PlayersCharacters.Count;
            // With 3 hired characters and a start index of 4, si becomes 4 % 3 = 1, so the order
            // is characters 1, 2, 0. With no hired characters, the loop does not run and an empty
            // list is returned.
            int si = count > 0 ? this._randomStartIndex % count : 0;
            List<Character> characters = new List<Character>();

            for (int i = 0; i < this.PlayersCharacters.Count; i++)
            {
                characters.Add(this.PlayersCharacters[si]);
                si++;
                if (si >= this.PlayersCharacters.Count)
                {
                    si = 0;
                }
            }

            return characters;
        }
    }
        
    public PlayerEconomy Economy
    {
        get { return this._economy; }
    }

    /// <summary>
    /// Returns the first catalog vehicle of that type in XML order, or null.
    /// </summary>
    public Vehicle GetVehicleByType(Vehicle.VehicleType type)
    {
        foreach (Vehicle vehicle in this._vehicles)
        {
            if (vehicle.Type == type)
            {
                return vehicle;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same first-match rule as GetVehicleByType but returns the id, or an empty string
    /// when no vehicle has the type.
    /// </summary>
    public string GetVehicleIdByType(Vehicle.VehicleType type)
    {
        Vehicle vehicle = AllVechicles.Find((obj) => obj.Type == type); 
        if (vehicle == null)
        {
            return string.Empty;
        }
        return vehicle.Id;
    }

    public Vehicle GetVehicleById(string id)
    {
        foreach (Vehicle vehicle in this._vehicles)
        {
            if (vehicle.Id == id)
            {
                return vehicle;
            }
        }

        return null;
    }

    public List<Prop> AllProps
    {
        get { return this._props; }
    }

    public List<StationProp> StationProps
    {
        get { return this._stationProps; }
    }

    public Prop GetPropByName(string name)
    {
        foreach (Prop prop in AssetController.instance._props)
        {
            if (prop.Name == name)
            {
                return prop;
            }
        }

        return null;
    }

    public Prop GetPropById(string id)
    {
        foreach (Prop prop in AssetController.instance._props)
        {
            if (prop.Id == id)
            {
                return prop;
            }
        }

        return null;
    }

    public FireStation Station
    {
        get { return this._station; }
    }

    public PlayerData CurrentPlayerData
    {
        get { return this._playerData; }
    }

    /// <summary>
    /// Matches by reference to the prop's grid object, and returns null when no station prop uses
    /// it.
    /// </summary>
    public StationProp GetStationPropByObject(StationGridObject sgo)
    {
        return this._stationProps.Find((StationProp prop) => prop.GetGridObject() == sgo);
    }

    /// <summary>
    /// Checks every catalog character, hired or not. A prop counts as taken when a character is on
    /// it or heading to it, and the first such character is returned.
    /// </summary>
    public Character IsSomeOneUsingProp(StationProp prop)
    {
        foreach (Character character in this._characters)
        {
            if (character.CurrentProp == prop ||
                character.GoingToUseProp == prop)
            {
                return character;
            }
        }

        return null;
    }

    public List<Trait> AllTraits
    {
        get { return this._traits; }
    }

    public MMTime Time
    {
        get { return this._time; }
    }

    /// <summary>
    /// Ids compare exactly; returns null when no trait has the id.
    /// </summary>
    public string GetTraitAliasById(string id)
    {
        foreach (Trait trait in this._traits)
        {
            if (trait.GetString("id") == id)
            {
                return trait.GetString("alias");
            }
        }

        return null;
    }

    public Trait GetTraitById(string id)
    {
        foreach (Trait trait in this._traits)
        {
            if (trait.GetString("id") == id)
            {
                return trait;
            }
        }

        return null;
    }

    /// <summary>
    /// The alias match ignores letter case on both sides.
    /// </summary>
    public Trait GetTraitByAlias(string alias)
    {
        foreach (Trait trait in this._traits)
        {
            if (trait.GetString("alias").ToLower() == alias.ToLower())
            {
                return trait;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares against the localized name entry exactly.
    /// </summary>
    public Trait GetTraitByName(string name)
    {
        foreach (Trait trait in instance._traits)
        {
            if (trait.GetString("name") == name)
            {
                return trait;
            }
        }

        return null;
    }

    /// <summary>
    /// A candidate must be in the given room, not being moved, free of any current or incoming
    /// user, and usable. One is picked uniformly, since the integer Range gives indices 0 to
    /// Count-1. Returns null when none qualify.
    /// </summary>
    public StationProp GetFreePropInRoom(StationRoom room, string lastProp = null)
    {
        List<StationProp> instances = new List<StationProp>();

        // Because this stays false, CanWeUseThisProp accepts every name, so lastProp does not
        // narrow the choice.
        bool canWeUseOtherProps = false;

        foreach (StationProp prop in AssetController.instance._stationProps)
        {
            if (prop.Room == room &&
                !prop.IsBeingMoved &&
                IsSomeOneUsingProp(prop) == null &&
                prop.IsUsable() &&
                CanWeUseThisProp(canWeUseOtherProps, lastProp, prop.Name))
            {
                instances.Add(prop);
            }
        }

        if (instances.Count == 0)
        {
            return null;
        }

        StationProp[] list = instances.ToArray();
        int index = UnityEngine.Random.Range(0, list.Length);
        return list[index];
    }

    /// <summary>
    /// With no last prop, any prop passes. Otherwise a prop passes when other props are not
    /// allowed, or when they are and its name differs from the last one.
    /// </summary>
    private bool CanWeUseThisProp(bool canWeUseOtherProps, string lastProp, string propName)
    {
        if (lastProp == null)
        {
            return true;
        }

        if (canWeUseOtherProps == false ||
            (canWeUseOtherProps && !IsPropSameAsLastOne(lastProp, propName)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports whether the room holds a free, usable prop whose name differs from lastProp. Returns
    /// false when lastProp is null or no such prop is found.
    /// </summary>
    private bool CheckIfWeCanUseOtherProps(string lastProp, StationRoom room)
    {
        if (lastProp != null)
        {
            bool areThereMoreThanSameProp = false;
            int numberOfFreeProps = 0;

            foreach (StationProp prop in AssetController.instance._stationProps)
            {
                if (lastProp != prop.Name)
                {
                    areThereMoreThanSameProp = true;

                    if (IsSomeOneUsingProp(prop) == null && prop.IsUsable() && prop.Room == room)
                    {
                        numberOfFreeProps++;
                    }
                }
            }

            if (!areThereMoreThanSameProp || numberOfFreeProps == 0)
            {
                return false;
            }
            else if (numberOfFreeProps > 0)
            {
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True only when lastProp is non-null and equals propName exactly.
    /// </summary>
    private bool IsPropSameAsLastOne(string lastProp, string propName)
    {
        if (lastProp == null || (lastProp != null && propName != lastProp))
        {
            return false;
        }

        return true;
    }

    public Character GetCharacterById(string id)
    {
        return _characters.Find(character => character.Id == id);
    }

    /// <summary>
    /// Draws a start index from 0 up to, but not including, the current hired count; with no hired
    /// crew it is 0.
    /// </summary>
    public void RandomizeStartIndex(Ticker tick)
    {
        this._randomStartIndex = UnityEngine.Random.Range(0, this.PlayersCharacters.Count);
    }

    /// <summary>
    /// Counts hired characters whose current profession matches.
    /// </summary>
    public int GetCharacterCount(Character.Profession profession)
    {
        int total = 0;
        foreach (Character character in AssetController.instance.PlayersCharacters)
        {
            if (character.CurrentProfession == profession)
            {
                total++;
            }
        }

        return total;
    }

    public int GetPlayerCharacterCount()
    {
        return AssetController.instance.PlayersCharacters.Count;
    }

    /// <summary>
    /// Equipment ids match ignoring case; returns null when none match.
    /// </summary>
    public Equipment GetEquipmentById(string id)
    {
        return _equipments.Find(obj => obj.Id.ToLower() == id.ToLower());
    }

    /// <summary>
    /// Any, or any value missing from the table, yields an empty string.
    /// </summary>
    public string GetAssignmentName(Character.Assignment assignment)
    {
        return this._assignmentNames.ContainsKey(assignment) ? this._assignmentNames[assignment] : string.Empty;
    }

    /// <summary>
    /// Reverse lookup by localized name, ignoring case. Returns the first match in dictionary
    /// enumeration order, or null.
    /// </summary>
    public Character.Assignment? GetAssignmentByName(string name)
    {
        foreach (KeyValuePair<Character.Assignment, string> pair in _assignmentNames)
        {
            if (pair.Value.ToLower() == name.ToLower())
            {
                return pair.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Prefers the linked crew character's full name, then the support character's name, and
    /// otherwise returns an empty string.
    /// </summary>
    public string GetNameByFireman(Fireman fireman)
    {
        string name = string.Empty;
        if (fireman.MyCharacter != null)
        {
            name = fireman.MyCharacter.FirstName + " " + fireman.MyCharacter.LastName;
        }
        else if (fireman.CurrentSupportCharacter != null)
        {
            name = fireman.CurrentSupportCharacter.Name;
        }
        return name;
    }

    /// <summary>
    /// Lower-cases the argument to match the lower-cased ids stored by ReadExcludedMissions.
    /// </summary>
    public bool IsMissionExcluded(string currentMissionName)
    {
        return this.ExcludedMissions.Contains(currentMissionName.ToLower());
    }
}

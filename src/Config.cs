using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// This class stores values that change via the editor.
/// </summary>
public static class Config
{
    #region Main Character values
    ///Running Speed
    public const float RunningSpeed = 2.0f;
    #endregion

    public const bool PrintMMDebugMessages = false;

    #region Character and Vehicle values
    ///initial amount of money the player receives at the beginning
    public const int InitialAmountOfMoney = 2000;
    
    ///how long a day is in ticks (a tick is 1 second).
    public const int DayLengthInTicks = 1;
    
    ///tick length in seconds.
    public const float TickLengthInSeconds = 1.0f;
    
    /// <summary>
    /// Salary for a fireman
    /// </summary>
    public const float FiremanSalary = 1000.0f;
    
    /// <summary>
    /// Salary for a paramedic
    /// </summary>
    public const float ParamedicSalary = 1000.0f;

    /// <summary>
    /// This array stores the additional monthly payments in terms of the promotion level.
    /// </summary>
    public static readonly float[] additionalMonthlyPayments = { 0, // no costs for the intern
                                                                 5500f, // first promotion and so on
                                                                 11000f,
                                                                 16500f,
                                                                 19500f,
                                                                 19500f };

    /// <summary>
    /// This variable determines whether the camera is linked to the main character or not.
    /// If the value is true, the camera of the managementMode moves only when the main character is selected. 
    /// </summary>
    public const bool moveCameraWhenCharacterIsSelected = true;
    #endregion

    #region Base Values for Prices
    public const float baseMonthlyPayment = 3000.0f;
    #endregion

    #region Base values for EquipmentControl
    /// <summary>
    /// The base amount of equipment that is dispatched if a vehicle has no defined predefined loadout.
    /// </summary>
    public const int baseUnitDispatchAmount = 4;
    #endregion

    #region Base values for Skills
    ///Value of Fitness and Skill Level where exceeds to the next level
    public static readonly float[] fitnessLevelThreshold = { 50, 150 };

    ///Value of Skill Level where exceeds to the next level
    public static readonly float[] skillLevelThreshold = { 50, 150 };

    ///amount when the level of Fitness and Skill will be increased in terms of a mission
    public static int amountToIncreaseFitness = 1;
    public static int amountToIncreaseSkill = 1;
    #endregion

    #region Base values Character Levels (Talented, Experienced, Expert)
    /// <summary>
    /// The level that a new character gets by default
    /// </summary>
    public static int defaultLevelIndex = 1;
    /// <summary>
    /// This array contains the speed modifiers for the character levels (Talented, Experienced, Expert)
    /// </summary>
    public static readonly float[] speedByLevel = { 1.5f, 2.0f, 2.5f };
    /// <summary>
    /// This array contains the fireman skill levels for the character level (Talented, Experienced, Expert)
    /// </summary>
    public static readonly float[] firemanSkillByLevel = { 1.0f, 0.8f, 0.5f };
    /// <summary>
    /// This array contains the paramedic skill levels for the character levels (Talented, Experienced, Expert)
    /// </summary>
    public static readonly float[] paramedicSkillByLevel = { 1.0f, 1.5f, 5.0f };
    /// <summary>
    /// The price for a character depending on their level.
    /// </summary>
    public static readonly float[] characterSalaryLevels = { 800.0f, 1200.0f, 1600.0f };
    #endregion

    #region Base values for Morale
    public const int BaseMorale = 5;
    #endregion

    #region Base values for Character performance and traits
    /// <summary>
    /// The performance a character has by default.
    /// </summary>
    public const int CharacterDefaultPerformance = 1;
    /// <summary>
    /// The chance to lose the fatigue trait.
    /// </summary>
    public const float ChanceToLooseFatigueTrait = 0.2f;
    /// <summary>
    /// The chance to get the pumped up trait.
    /// </summary>
    public const float ChanceToGetPumpedUpTrait = 0.2f;
    #endregion

    #region Debug values
    public const bool AreAllVehiclesAvailableForAllRanks = false;
    public const bool AreAllPropsAvailableForAllRanks = false;
    public const bool HireCharactersForActionModeDebug = true;
    public const bool BuyVehiclesForActionModeDebug = true;
    public const bool FillCharacterWithUselessTraits = false;
    #endregion

    #region Mission timing values
    public const float minimumMinutesBetweenMissions = 0.2f;
    public const float maximumMinutesBetweenMissions = 0.3f;
    #endregion

    #region Character animation values
    public const int maxAnimationsBeforeCharacterChangesProp = 15;
    public const int minAnimationsBeforeCharacterChangesProp = 5;
    #endregion

    #region Tooltips
    public static bool TooltipFollowsMouse = true;

    /// <summary>
    /// The time before a tooltip appears.
    /// </summary>
    public const int TimeBeforeTooltipAppears = 500;
    #endregion

    #region Summary Card Settings
    public static bool EventsInAnnouncements = false;
    #endregion

    #region Allowed Agents/Units to Dispatch
    /// <summary>
    /// The minimum amount of firefighters to start a mission.
    /// </summary>
    public static int MinAmountOfFirefighters = 2;
    /// <summary>
    /// The minimum amount of paramedics to start a mission.
    /// </summary>
    public static int MinAmountOfParamedics = 2;
    /// <summary>
    /// This is a setting for easier use.
    /// It overwrites the specifically defined values of each support unit.
    /// </summary>
    public static bool AreAllSupportUnitsAvailableForAllRanks = false;
    /// <summary>
    /// The player rank needed for a fireman.
    /// </summary>
    public static int FiremenAvailableRank = 0;
    /// <summary>
    /// The player rank needed for a paramedic.
    /// </summary>
    public static int ParamedicsAvailableRank = 1;
    /// <summary>
    /// The player rank needed for a doctor.
    /// </summary>
    public static int DoctorsAvailableRank = 10;
    #endregion

    /// <summary>
    /// The cost of having a vehicle storipes.
    /// </summary>
    public static float VehicleStripingCost = 600;

    #region Room Availabilty Levels
    public static int GymAvailableLevel = 2;
    public static int LectureRoomAvailableLevel = 2;
    #endregion

    /// <summary>
    /// Should the missionBrififeing be shown at the mission start
    /// </summary>
    public static bool ShowBriefingAtMissionStart = false;

    #region MAX Values
    /// <summary>
    /// This is the max value wich should be shown in the support unit watch list. This is for guaranteeing  that no support unit is hidden behind the vehicle card.
    /// </summary>
    public static int MaxNumberOfSupportUnitCardsWisibleAtASameTime = 3;
	
	/// <summary>
	/// Both arrays are created with five zeros and have no initial values here.
	/// </summary>
	public static readonly float[] AdditionalTidinessLosses = new float[5];
	public static readonly float[] AdditionalCleanlinessLosses = new float[5];
    #endregion

    #region Cheats
    /// <summary>
    /// This variable defines if the player can use cheat codes
    /// </summary>
    public static bool CheatsOn = false;
    #endregion

    /// <summary>
    /// Should the Interface Elements be hidden while a Game Menu is active
    /// </summary>
    public static bool HideTopButtonsWhenMenuIsActive = false;

    #region Event values
    /// <summary>
    /// The chance to run an event every x ticks (if no event is running).
    ///  valid values: 0-100
    /// </summary>
    public static int RunEventChance = 20;
    /// <summary>
    /// The gametime in ticks an event can run.
    /// </summary>
    public static int EventTickCooldown = 750;
    #endregion

    #region Maintenance values
	/// <summary>
	/// The two maintenance arrays line up by index, each with six entries starting at 0.
	/// </summary>
	public static readonly float[] MaintenancePerformanceLevel =  { 0.0f, 1.0f, 4.0f, 8.0f, 12.0f, 16.0f };
    public static readonly float[] MaintenanceIncreaseAmount = { 0.0f, 0.5f, 0.6f, 1.2f, 1.8f, 2.4f };
    #endregion

    #region Support Team availability based on performance
    public static readonly float[] CanteenPerformanceLevel = {4.0f, 8.0f, 10.0f};
    public static readonly float[] CommandCenterPerformanceLevel = { 2.0f, 4.0f, 6.0f, 8.0f, 10.0f };
    #endregion

    #region Vehicle Limitations
    /// <summary>
    /// Max amount of vehicles you can have at once.
    /// </summary>
    public static int MaxNumberOfVehicles = 10;
    #endregion

    #region Camera values
    public const float DefaultCameraSpeed = 10.0f;
    public const float DefaultMaxCameraSpeed = 1.0f;
    public const float DefaultCameraSpeedDampening = 0.88f;
    public const float DefaultRotationSpeed = 400.0f;
    public const float DefaultRotationSpeedDampening = 5.0f;

    /// <summary>
    /// The speed the user camera use when moving around.
    /// </summary>
    public static float UserCameraSpeed = DefaultCameraSpeed;
    #endregion

    public const int TotalWaypointsAllowed = 255;

    #region SupportUnits
    /// <summary>
    /// The amount of units a vehicle can dispatch in total
    /// </summary>
    public const int SupportUnitAmountLimit = 3;
	#endregion

	#region Vehicle Value
	/// <summary>
    /// Percentage lost (0 - 1.0f) of max speed when vehicle is in need of maintenance
	/// </summary>
    public const float PercentageSpeedLossOnMaintenance = 0.5f;

    /// <summary>
    /// The minimum amount of arrows per unit.
    /// </summary>
    public const int MinimumAmountOfArrowsPerUnit = 3;

    /// <summary>
    /// The maximum total amount of arrows.
    /// </summary>
    public const int MaximumAmountOfArrows = 9;
	
    /// <summary>
    /// The maximum amount of cards which could be at once visible on the interface card holder
    /// </summary>
    public const int MaximumAmountOfCards = 6;
    #endregion

    #region Maintenance Values
    /// <summary>
    /// The base loss of maintenance value of a vehicle.
    /// </summary>
    public const float BaseMaintenanceLoss = 0.2f;
    #endregion

    #region Tidiness Values
    /// <summary>
    /// The base loss of tidiness value of a vehicle.
    /// </summary>
    public const float BaseTidinessLoss = 0.0f;
    #endregion

    #region Cleanliness Values
    /// <summary>
    /// The base loss of cleanliness value of a vehicle.
    /// </summary>
    public const float BaseCleanlinessLoss = 0.0f;
    #endregion

    #region base Values for Value of Maintenance, Tidiness and Cleanliness at start
    public const float MaintenanceValueAtStart = 50f;
    public const float TidinessValueAtStart = 50f;
    public const float CleanlinessValueAtStart = 50f;
    #endregion

    #region TMP BASE Hire Availability Values
    /// <summary>
    /// The maximum number of firemen json units at a single scene.
    /// </summary>
    /// 
    public const int MaxNumberOfFiremenAvailableToHire = 6;

    /// <summary>
    /// The maximum number of paramedic json units at a single scene.
    /// </summary>
    public const int MaxNumberOfParamedicsAvailableToHire = 3;
    #endregion

    #region Minimap Values
    public const int MinimapMaxSize = 240;
    #endregion
	
	public const string ReplaceableTransformName = "Replaceable";
	public const string NameOfLastDemoMission = "highway01_06";
	public const bool isDemo = false;
	public const string VillageMapName = "village01";
	public const string UrbanMapName = "urban01";
	public const string HighwayMapName = "highway01";
	public const string IndustrialMapName = "industrial01";
	public const string ForestMapName = "forest01";

    #region Save Values
    /// <summary>
    /// Version of Rescue2013
    /// </summary>
    public static readonly Version Version = new Version(1, 0, 0);
    /// <summary>
    /// Basename of savegames
    /// </summary>
    public static string SaveBaseName = "rescue2013savegame";

    /// <summary>
    /// ending of savegames
    /// </summary>
    public static string SaveFileExtension = ".save";
    /// <summary>
    /// The amount of savegame slots.
    /// </summary>
    public static int MaxNumberOfSaveSlots = 10;

    /// <summary>
    /// time interval when (in seconds) the game is saved automatically.
    /// </summary>
    public static float AutoSaveIntervalInSeconds = 30f;
    #endregion


    #region ScreenshotVariables
    public static string ScreenShotExtension = ".png";
    public static string ScreenShotBaseName = "Rescue2013_";
    #endregion

    #region TMP time character should wait before they start to walk to another position
    public static float TimeInSecondWhenCharacterStartsToWalkToAnotherPosition = 10f;
    #endregion

    #region Sounds
    public static Dictionary<string, SoundManager.VoiceEvent> voiceDictionary;
    #endregion
    #region Player Room Availability Levels
    public static Dictionary<StationRoom.Area, int> roomAvailableLevels;
    #endregion

    #region Tooltip Keys For Areas
    public static Dictionary<StationRoom.Area, string> areaTooltipKeys;
    #endregion

    /// <summary>
    /// Each assignment is paired with the level it unlocks at. Gym and LectureRoom at 2 match
    /// GymAvailableLevel and LectureRoomAvailableLevel.
    /// </summary>
    public static readonly Dictionary<Character.Assignment, int> AssignmentAvailableDictionary = new Dictionary<Character.Assignment, int>
    {
	{ Character.Assignment.Canteen, 1 },
	{ Character.Assignment.CommandCenter, 1 },
	{ Character.Assignment.Gym, 2 },
	{ Character.Assignment.LectureRoom, 2 },
	{ Character.Assignment.Maintenance, 1 },
	{ Character.Assignment.Standby, 1 }

    };

    #region AAS

    private static List<string> _propsWhichShoulntBeBuyable;

    #endregion

    #region Word Count Map
    private static Dictionary<string, int> aas;
    #endregion

    private static Dictionary<string, float> _supportUnitWaitTimes; 

    public static readonly StationRoom.Area[] AreasNotNeedingLabels = new[]
    {
		StationRoom.Area.Bathroom,
		StationRoom.Area.Corridor,
		StationRoom.Area.Dormitory,
		StationRoom.Area.FireDepartmentMuseum,
		StationRoom.Area.Lavatory,
		StationRoom.Area.NotAssigned,
		StationRoom.Area.StaffRoom
    };

    public const float PatientLostCost = 100f;

    public const float VehicleValueLoss = 0.5f;

    #region Injuries
    public static float HealthLoseSpeedWhenInjured = 0.2f;

    /// <summary>
    /// Each injury is paired with a lower and an upper health bound. Neighbouring ranges share
    /// their edges, for example 80 for both Minor and Moderate.
    /// </summary>
    public static readonly Dictionary<Injury, Pair<float, float>> InjuryThresholds = new Dictionary<Injury, Pair<float, float>>
    {
		{ Injury.Uninjured, new Pair<float, float>(100f, 100f) },
		{ Injury.Minor, new Pair<float, float>(80f, 100f) },
		{ Injury.Moderate, new Pair<float, float>(50f, 80f) },
		{ Injury.Serious, new Pair<float, float>(0.2f, 50f) },
		{ Injury.Dead, new Pair<float, float>(0f, 0.2f) }
    };
    #endregion

    public static Vector2 DefaultTooltipOffset = new Vector2(0f, -40f);

    #region Level storage
    public static readonly string[] LevelsIncludedInBuild = new[]
    {
	"SplashScreenCyderix", "3_ManagementMode", "2_MainMenu", "Loading", "SplashScreenFragment", "Levels\\highway01", "Levels\\indoor_village01", "Levels\\urban01\\urban01", "Levels\\industrial01\\industrial01", "Levels\\village01\\village01", "Levels\\forest01\\forest01",
	"Levels\\indoor_factory01\\indoor_factory01", "Levels\\indoor_villa01\\indoor_villa01", "Levels\\indoor_tenement01\\indoor_tenement01"
    };
    public static string levelPath = @"Assets\_RC\_Scenes\";

    public static string GameBuildName = "RS";
    #endregion

    /// <summary>
    /// A mapping of each level to its minimap menu image
    /// </summary>
    public static Dictionary<string, string> minimapNames = new Dictionary<string, string>();

    /// <summary>
    /// A mapping of each level to its minimap menu background image
    /// </summary>
    public static Dictionary<string, string> minimapBackgroundNames = new Dictionary<string, string>();

    #region Area sprite name maps
    public static Dictionary<StationRoom.Area, string> areaSpriteNameMap;
    
    public static Dictionary<StationRoom.Area, string> smallAreaSpriteNameMap;

    public static Dictionary<StationRoom.Area, string> unavailableAreaSpriteNames;
    #endregion

    /// <summary>
    /// This function returns the absolut path of the saved games
    /// </summary>
    /// <returns>The Path where the saved games are stored</returns>
    public static string GetSaveGamePath()
    {
	return Application.persistentDataPath + "/Save/";
    }

    /// <summary>
    /// This function returns the abolut path to the screenshot directory.
    /// </summary>
    /// <returns>The path to the screenshot folder</returns>
    public static string GetScreenShotDirectory()
    {
	return Application.persistentDataPath + "/Screenshots/";
    }

    
    /// <summary>
    /// The list is cleared before adding, so calling this again never produces duplicate entries.
    /// </summary>
    private static void InitializePropsShoulntBeBuyableList()
    {
	if (_propsWhichShoulntBeBuyable == null)
		_propsWhichShoulntBeBuyable = new List<string>();

	_propsWhichShoulntBeBuyable.Clear();

	// Add props that should not be buyable here
	_propsWhichShoulntBeBuyable.Add("PROP_PRESSUREWASHER01".ToLower());
	_propsWhichShoulntBeBuyable.Add("PROP_OLDSTEAMPUMP01".ToLower());
    }

    public static bool IsPropBuyable(Prop prop)
    {
	// The list is rebuilt whenever it is null or empty, so it can never stay empty once asked.
	if (_propsWhichShoulntBeBuyable == null || _propsWhichShoulntBeBuyable.Count == 0)
	{
		InitializePropsShoulntBeBuyableList();
	}

	// Both sides are lowered before comparing, so prop ids match the list regardless of case. A
	// null prop or a null prop id throws here.
	return !_propsWhichShoulntBeBuyable.Contains(prop.Id.ToLower());
    }
    public static string GetSpriteNameForStationRoomArea(StationRoom.Area area, bool isRoomAvailable)
    {

	// This check and the one for the unavailable map run before either lookup, so both maps exist
	// whatever the value of isRoomAvailable.
	if (areaSpriteNameMap == null || areaSpriteNameMap.Count == 0)
	{
		// PopulateAreaSpriteMap adds to the map without clearing it, so it must only run while the
		// map is empty, or Add throws on a duplicate key.
		PopulateAreaSpriteMap();
	}

	if (unavailableAreaSpriteNames == null || unavailableAreaSpriteNames.Count == 0)
	{
		// Like the available map, this one is filled only while empty, because repeated Add calls
		// would throw.
		PopulateUnavailableAreaSpriteMap();
	}

	if (isRoomAvailable && areaSpriteNameMap.ContainsKey(area))
	{
		return areaSpriteNameMap[area];
	}

	if (!isRoomAvailable && unavailableAreaSpriteNames.ContainsKey(area))
	{
		return unavailableAreaSpriteNames[area];
	}

	// Areas missing from the chosen map return null, and callers have to handle that. Only Gym and
	// LectureRoom have unavailable sprites.
	return null;
    }


    /// <summary>
    /// Bathroom and Lavatory share a sprite, and so do Garage and VehicleBay. Keys must stay unique
    /// for Add to succeed.
    /// </summary>
    private static void PopulateAreaSpriteMap()
    {
	if (areaSpriteNameMap == null)
	{
		areaSpriteNameMap = new Dictionary<StationRoom.Area, string>();
	}
	areaSpriteNameMap.Add(StationRoom.Area.Bathroom, "room_toilet");
	areaSpriteNameMap.Add(StationRoom.Area.Canteen, "room_canteen");
	areaSpriteNameMap.Add(StationRoom.Area.Dormitory, "room_dormitory");
	areaSpriteNameMap.Add(StationRoom.Area.Garage, "room_garage");
	areaSpriteNameMap.Add(StationRoom.Area.Gym, "room_gym");
	areaSpriteNameMap.Add(StationRoom.Area.Lavatory, "room_toilet");
	areaSpriteNameMap.Add(StationRoom.Area.LectureRoom, "room_lectureroom");
	areaSpriteNameMap.Add(StationRoom.Area.MaintenanceRoom, "room_maintenance");
	areaSpriteNameMap.Add(StationRoom.Area.Office, "room_commandcenter");
	areaSpriteNameMap.Add(StationRoom.Area.StaffRoom, "room_staffroom");
	areaSpriteNameMap.Add(StationRoom.Area.VehicleBay, "room_garage");
	areaSpriteNameMap.Add(StationRoom.Area.Corridor, "room_corridor");
    }

    /// <summary>
    /// Unlike the other maps, this one is built only when it is null. A map that has been emptied
    /// from outside is therefore returned empty and never refilled.
    /// </summary>
    public static Dictionary<StationRoom.Area, string> GetSmallAreaSpriteMap()
    { 
	if (smallAreaSpriteNameMap == null)
	{
		smallAreaSpriteNameMap = new Dictionary<StationRoom.Area, string>();
		
		smallAreaSpriteNameMap.Add(StationRoom.Area.Bathroom, "room_toilet_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.Canteen, "room_canteen_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.Dormitory, "room_dormitory_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.Gym, "room_gym_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.LectureRoom, "room_lectureroom_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.MaintenanceRoom, "room_maintenance_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.Office, "room_commandcenter_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.StaffRoom, "room_staffroom_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.VehicleBay, "room_garage_propshop");
		smallAreaSpriteNameMap.Add(StationRoom.Area.Corridor, "room_corridor_propshop");
	}
	return smallAreaSpriteNameMap;
    }

    private static void PopulateUnavailableAreaSpriteMap()
    { 
	if (unavailableAreaSpriteNames == null)
	{
		unavailableAreaSpriteNames = new Dictionary<StationRoom.Area, string>();
	}
	unavailableAreaSpriteNames.Add(StationRoom.Area.Gym, "room_gym_na");
	unavailableAreaSpriteNames.Add(StationRoom.Area.LectureRoom, "room_lectureroom_na");
    }

    /// <summary>
    /// Wait times are keyed by support unit id. An id that is not listed gets -1 from
    /// GetTimeBeforeSpawnSupportUnit.
    /// </summary>
    private static void PopulateSupportUnitWaitTimesDictionary()
    {
	if (_supportUnitWaitTimes == null)
		_supportUnitWaitTimes = new Dictionary<string, float>();

	_supportUnitWaitTimes.Add("VEH012", 20f);
	_supportUnitWaitTimes.Add("VEH013", 20f);
	_supportUnitWaitTimes.Add("VEH014", 10f);
    }
	

    public static float CountMonthlyPayment(int phase)
    {

	// Phase 0 and phase 1 both use entry 0, and phase n uses entry n-1, so the last entry is
	// reached only at phase equal to the array length. With six entries, phase 3 gives 3000 +
	// 11000 = 14000.
	if (phase >= 0 && phase <= additionalMonthlyPayments.Length)
		return phase == 0 ? baseMonthlyPayment + additionalMonthlyPayments[0] : baseMonthlyPayment + additionalMonthlyPayments[phase - 1];
	// A phase above the array length is held at the last entry, so phase 9 gives 3000 + 19500 =
	// 22500.
	if (phase > additionalMonthlyPayments.Length)
		return baseMonthlyPayment + additionalMonthlyPayments[additionalMonthlyPayments.Length - 1];
	// Only negative phases reach this point, and callers get -1 instead of a payment.
	Debug.LogError("Value of parameter \"phase\" has to be between 1 - " + additionalMonthlyPayments.Length);
	return -1;
    }

    /// <summary>
    /// Print messages in the developer console
    /// </summary>
    /// <param name="message"></param>
    public static void Print(string message)
    {
    }

    public static string GetMinimapNameBySceneName(string sceneName)
    {
	// minimapNames starts as an empty dictionary, so the first call always fills it. It is filled
	// only while empty, because Add throws on a repeated key.
	if (minimapNames == null || minimapNames.Count == 0)
	{
		CreateMinimapNameDictionary();
	}

	if (minimapNames.ContainsKey(sceneName))
	{
		return minimapNames[sceneName];
	}

	return null;
    }

    public static string GetMinimapBackgroundNameBySceneName(string sceneName)
    {
	// This starts empty in the same way and is filled only while empty. Scenes not listed here,
	// such as village, return null.
	if (minimapBackgroundNames == null || minimapBackgroundNames.Count == 0)
	{
		CreateMinimapBackgroundDictionary();
	}

	if (minimapBackgroundNames.ContainsKey(sceneName))
	{
		return minimapBackgroundNames[sceneName];
	}

	return null;
    }

    public static string[] GetLevelsIncludedInBuild()
    {
	// Every entry becomes levelPath + name + ".unity". For example "Levels\\highway01" becomes
	// "Assets\_RC\_Scenes\Levels\highway01.unity".
	int length = LevelsIncludedInBuild.Length;
	string[] levelsWithPath = new string[length];
	for (var i = 0; i < length; i++)
	{
		levelsWithPath[i] = levelPath + LevelsIncludedInBuild[i] + ".unity";
	}
	return levelsWithPath;
    }

    private static void CreateMinimapNameDictionary()
    {
	if (minimapNames == null)
	{
		minimapNames = new Dictionary<string,string>();
	}
	minimapNames.Add(VillageMapName, "minimap01");
	minimapNames.Add(IndustrialMapName, "minimap04");
	minimapNames.Add(HighwayMapName, "minimap02");
	minimapNames.Add(UrbanMapName, "minimap03");
	minimapNames.Add(ForestMapName, "minimap05");
	// Several scenes may share one minimap image, but each scene name may appear only once as a
	// key.
	minimapNames.Add("urban02", "minimap03");
	minimapNames.Add("freeplay01", "minimap_freeplay01");
    }

    private static void CreateMinimapBackgroundDictionary()
    {
	if (minimapBackgroundNames == null)
	{
		minimapBackgroundNames = new Dictionary<string, string>();
	}
	minimapBackgroundNames.Add(HighwayMapName, "minimap02_bg");
	minimapBackgroundNames.Add(UrbanMapName, "minimap03_bg");
	minimapBackgroundNames.Add("urban02", "minimap03_bg");
	minimapBackgroundNames.Add("freeplay01", "minimap03_bg");
    }

    /// <summary>
    /// Every variable, including "morale", gets the range 0 to 100 at present. The morale case only
    /// reserves a place for a different range.
    /// </summary>
    public static void GetMinMax(string variable, out int min, out int max)
    {
	switch (variable)
	{
		case "morale":
			min = 0;
			max = 100;
			return;
		default:
			min = 0;
			max = 100;
			return;
	}
    }

    /// <summary>
    /// Hires the first available character of the given profession automatically.
    /// This method is used for debugging purposes.
    /// </summary>
    /// <param name="profession">The profession of the character to hire.</param>
    public static Character HireCharacterForDebugPurpose(Character.Profession profession = Character.Profession.Firefighter)
    {
	// The first character found that is unhired and has the right profession gets hired. If none
	// is found the method returns null and nothing changes.
	foreach (Character character in AssetController.Instance.AllCharachters)
	{
		if (!character.IsHired && character.CurrentProfession == profession)
		{
			character.IsHired = true;
			return character;
		}
	}
	return null;
    }

    public static Vehicle BuyVehicleForDebugPurpose(string id)
    {
	// The returned vehicle is passed to the Vehicle constructor and then added to the player's
	// list, so an unknown id fails at construction instead of returning null.
	Vehicle vehicle = AssetController.Instance.GetVehicleById(id);
	Vehicle newVehicle = new Vehicle(vehicle, true, null);
	AssetController.Instance.PlayersVehicles.Add(newVehicle);
	return newVehicle;
    }

    private static void PopulateAreaTooltipKeysDictionary()
    {
	if (areaTooltipKeys == null)
	{
		areaTooltipKeys = new Dictionary<StationRoom.Area, string>();
	}

	// Clearing first lets this method run again safely. Several areas share the standby-use key.
	areaTooltipKeys.Clear();

	areaTooltipKeys.Add(StationRoom.Area.Bathroom, "MM_ROOMHANDLE_TOOLTIP_BATHROOM");
	areaTooltipKeys.Add(StationRoom.Area.Canteen, "MM_ROOMHANDLE_TOOLTIP_CANTEEN");
	areaTooltipKeys.Add(StationRoom.Area.Corridor, "MM_ROOMHANDLE_TOOLTIP_STANDBYUSE");
	areaTooltipKeys.Add(StationRoom.Area.Dormitory, "MM_ROOMHANDLE_TOOLTIP_DORMITORY");
	areaTooltipKeys.Add(StationRoom.Area.FireDepartmentMuseum, "MM_ROOMHANDLE_TOOLTIP_STANDBYUSE");
	areaTooltipKeys.Add(StationRoom.Area.Garage, "MM_ROOMHANDLE_TOOLTIP_VEHICLEBAY");
	areaTooltipKeys.Add(StationRoom.Area.Lavatory, "MM_ROOMHANDLE_TOOLTIP_STANDBYUSE");
	areaTooltipKeys.Add(StationRoom.Area.MaintenanceRoom, "MM_ROOMHANDLE_TOOLTIP_MAINTENANCE");
	areaTooltipKeys.Add(StationRoom.Area.Office, "MM_ROOMHANDLE_TOOLTIP_COMMANDCENTER");
	areaTooltipKeys.Add(StationRoom.Area.StaffRoom, "MM_ROOMHANDLE_TOOLTIP_STAFFROOM");
	areaTooltipKeys.Add(StationRoom.Area.VehicleBay, "MM_ROOMHANDLE_TOOLTIP_VEHICLEBAY");
	areaTooltipKeys.Add(StationRoom.Area.Gym, "MM_ROOMHANDLE_TOOLTIP_GYM");
	areaTooltipKeys.Add(StationRoom.Area.LectureRoom, "MM_ROOMHANDLE_TOOLTIP_LECTUREROOM");
    }

    /// <summary>
    /// Entries are only added here, never cleared, so the getter calls this only while the map is
    /// empty.
    /// </summary>
    private static void PopulateRoomAvailableLevelsDictionary()
    {
	if (roomAvailableLevels == null)
	{
		roomAvailableLevels = new Dictionary<StationRoom.Area, int>();
	}

	foreach (StationRoom.Area area in Enum.GetValues(typeof(StationRoom.Area)))
	{
		// AllRooms and the area with value 0 get no entry, so GetRoomAvailableLevel returns -1 for
		// them.
		if (area == StationRoom.Area.AllRooms || (int)area == 0)
		{
			continue;
		}

		// Gym and LectureRoom take the configurable levels, and every other area is available from
		// level 1. The values are copied at fill time, so later changes to GymAvailableLevel are
		// not seen.
		if (area == StationRoom.Area.Gym)
		{
			roomAvailableLevels.Add(area, GymAvailableLevel);
		}
		else if (area == StationRoom.Area.LectureRoom)
		{
			roomAvailableLevels.Add(area, LectureRoomAvailableLevel);
		}
		else
		{
			roomAvailableLevels.Add(area, 1);
		}
	}
    }

    public static string GetTooltipKeyForArea(StationRoom.Area area)
    {
	if (areaTooltipKeys == null || areaTooltipKeys.Count == 0)
	{
		PopulateAreaTooltipKeysDictionary();
	}

	if (areaTooltipKeys.ContainsKey(area))
	{
		return areaTooltipKeys[area];
	}

	return null;
    }


    public static float GetTimeBeforeSpawnSupportUnit(string supportUnitId)
    {
	if (_supportUnitWaitTimes == null || _supportUnitWaitTimes.Count == 0)
		PopulateSupportUnitWaitTimesDictionary();

	// -1 marks an id with no configured wait time, and it is never a real delay.
	return _supportUnitWaitTimes.ContainsKey(supportUnitId) ? _supportUnitWaitTimes[supportUnitId] : -1f;
    }

    public static int GetRoomAvailableLevel(StationRoom.Area area)
    {
	if (roomAvailableLevels == null || roomAvailableLevels.Count == 0)
	{
		PopulateRoomAvailableLevelsDictionary();
	}

	// -1 marks an area with no level, and it is never a real level.
	return roomAvailableLevels.ContainsKey(area) ? roomAvailableLevels[area] : -1;
    }

    public static int GetProfessionUnlockLevel(Character.Profession profession)
    {
	switch (profession)
	{
		case Character.Profession.Firefighter:
			return FiremenAvailableRank;
		case Character.Profession.Paramedic:
			return ParamedicsAvailableRank;
		case Character.Profession.Doctor:
			return DoctorsAvailableRank;
		// Any profession without its own setting is available from rank 0.
		default:
			return 0;
	}
    }

    /// <summary>
    /// A language that is not included falls back to the player's current voice language. In either
    /// case the voice map is rebuilt for the returned language.
    /// </summary>
    public static LanguageCode GetSupportedVoiceLanguage(LanguageCode code)
    {
	if (GameManager.IncludedVoiceLanguages.ContainsKey(code))
	{
		PopulateVoiceDictionary(code);
		return code;
	}
	PopulateVoiceDictionary(PlayerData.CurrentVoiceLanguage);
	return PlayerData.CurrentVoiceLanguage;
    }

    private static void PopulateVoiceDictionary(LanguageCode code)
    {
	// Keys carry the upper-case language code as a prefix, so lookups must use that same prefix.
	// The map is cleared first so that only one language is loaded at a time.
	string lang = code.ToString().ToUpper();
	if (voiceDictionary == null)
	{
		voiceDictionary = new Dictionary<string, SoundManager.VoiceEvent>();
	}
	voiceDictionary.Clear();

	voiceDictionary.Add(lang + "_leavingscene01", SoundManager.VoiceEvent.RefillWater);
	voiceDictionary.Add(lang + "_leavingscene02", SoundManager.VoiceEvent.RefillWater);
	voiceDictionary.Add(lang + "_leavingscene03", SoundManager.VoiceEvent.RefillWater);
	voiceDictionary.Add(lang + "_leavingpatient01", SoundManager.VoiceEvent.TransportPatient);
	voiceDictionary.Add(lang + "_leavingpatient02", SoundManager.VoiceEvent.TransportPatient);
	voiceDictionary.Add(lang + "_arrivingscene01", SoundManager.VoiceEvent.Arrival);
	voiceDictionary.Add(lang + "_arrivingscene02", SoundManager.VoiceEvent.Arrival);
	voiceDictionary.Add(lang + "_arrivingscene03", SoundManager.VoiceEvent.Arrival);
	voiceDictionary.Add(lang + "_waterlow01", SoundManager.VoiceEvent.WaterTankLow);
	voiceDictionary.Add(lang + "_waterempty01", SoundManager.VoiceEvent.WaterTankEmpty);
	voiceDictionary.Add(lang + "_install01", SoundManager.VoiceEvent.SetupCoupler);
	// Several clips can map to one event, such as three confirm lines. Clip names must stay unique
	// for Add to succeed.
	voiceDictionary.Add(lang + "_affirmative", SoundManager.VoiceEvent.Confirm);
	voiceDictionary.Add(lang + "_understood", SoundManager.VoiceEvent.Confirm);
	voiceDictionary.Add(lang + "_roger", SoundManager.VoiceEvent.Confirm);
	voiceDictionary.Add(lang + "_yes", SoundManager.VoiceEvent.StandBy);
	voiceDictionary.Add(lang + "_negative01", SoundManager.VoiceEvent.Negative);
	voiceDictionary.Add(lang + "_negative02", SoundManager.VoiceEvent.Negative);
	voiceDictionary.Add(lang + "_patientsfound01", SoundManager.VoiceEvent.VictimsFound);
	voiceDictionary.Add(lang + "_patientsnotfound01", SoundManager.VoiceEvent.NoVictimsFound);
    }

    public static Dictionary<string, SoundManager.VoiceEvent> GetVoiceEvents()
    {
	// The map is built only when null, using the player's current language. Once
	// GetSupportedVoiceLanguage has run, its language stays loaded.
	if (voiceDictionary == null)
	{
		PopulateVoiceDictionary(PlayerData.CurrentVoiceLanguage);
	}
	return voiceDictionary;
    }

    public static ExperienceLevel.RankDetails[] GetInitialRanks()
    {
	// Index 0 is the starting rank and has no missionsToRankUp. Later indexes hold rising mission
	// counts: 3, 7, 15, 24 and 34.
	ExperienceLevel.RankDetails[] ranks = new ExperienceLevel.RankDetails[6];
	ranks[0] = new ExperienceLevel.RankDetails
	{
		vehicleAmount = 1,
		awardCharacter = Character.Profession.Firefighter,
		characterAmount = 2,
		unlockKeys = new[] { "PROMOTION_DIALOG_NEWPROPS_AVAILABLE" }
	};
	ranks[1] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 3,
		awardVehicle = Vehicle.VehicleType.Ambulance,
		vehicleAmount = 1,
		awardCharacter = Character.Profession.Paramedic,
		characterAmount = 2,
		unlockKeys = new[] { "PROMOTION_DIALOG_GYM_AVAILABLE", "PROMOTION_DIALOG_LECTURER_AVAILABLE" }
	};
	ranks[2] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 7,
		awardVehicle = Vehicle.VehicleType.HeavyRescueVehicle,
		vehicleAmount = 1,
		awardCharacter = Character.Profession.Firefighter
	};
	ranks[3] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 15,
		awardCharacter = Character.Profession.Firefighter
	};
	ranks[4] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 24,
		awardCharacter = Character.Profession.Firefighter
	};
	ranks[5] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 34,
		awardCharacter = Character.Profession.Firefighter
	};
	return ranks;
    }

    public static ExperienceLevel.RankDetails[] GetInitialDemoRanks()
    {
	// The demo uses four ranks with one-mission steps. Its index 1 keeps two unlock keys as empty
	// strings instead of the full game's Gym and LectureRoom keys.
	ExperienceLevel.RankDetails[] ranks = new ExperienceLevel.RankDetails[4];
	ranks[0] = new ExperienceLevel.RankDetails
	{
		vehicleAmount = 1,
		awardCharacter = Character.Profession.Firefighter,
		characterAmount = 2,
		unlockKeys = new[] { "PROMOTION_DIALOG_NEWPROPS_AVAILABLE" }
	};
	ranks[1] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 1,
		awardVehicle = Vehicle.VehicleType.Ambulance,
		vehicleAmount = 1,
		awardCharacter = Character.Profession.Paramedic,
		characterAmount = 2,
		unlockKeys = new[] { string.Empty, string.Empty }
	};
	ranks[2] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 2,
		awardVehicle = Vehicle.VehicleType.HeavyRescueVehicle,
		vehicleAmount = 1,
		awardCharacter = Character.Profession.Firefighter
	};
	ranks[3] = new ExperienceLevel.RankDetails
	{
		missionsToRankUp = 3,
		awardCharacter = Character.Profession.Firefighter,
		characterAmount = 2
	};
	return ranks;
    }
}

/*
 * Tracks the player's rank and grants the rewards of each promotion. A singleton reads the
 * player's level and completed-mission count from the asset controller. CheckIncrease compares
 * that count with the current entry of ranks and, on a match, raises the level, awards vehicles
 * and hires characters. PromotionPrompt is subscribed to the player's rank-changed event; it
 * builds the promotion dialog text and queues the new rank's non-support vehicles, which
 * ClosedWindow then shows one window at a time. _rank is the state shared between the increase
 * methods and the prompt, so one of them has to set it before a prompt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks if player meets requirements for next experience level by calling CheckIncrease()
/// </summary>
public class ExperienceLevel : MonoBehaviour
{
    /// <summary>
    /// Per-rank settings edited in the inspector. The entry at index n holds the mission count
    /// needed to leave rank n and the rewards granted on that step.
    /// </summary>
    [Serializable]
    public class RankDetails
    {
        /// <summary>
        /// CheckIncrease compares this with the player's total of completed missions, and a
        /// promotion happens only when the two are equal.
        /// </summary>
        public int missionsToRankUp;
        public Character.Profession awardCharacter = Character.Profession.Firefighter;
        public Vehicle.VehicleType awardVehicle;
        public int vehicleAmount;
        public int characterAmount;
        /// <summary>
        /// Keys in the "Promotions" localization table. PromotionPrompt lists their translated text
        /// under unlockables and passes the raw keys on to the dialog.
        /// </summary>
        public string[] unlockKeys = new string[] { };
    }

    /// <summary>
    /// The ranks entry for the step being taken. CheckIncrease and TryCheatedIncrease set it, and
    /// PromotionPrompt reads its rewards from it.
    /// </summary>
    private ExperienceLevel.RankDetails _rank;
    private int _currentRank;
    private int _nextRank;
    private int _completedLevels;
    /// <summary>
    /// Equals ranks.Length, so valid indexes into ranks run from 0 to _maxRank - 1.
    /// </summary>
    private int _maxRank;

    /// <summary>
    /// Vehicle windows still to be shown; ClosedWindow takes them from the front.
    /// </summary>
    private List<Promotion> _promotions = new List<Promotion>();
    private List<Vehicle> _availablePromotionVehicles = new List<Vehicle>();

    /// <summary>
    /// One queued vehicle window. isRewardVehicle marks the vehicle type this rank grants, as
    /// opposed to one that only becomes available.
    /// </summary>
    public class Promotion
    {
        public UISprite image;
        public Vehicle vehicle;
        public bool isRewardVehicle;

        public Promotion(Vehicle vehicle, bool isRewardVehicle)
        {
            this.vehicle = vehicle;
            this.isRewardVehicle = isRewardVehicle;
        }
    }

    /// <summary>
    /// Raised once for each vehicle granted, so a rank that awards three vehicles raises it three
    /// times.
    /// </summary>
    public static event System.Action VehicleAwarded;

    #region Singleton

    private static ExperienceLevel _instance;

    public static ExperienceLevel Instance
    {
        get
        {
            // Resolves the instance lazily: it first looks for an existing component in the scene
            // and otherwise creates a new GameObject with ranks loaded from Config.
            // SetExperienceLevel runs only on this first resolution, and later reads return the
            // cached instance without refreshing it.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ExperienceLevel)) as ExperienceLevel;

                if (_instance == null)
                {
                    _instance = new GameObject(typeof(ExperienceLevel).Name).AddComponent<ExperienceLevel>();
                    _instance.ranks = new ExperienceLevel.RankDetails[6];
                    _instance.ranks = Config.GetInitialRanks();
                }
                _instance.SetExperienceLevel();
            }

            return _instance;
        }
    }
    #endregion

    [SerializeField]
    public ExperienceLevel.RankDetails[] ranks = new ExperienceLevel.RankDetails[6];

    #region Start, Awake, OnDestroy

    void Awake()
    {
        // This subscription is what makes PromotionPrompt run; OnDestroy removes it so that a
        // destroyed instance is no longer called.
        AssetController.Instance.CurrentPlayerData.playerRankChanged += PromotionPrompt;
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        AssetController.Instance.CurrentPlayerData.playerRankChanged -= PromotionPrompt;
    }

    #endregion
    #region Experience Level Functions

    /// <summary>
    /// Sets current rank, next rank, completed missions and max rank
    /// </summary>
    private void SetExperienceLevel()
    {
        _maxRank = ranks.Length;
        _currentRank = AssetController.Instance.CurrentPlayerData.ExperienceLevel;
        // The next rank is clamped at _maxRank. With six ranks, current rank 4 gives 5, and
        // current rank 6 stays 6.
        _nextRank = ((_currentRank < _maxRank) ? _currentRank + 1 : _currentRank);
        _completedLevels = AssetController.Instance.CurrentPlayerData.GetTotalNumberOfCompletedMissions();
    }

    /// <summary>
    /// Checks if player has required amount of completed missions and increases the players rank
    /// </summary>
    public bool CheckIncrease()
    {
        // Refreshes the cached values first so that the comparison uses the player's present level
        // and mission count.
        SetExperienceLevel();
        // Once the level reaches ranks.Length there is no entry left to index, so the method
        // returns false.
        if (_currentRank < _maxRank)
        {
            _rank = ranks[_currentRank];

            // Exact equality, not >=, so a promotion only fires on the call made when the count
            // lands on the threshold; these fields are refreshed at the start of this call.
            if (_rank.missionsToRankUp == _completedLevels)
            {
                // PromotionPrompt reads _rank when the rank changes, which is why _rank is
                // assigned above, before this call.
                AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();

                // With addToScene false the rewards go only into the player data, and nothing is
                // placed in the station scene.
                AwardVehicleOfType(_rank.awardVehicle, _rank.vehicleAmount, false);
				
				HireCharacterOfType(_rank.awardCharacter, _rank.characterAmount, false);
				
				RecruitmentPool.Instance.UpdateCharacterRecruitmentList();
                
                SoundManager.Instance.PlayEffect("promotion");

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Raises the rank without checking missions. Unlike CheckIncrease, it places the awarded
    /// vehicles and hired characters straight into the scene and refreshes the vehicle list and the
    /// rooms.
    /// </summary>
    public void TryCheatedIncrease()
    {
        // Tests _nextRank as it was left by the last refresh, before SetExperienceLevel runs
        // below. With six ranks it proceeds only while that next rank is below 6, which means from
        // rank 4 or lower.
        if (_nextRank < _maxRank)
        {
            SetExperienceLevel();
            _rank = ranks[_currentRank];
			
            AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();

            AwardVehicleOfType(_rank.awardVehicle, _rank.vehicleAmount, true);

            HireCharacterOfType(_rank.awardCharacter, _rank.characterAmount, true);

			RecruitmentPool.Instance.UpdateCharacterRecruitmentList();

            RecruitmentPool.Instance.UpdateVehicleList();

			ManagementModeManager.Instance.ActivateRooms();
        }
    }

    /// <summary>
    /// Gives the player new vehicle and add it to the his vechicle list
    /// </summary>
    /// <param name="type">The type of the vehicle which needs to be added</param>
    private void AwardVehicleOfType(Vehicle.VehicleType type, int amount, bool addToScene)
    {
        // An amount of zero or less grants nothing. Each pass copies the template vehicle of that
        // type, adds the copy to the player's vehicles and marks it as not sellable.
        for (int i = 0; i < amount; i++)
        {
            Vehicle newVehicle = new Vehicle(AssetController.Instance.GetVehicleByType(type), true, null);
            AssetController.Instance.PlayersVehicles.Add(newVehicle);
            newVehicle.CanBeSold = false;
            if (addToScene) AddVehicleToScene(newVehicle);
            if (VehicleAwarded != null)
            {
                VehicleAwarded();
            }
        }
    }

    private void AddVehicleToScene(Vehicle vehicle)
    {
        // Places a model in the first empty VehicleSlot under "vehicleslots" and registers it with
        // the management mode. If every slot is taken, the clone stays where the prefab puts it
        // and is not registered.
        GameObject go = PrefabHolder.Instance.GetVehicleModelPrefab(vehicle.ModelName);

        GameObject clone = Instantiate(go) as GameObject;

        VehicleSlot[] vehicleSlots = GameObject.Find("vehicleslots").GetComponentsInChildren<VehicleSlot>();

        foreach (var v in vehicleSlots)
        {
            if (v.IsEmpty)
            {
                clone.transform.position = v.transform.position;
                Vector3 localEulerAngle = v.transform.localEulerAngles;
                localEulerAngle.x = -90; // Compensating the rotation
                clone.transform.localEulerAngles = localEulerAngle;
                // Marking the slot as filled keeps the next awarded vehicle from landing in the
                // same place.
                v.IsEmpty = false;
                ManagementModeManager.Instance.AddVehicleModel(vehicle, clone, v.gameObject);
                break;
            }
        }
    }

    private void HireCharactersByRank(int rank, bool addToScene)
    {
        // Ranks 0 to 3 each hire two fixed characters by id, and any other rank hires nobody.
        switch (rank)
        {
            case 0: //rookie
                HireCharacterById("CHAR016", addToScene);
                HireCharacterById("CHAR048", addToScene);
                break;
            case 1: //advanced
                HireCharacterById("CHAR040", addToScene);
                HireCharacterById("CHAR026", addToScene);
                break;
            case 2: //experienced
                HireCharacterById("CHAR015", addToScene);
                HireCharacterById("CHAR023", addToScene);
                break;
            case 3: //professional
                HireCharacterById("CHAR006", addToScene);
                HireCharacterById("CHAR041", addToScene);
                break;
            default:
                break;
        }
    }

    private void HireCharacterById(string id, bool addToScene)
    {
        // Hires the character only if it is not hired already, but adds it to the scene whenever
        // addToScene is set.
        Character character = AssetController.Instance.GetCharacterById(id);
        if (!character.IsHired)
        {
            AssetController.Instance.HireCharacter(character, true, true);
        }

        if (addToScene)
        {
            ManagementModeManager.Instance.AddCharacterToScene(character);
        }

        RecruitmentPool.Instance.UpdateCharacterRecruitmentList();
    }

    private void HireCharacterOfType(Character.Profession type, int amount, bool addToScene)
    {
        for (int i = 0; i < amount; i++)
        {
            // Each pass draws one random unhired Rookie of the profession, and the list is rebuilt
            // every pass so that it reflects the hire made in the pass before. For example, amount
            // 2 with three candidates picks one of the three, then picks again from those still
            // unhired.
            List<Character> characters = new List<Character>();
            foreach (var c in AssetController.Instance.AllCharachters)
            {
                if (c.CurrentProfession == type &&
                    !c.IsHired &&
                    c.GetRankLevel() == Character.CharacterLevel.Rookie)
                {
                    characters.Add(c);
                }
            }
            // Random.Range with int bounds excludes the upper bound, so the index stays within the
            // list; if no unhired rookie of this profession exists, the loop stops.
            if (characters.Count == 0) break;
            int index = UnityEngine.Random.Range(0, characters.Count);
            Character character = characters[index];
            AssetController.Instance.HireCharacter(character, true, true);

            if (addToScene)
            {
                ManagementModeManager.Instance.AddCharacterToScene(character);
            }
        }
    }

    #endregion
    #region Get GUI texts

    public string GetAwardCharacterNameByType(Character.Profession type)
    {
        // Gives the ProfessionName of the first character in the full list that has this
        // profession.
        return AssetController.Instance.AllCharachters.Find((obj) => { return obj.CurrentProfession == type; }).ProfessionName;
    }

    public string GetAwardVehicleNameByType(Vehicle.VehicleType type)
    {
        // Gives the Name of the first vehicle in the full list whose type matches.
        return AssetController.Instance.AllVechicles.Find((obj) => { return obj.Type == type; }).Name;
    }

    private string GetAwardCharacterTypeText(Character.Profession type)
    {
        // Returns the localized reward line for the dialog; any other profession gives an empty
        // string.
        switch (type)
        {
            case Character.Profession.Firefighter:
                return Language.Get("PROMOTION_DIALOG_REWARD_FIREMEN", "Promotions");
            case Character.Profession.Paramedic:
                return Language.Get("PROMOTION_DIALOG_REWARD_PARAMEDICS", "Promotions");
            case Character.Profession.Doctor:
                return Language.Get("PROMOTION_DIALOG_REWARD_DOCTOR", "Promotions");
            default:
                return string.Empty;
        }
    }

    #endregion

    public void ClosedWindow(GameObject go)
    {
        // Each call opens the window for the front queued vehicle and removes it from the queue,
        // and the last window receives OnDisableSendEvent. A call with an empty queue only clears
        // the list of available vehicles.
        if (_promotions.Count > 0)
        {
            GameObject next = GUIHelper.Instance.CreatePromotionWindowItem(_promotions[0].vehicle, _promotions[0].image, 1, _promotions[0].isRewardVehicle);

            _promotions.RemoveAt(0);

            if (_promotions.Count == 0)
            {
                next.AddComponent<OnDisableSendEvent>();
            }
        }
        else
        {
            _availablePromotionVehicles.Clear();
        }
    }

    private void PromotionPrompt(PlayerData data)
    {
        string rewardCharacters = string.Empty;
        string rewardItems = string.Empty;
        string unlockables = string.Empty;
        string[] unlockKeys = _rank.unlockKeys;

        // The level has already been raised, so one is subtracted. A step from level 2 to 3 gives
        // 2, which matches vehicles whose RequiredRank is 3.
        int newRank = AssetController.Instance.CurrentPlayerData.ExperienceLevel - 1;

        if (_rank.characterAmount > 0)
        {
            rewardCharacters += GetAwardCharacterTypeText(_rank.awardCharacter) + "\n";
        }

        // With support set to true only support units are named, so rewardItems lists the new
        // support vehicles while the other vehicles get their own windows below.
        rewardItems = GetAvailableVehicles(newRank, true);
        unlockables += GetAvailableCharacters(newRank);
        foreach (string key in unlockKeys)
        {
            unlockables += Language.Get(key, "Promotions") + "\n";
        }

        // Holds every vehicle of the new rank, support units included; the loop below queues only
        // the non-support ones.
        _availablePromotionVehicles = GetAvailableVehicles(newRank);

        // Make the promotionwindow
        GUIHelper.Instance.CreatePromotionWindow(newRank, rewardCharacters, rewardItems, unlockables, unlockKeys);

        // Add vehicles to display after dialog promotion has been closed
        foreach (Vehicle vehicle in _availablePromotionVehicles)
        {
            if (!vehicle.IsSupportUnit)
            {
                rewardCharacters = GetAwardVehicleNameByType(_rank.awardVehicle) + "\n";

                bool isRewardVehicle = false;

                // Flags the vehicle type this rank grants, so its window can be told apart from
                // vehicles that have only become available.
                if (vehicle.Type == _rank.awardVehicle)
                {
                    isRewardVehicle = true;
                }

                Promotion promotion = new Promotion(vehicle, isRewardVehicle);

                _promotions.Add(promotion);
            }
        }
    }

    /// <summary>
    /// Gets list of vehicles that are available on specified rank
    /// </summary>
    /// <param name="rank">Experience level players rank</param>
    /// <returns>List of vehicles</returns>
    private List<Vehicle> GetAvailableVehicles(int rank)
    {
        List<Vehicle> availableVehicles = new List<Vehicle>();

        List<Vehicle> vehicles = AssetController.Instance.AllVechicles;

        foreach (Vehicle v in vehicles)
        {
            // Add 1 to the rank, because vehicle.RequiredRank goes from 1 - 6 and currentRank goes from 0 - 5.
            if (v.RequiredRank - 1 == rank)
            {
                availableVehicles.Add(v);
            }
        }
        return availableVehicles;
    }

    private string GetAvailableVehicles(int rank, bool support)
    {
        // Builds newline-separated names of the vehicles for the rank: support units only when
        // support is true, and non-support units only when it is false.
        string availableVehicles = string.Empty;

        List<Vehicle> vehicles = AssetController.Instance.AllVechicles;

        for (int i = 0; i < vehicles.Count; i++)
        {
            // Add 1 to the rank, because vehicle.RequiredRank goes from 1 - 6 and currentRank goes from 0 - 5.
            if (vehicles[i].RequiredRank - 1 == rank)
            {
                if (support && vehicles[i].IsSupportUnit)
                {
                    availableVehicles += vehicles[i].Name + "\n";
                }
                else if (!support && !vehicles[i].IsSupportUnit)
                {
                    availableVehicles += vehicles[i].Name + "\n";
                }
            }
        }
        return availableVehicles;
    }

    private string GetAvailableCharacters(int rank)
    {
        // Each profession whose configured availability rank equals rank adds one line, so several
        // lines appear when their Config ranks coincide.
        string s = string.Empty;

        if (rank == Config.FiremenAvailableRank)
        {
            s += GetAwardCharacterNameByType(Character.Profession.Firefighter) + "\n";
        }

        if (rank == Config.ParamedicsAvailableRank)
        {
            s += GetAwardCharacterNameByType(Character.Profession.Paramedic) + "\n";
        }

        if (rank == Config.DoctorsAvailableRank)
        {
            s += GetAwardCharacterNameByType(Character.Profession.Doctor) + "\n";
        }

        return s;
    }
}

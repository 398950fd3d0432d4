/*
 * Models one crew member whose stats live as strings in an EntityData dictionary, loaded by id
 * when one exists and otherwise built from the character's definition. Numeric stats are parsed
 * from those strings on every read. Fitness and skill values map through Config thresholds to
 * Rookie, Veteran or Master, and the lower of the two gives the rank that sets salary and rank
 * title. Traits are stored as keys prefixed "Trait_" and resolved through AssetController. Status
 * changes notify listeners through statusChanged, and prop use is tracked in plain fields.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Character
{
    public enum Profession
    {
        Firefighter = 1, 
        Paramedic, 
        Doctor 
    }

    public enum Assignment
    {
        CommandCenter, 
        Gym, 
        LectureRoom, 
        Maintenance, 
        Canteen, 
        Standby, 
        Any 
    }

    public enum CharacterStatus
    {
        StandBy = 0, 
        NewAssignment,
        Happy, 
        Disappointed, 
        EventOccured 
    }

    public enum CharacterLevel
    { 
        /// <summary>
        /// Levels start at 1 so that subtracting 1 gives a zero-based index into the Config level
        /// arrays, as Salary and the level index methods do.
        /// </summary>
        Rookie = 1, 
        Veteran,
        Master 
    }

	private const string CharacterTexturePath = "CharacterTextures";
    
    string _firstName;
    string _lastName;
    string _nickName;

    string _pathToPortrait;

    string _biography;

    StationProp _currentlyUsing;
    StationProp _lastUsed;
    StationProp _goingToUse;

    EntityData _entityData;

    Profession _profession;
    string _professionName;



    // CHARACTER PORTRAIT
    static Dictionary<Character, Texture2D> characterPortraitTextures = new Dictionary<Character, Texture2D>();

    /// <summary>
    /// Textures are cached statically per Character object; Resources.Load returns null for a
    /// missing path, and that null is cached too.
    /// </summary>
    static void AddOrUpdatePortrait(Character character, string pathToPortrait)
    {
        Texture2D texture = Resources.Load(pathToPortrait) as Texture2D;
        characterPortraitTextures.AddOrSet(character, texture);
    }

    /// <summary>
    /// Returns null both for a character never added and for one whose texture failed to load.
    /// </summary>
    static Texture2D GetPortrait(Character character)
    {
        if (characterPortraitTextures.ContainsKey(character))
        {
            return characterPortraitTextures[character];
        }
        else
        {
            return null;
        }
    }
    //Character path towards prop
    public StationProp GoingToUseProp
    {
        get { return _goingToUse; }
        set { _goingToUse = value; }
    }


    // CHARACTER PROP USE
    public StationProp LastUsedProp
    {
        get { return _lastUsed; }
        set { _lastUsed = value; }
    }

    /// <summary>
    /// Null until first read; the Status getter then derives it from the current assignment.
    /// </summary>
    private System.Nullable<CharacterStatus> _status;

    private string _recentThought;

    public System.Action<Character> rankIncreased;
    public System.Action<Character> statusChanged;
    public string lastProp = string.Empty;

	public Character(Dictionary<string, string> characterInformation, string id)
	{
		// Each of these keys must be present in the definition, otherwise the indexer throws
		// KeyNotFoundException.
		_firstName = characterInformation["firstname"];
		_lastName = characterInformation["lastname"];
		_nickName = characterInformation["nickname"];
		_biography = characterInformation["biography"];
        _pathToPortrait = characterInformation["portrait"];

        // Enum.Parse throws on a profession name it doesn't recognize, and matching is
        // case-sensitive here.
        _profession = (Profession)System.Enum.Parse(typeof(Profession), characterInformation["profession"]);
        switch (_profession)
        {
            case Profession.Firefighter:
                _professionName = Language.Get("PROFESSION_NAME_FIREFIGHTER", "Personnel");
                break;
            case Profession.Paramedic:
                _professionName = Language.Get("PROFESSION_NAME_PARAMEDIC", "Personnel");
                break;
            case Profession.Doctor:
                _professionName = Language.Get("PROFESSION_NAME_DOCTOR", "Personnel");
                break;
        }

        // Id must be assigned before CreateData, which writes it into the new stat dictionary.
        Id = id;

        // Starting values for levels 1 to 3: level 1 starts at 0, and levels 2 and 3 start exactly
        // at the Veteran and Master thresholds.
        float[] initFitnessLevels = new float[3] { 0, Config.fitnessLevelThreshold[0], Config.fitnessLevelThreshold[1] };
        float[] initSkillLevels = new float[3] { 0, Config.skillLevelThreshold[0], Config.skillLevelThreshold[1] };
        int fitnessIndex = 0;
        int skillIndex = 0;

        // Saved data for this id takes precedence, so the definition's age, sex, levels and traits
        // are applied only to a character with no stored data.
        EntityData data = EntityData.GetEntityDataById(id);
        if (data != null)
        {
            Debug.Log("Loading entityData");
            _entityData = data;
        }
        else
        {
            CreateData(characterInformation, initFitnessLevels, initSkillLevels, ref fitnessIndex, ref skillIndex);
        }
        

        //PORTRAIT
        PathToTexture = "CharacterTextures/" + characterInformation["portrait"];
		AddOrUpdatePortrait (this, PathToTexture);

        // Reading Status here fills _status from the assignment: StandBy for Standby,
        // NewAssignment for anything else.
        _status = this.Status;
	}

    private void CreateData(Dictionary<string, string> characterInformation, float[] initFitnessLevels, float[] initSkillLevels, ref int fitnessIndex, ref int skillIndex)
    { 
        Dictionary<string, string> statDictionary = new Dictionary<string, string>(); // Stat -> Value

        // ----------------
        //  BASIC STATS
        statDictionary.Add("id", Id);
        statDictionary.Add("type", "character");
        statDictionary.Add("assignment", Assignment.Standby.ToString());
        statDictionary.Add("missioncount", 0.ToString());
        statDictionary.Add("position", Vector3.zero.ToString());
        statDictionary.Add("morale", 5.ToString());
        statDictionary.Add("age", characterInformation["age"]);
        statDictionary.Add("sex", characterInformation["sex"]);
        if (characterInformation.ContainsKey("fitnesslevel"))
        {
            int.TryParse(characterInformation["fitnesslevel"], out fitnessIndex);
            // The definition counts levels from 1, so "2" becomes index 1 and the starting value
            // equals the Veteran threshold; a value outside 1 to 3, or one that fails to parse and
            // leaves 0, indexes outside the array and throws.
            fitnessIndex = fitnessIndex - 1;
            statDictionary.Add("fitnesslevel", initFitnessLevels[fitnessIndex].ToString());
        }
        else
        {
            // Without a definition value the index stays 0, giving a starting value of 0.
            statDictionary.Add("fitnesslevel", initFitnessLevels[fitnessIndex].ToString());
        }
        if (characterInformation.ContainsKey("skilllevel"))
        {
            int.TryParse(characterInformation["skilllevel"], out skillIndex);
            skillIndex = skillIndex - 1;
            statDictionary.Add("skilllevel", initSkillLevels[skillIndex].ToString());
        }
        else
        {
            statDictionary.Add("skilllevel", initSkillLevels[skillIndex].ToString());
        }

        if (characterInformation.ContainsKey("traits"))
        {
            string traitsString = characterInformation["traits"];
            string[] traits = traitsString.Split(new char[] { ',' });
            foreach (string trait in traits)
            {
                // Trait keys carry a null value; a trait listed twice makes Add throw because the
                // key already exists.
                statDictionary.Add("Trait_" + trait.Trim(), null);
            }
        }
        else
        {
            Debug.Log("Traits were not found");
        }

        _entityData = new EntityData(statDictionary);
    }


    /// <summary>
    /// Current status of the character
    /// </summary>
    public CharacterStatus? Status
    { 
        get
        {
            // The derived value is kept, so later assignment changes don't alter Status until it
            // is set explicitly.
            if(_status == null)
            {
                if(CurrentAssignment == Assignment.Standby)
                {
                    _status = CharacterStatus.StandBy;
                }
                else
                {
                    _status = CharacterStatus.NewAssignment;
                }
            }
            return _status;
        }
        set
        {
            _status = value;
            // Listeners are notified on every set, even when the value is unchanged.
            if(statusChanged != null)
            {
                statusChanged.Invoke(this);
            }
        }
    }


    /// <summary>
    /// Recent thought
    /// </summary>
    public string RecentThought 
    {
        get
        {
            return _recentThought;
        }
        set
        {
            _recentThought = value;
        }
    }

    public string Id 
    { 
        get; 
        private set; 
    }

	public Vector3 Position 
    {
        get
        {
            // A missing position reads as Vector3.zero; the stored form is the Vector3 string
            // produced by the setter.
            if (_entityData.StatDictionary.ContainsKey("position"))
            {
                Vector3 startingVector = Vector3.zero;
                return startingVector.FromString(_entityData.StatDictionary["position"]);
            }
            return Vector3.zero;
        }
        set
        {
            if(_entityData.StatDictionary.ContainsKey("position"))
            {
                _entityData.StatDictionary["position"] = value.ToString();
            }
            else
            {
                _entityData.StatDictionary.Add("position", value.ToString());
            }
        }
    }

    public EntityData CharacterData
    {
        get { return _entityData; }
    }

    public Texture2D PortraitTexture
    {
        get 
        {
            return GetPortrait(this);
        }
    }

    public int GetFitnessValue()
    {
        return GetAsInt("fitnesslevel", 0);
    }

    public int GetSkillValue()
    {
        return GetAsInt("skilllevel", 0);
    }

    public void IncreaseFitnessValue(int amount)
    {
        IncreaseValue("fitnesslevel", amount);
    }

    public void IncreaseSkillValue(int amount)
    {
        IncreaseValue("skilllevel", amount);
    }

    /// <summary>
    /// Old skill and rank levels are captured before the change so CheckCharacterLevels can compare
    /// them afterwards. For a key other than skilllevel or fitnesslevel the current value is not
    /// read, so the stored result is just amount.
    /// </summary>
    void IncreaseValue(string value, int amount)
    {
        int skillValue = 0;
        CharacterLevel skillLevel = CharacterLevel.Rookie;
        CharacterLevel rankLevel = this.GetRankLevel();
        if (value == "skilllevel")
        {
            skillValue = this.GetSkillValue();
            skillLevel = this.GetSkillLevel();
        }
        else if (value == "fitnesslevel")
        {
            skillValue = this.GetFitnessValue();
            skillLevel = this.GetFitnessLevel();
        }

        // Example: with skill 40, amount 15 and a Veteran threshold of 50, the stored value
        // becomes 55 and the skill level rises from Rookie to Veteran.
        skillValue += amount;
        if (Has(value))
        {
            _entityData.StatDictionary[value] = skillValue.ToString();
        }
        else
        {
            _entityData.StatDictionary.Add(value, skillValue.ToString());
        }

        CheckCharacterLevels(value, skillLevel, rankLevel);
    }

    public CharacterLevel GetFitnessLevel()
    {
        int fitnessValue = this.GetFitnessValue();

        // Thresholds are inclusive lower bounds; index 1 is checked first, so a value meeting both
        // counts as Master.
        if(fitnessValue >= Config.fitnessLevelThreshold[1])
        { 
            return CharacterLevel.Master;
        }
        else if(fitnessValue >= Config.fitnessLevelThreshold[0])
        { 
            return CharacterLevel.Veteran;
        }
        else
        {
            return CharacterLevel.Rookie;
        }
    }

    public int GetFitnessLevelIndex()
    {
        return (int)GetFitnessLevel() - 1;
    }

    public int GetSkillLevelIndex()
    {
        return (int)GetSkillLevel() - 1;
    }

    public CharacterLevel GetSkillLevel()
    {
        int skillValue = this.GetSkillValue();

        if (skillValue >= Config.skillLevelThreshold[1])
        {
            return CharacterLevel.Master;
        }
        else if (skillValue >= Config.skillLevelThreshold[0])
        {
            return CharacterLevel.Veteran;
        }
        else
        {
            return CharacterLevel.Rookie;
        }
    }

    public CharacterLevel GetRankLevel()
    {
        // The rank is the weaker of the two levels: Master fitness with Veteran skill gives
        // Veteran.
        return (CharacterLevel)Mathf.Min((int)this.GetFitnessLevel(), (int)this.GetSkillLevel());
    }

    /// <summary>
    /// Yields 0, 1 or 2, the same as the rank's enum value minus one.
    /// </summary>
    public int GetRankLevelAsInt()
    {
        if (this.GetRankLevel() == CharacterLevel.Master)
        {
            return 2;
        }
        else if (this.GetRankLevel() == CharacterLevel.Veteran)
        { 
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public string LastName
    {
        get
        {
            return _lastName;
        }
    }

    public string FirstName
    {
        get
        {
            return _firstName;
        }
    }

    public string NickName
    {
        get 
        {
            return _nickName;
        }
    }

    public string Biography
    {
        get
        {
            return _biography;
        }
    }
    public float Salary
    { 
        get
        {
            // Rookie reads element 0 of the salary table, Veteran element 1 and Master element 2.
            return Config.characterSalaryLevels[(int)this.GetRankLevel()-1];
        }
    }

    public Profession CurrentProfession
    {
        get 
        {
            return _profession;
        }
    }

    public string ProfessionName
    {
        get 
        { 
            return _professionName;
        }
    }

    public int Morale
    {
        get
        {
            // The stored morale defaults to 5 when absent, and the canteen-wide boost is added on
            // every read without being stored.
            return GetAsInt("morale", 5) + ManagementModeManager.GlobalMoraleBoostFromCanteen;
        }
    }
    
	public bool Is(string key, string value)
	{
		if(! Has(key))
        {
			return false;
		}

		// Plain ordinal string comparison, so "True" and "true" differ.
		return Get(key) == value;
	}

    public bool AddTrait(string traitAlias)
    {
        Trait targetTrait = AssetController.Instance.GetTraitByAlias(traitAlias);
        if (targetTrait == null)
        {
            return false;
        }
        string traitId = "Trait_" + targetTrait.Id;
        // The key uses the trait's Id, not the alias passed in.
        _entityData.Add(traitId, "1");
        return true;
    }

    public void RemoveTrait(string trait)
    {
        string traitId = string.Empty;
        // The alias match ignores case, and the first matching trait wins.
        foreach (Trait t in AssetController.Instance.AllTraits)
        {
            string alias = AssetController.Instance.GetTraitAliasById(t.Id);
            if (alias.ToLower() == trait.ToLower())
            { 
                traitId = t.Id;
                break;
            }
        }

        if (traitId != null)
        {
            if (_entityData.StatDictionary.ContainsKey("Trait_" + traitId))
            {
                _entityData.StatDictionary.Remove("Trait_" + traitId);
            }
        }
    }

    /// <summary>
    /// Ids are recovered by stripping the "Trait_" prefix from every stat key that starts with it.
    /// </summary>
    public string[] GetAllTraitIds()
    {
        List<string> traitIds = new List<string>();
        foreach (string key in _entityData.StatDictionary.Keys)
        {
            if (key.StartsWith("Trait_"))
            {
                traitIds.Add(key.Replace("Trait_", string.Empty));
            }
        }
        return traitIds.ToArray();
    }

    public Trait[] GetAllTraits()
    {
        List<Trait> traits = new List<Trait>();

        string[] traitIds = GetAllTraitIds();
        foreach (string traitId in traitIds)
        {
            // Ids with no matching trait asset are logged and skipped rather than returned as
            // nulls.
            Trait trait = AssetController.Instance.GetTraitById(traitId);
            if (trait == null)
            {
                Debug.LogWarning("No trait " + traitId + " found!");
            }
            else
            {
                traits.Add(trait);
            }
        }

        return traits.ToArray();
    }

    public string[] GetAllTraitNames()
    {
        List<string> traitNames = new List<string>();
        foreach (string key in _entityData.StatDictionary.Keys)
        {
            if (key.StartsWith("Trait_"))
            {
                Debug.Log(key);
                string trait = AssetController.Instance.GetTraitAliasById(key.Replace("Trait_", string.Empty));
                // Ids whose alias lookup gives null or empty are left out of the names.
                if (!string.IsNullOrEmpty(trait))
                { 
                    traitNames.Add(trait);
                }
            }
            else
                Debug.Log(key);
        }
        return traitNames.ToArray();
    }

    /// <summary>
    /// Takes a trait id, unlike HasTraitNamed and the Try methods, which take an alias.
    /// </summary>
    public bool HasTrait(string trait)
    { 
        return _entityData.StatDictionary.ContainsKey("Trait_" + trait);
    }

    public bool HasTraitNamed(string name)
    {
        foreach (string key in _entityData.StatDictionary.Keys)
        {
            if (key.Contains("Trait_"))
            {
                string trait = AssetController.Instance.GetTraitAliasById(key.Replace("Trait_", string.Empty));
                if (trait != null)
                {
                    if (trait.ToLower() == name.ToLower())
                    {
					    return true;
                    }
                }
            }
        }
        return false;
    }

    public bool TryToRemoveTrait(string traitAlias, float chanceToLooseTrait)
    {
        string traitInQuestion = string.Empty;
        foreach (string key in _entityData.StatDictionary.Keys)
        {
			if(key.Contains("Trait_")){
				string trait = AssetController.Instance.GetTraitAliasById(key.Replace("Trait_", string.Empty));
				if (trait != null)
				{
					if (trait.ToLower() == traitAlias.ToLower())
					{
						traitInQuestion = trait;
					}
				}
			}
        }

        if (string.IsNullOrEmpty(traitInQuestion))
        {
            return false;
        }

        // Random.Range with floats can return either end, and the test is <=, so a chance of 1
        // always succeeds; with 0.3, about three rolls in ten remove the trait.
        float rnd = Random.Range(0.0f, 1.0f);
        if (rnd <= chanceToLooseTrait)
        {
            // Removal goes through RemoveTrait using the alias, which resolves it to an id again.
            this.RemoveTrait(traitAlias);
            return true;
        }
        return false;
    }

    public bool TryToGiveTrait(string traitAlias, float chanceToGetTrait)
    {
        // Returns false without rolling if the character already has a trait with this alias,
        // compared without case.
        foreach (string key in _entityData.StatDictionary.Keys)
        {
            if (key.Contains("Trait_"))
            {
                string trait = AssetController.Instance.GetTraitAliasById(key.Replace("Trait_", string.Empty));
                if (trait != null)
                {
                    if (trait.ToLower() == traitAlias.ToLower())
                    {
                        return false;
                    }
                }
            }
        }

        float rnd = Random.Range(0.0f, 1.0f);
        if (rnd <= chanceToGetTrait)
        {
            // The return value reports the roll, not whether AddTrait found the alias.
            this.AddTrait(traitAlias);
            return true;
        }

        return false;
    }

	public string Get(string key)
	{
		if(! Has(key))
        {
			// Missing keys are logged and return null instead of throwing.
			Debug.LogError(Id + " missing stat " + key);
			return null;
		}

		return _entityData.StatDictionary[key];
	}

	public bool Has(string key)
	{
		return _entityData.StatDictionary.ContainsKey(key);
	}

    public int GetAsInt(string key, int defaultValue)
	{
		if(! Has(key))
        {
			return defaultValue;
		}

		// int.Parse throws if the stored text is null or not an integer.
		return int.Parse(Get(key));
	}

    public float GetAsFloat(string key, float defaultValue)
	{
		if(! Has(key))
        {
			return defaultValue;
		}

		return float.Parse(Get(key));
	}

    public string PathToPortrait
    {
        get { return _pathToPortrait; }
    }

    public int GetMissionCount()
    {
        return this.GetAsInt("missioncount", 0);
    }

    public bool IsHired
    {
        get
        {
            // Reading adds "False" for a character that has no entry, so the getter can change the
            // stat dictionary.
            if (!_entityData.StatDictionary.ContainsKey("ishired"))
            {
                _entityData.StatDictionary.Add("ishired", false.ToString());
            }

            return bool.Parse(_entityData.StatDictionary["ishired"]);
        }
        set
        {
            if (!_entityData.StatDictionary.ContainsKey("ishired"))
            {
                _entityData.StatDictionary.Add("ishired", value.ToString());
            }
            else
            {
                _entityData.StatDictionary["ishired"] = value.ToString();
            }
        }
    }

    /// <summary>
    /// Only the current prop is recorded here; LastUsedProp is not updated by this method.
    /// </summary>
    public void StartUsingProp(StationProp prop)
    {
        var tag = prop.GetProp().Tag;
        // "Untagged" is Unity's default tag; only props with a real tag are reported to Ticker.
        if (tag != "Untagged")
        {
            Ticker.Instance.PropUsed(tag, this);
        }
		_currentlyUsing = prop;
	}

    public void StartUsingProp(StationGridObject gridObject)
    {
        // Linear search over all station props; the first prop bound to this grid object is used.
        foreach(var prop in AssetController.Instance.StationProps)
        {
            if(prop.GetGridObject() == gridObject)
            {
                StartUsingProp(prop);
                return;
            }
        }
        Debug.LogError("Prop matching grid object " + gridObject.name + " not found");
    }

    public void StopUsingCurrentProp()
    {
        // Clearing the current prop makes CurrentRoom return null.
        _currentlyUsing = null;
    }

    public string CurrentRoom
    {
        get
        {
            // No room is reported while the character isn't using a prop.
            if(CurrentProp == null)
            {
                return null;
            }
            return CurrentProp.Room.name;
        }
    }

    public Character.Assignment CurrentAssignment
    {
        get 
        {
            //Default if there's no initial value
            if (!this.Has("assignment"))
            {
                // A missing assignment is stored as Standby through the setter before it is parsed
                // back.
                this.CurrentAssignment = Assignment.Standby;
            }

            // Enum.Parse throws if the stored text is not an Assignment name.
            return (Assignment)System.Enum.Parse(typeof(Assignment), Get("assignment"));
        }
        set 
        {
            if (Has("assignment"))
            {
                _entityData.StatDictionary["assignment"] = value.ToString();
            }
            else
            {
                _entityData.StatDictionary.Add("assignment", value.ToString());
            }
        }
    }

	public StationProp CurrentProp
    {
		get 
        { 
			return _currentlyUsing; 
		}
	}

    public bool ChangeValue(string variable, int amount)
    {
        int min = 0;
        int max = 0;

        // Keys are lowercased, so only lowercase stat keys can be changed here; capitalized keys
        // such as the Trait_ entries are never matched.
        variable = variable.ToLower();

        Config.GetMinMax(variable, out min, out max);

        if (Has(variable))
        {
            int value = 0;
            bool parsed = int.TryParse(Get(variable), out value);
            if (!parsed)
            {
                return false;
            }

            // The sum is clamped to Config's range: with min 0, max 10, value 8 and amount 5, the
            // stored value is 10.
            int newValue = value + amount;
            if (newValue < min)
            {
                _entityData.StatDictionary[variable] = min.ToString();
            }
            else if (newValue > max)
            {
                _entityData.StatDictionary[variable] = max.ToString();
            }
            else
            {
                _entityData.StatDictionary[variable] = newValue.ToString();
            }

            if (variable.Equals("morale"))
            {
                // Status follows the sign of the requested change even when clamping leaves morale
                // unchanged; an amount of 0 leaves Status as it is.
                if (amount > 0)
                {
                    this.Status = CharacterStatus.Happy;
                }
                else if (amount < 0)
                {
                    this.Status = CharacterStatus.Disappointed;
                }
            }

            return true;
        }
        return false;
    }

    public string GetRank()
    {
        int rank = (int)this.GetRankLevel();

        string related = string.Empty;
        // Every profession other than Firefighter, Doctor included, uses the paramedic rank keys.
        if (this.CurrentProfession == Character.Profession.Firefighter)
        {
            related = "FIREFIGHTER_RANK_";
        }
        else
        {
            related = "PARAMEDIC_RANK_";
        }

        // D2 pads to two digits, so a Veteran firefighter looks up FIREFIGHTER_RANK_02.
        related += rank.ToString("D2");

        return Language.Get(related, "Personnel");
    }

    public int GetAge()
    {
        // Reads through EntityData directly rather than this class's GetAsInt.
        return _entityData.GetAsInt("age", 0);
    }

    public float CountPerformance(Assignment assignment)
    {
        float performance = 1.0f;

        foreach (Trait currentTrait in this.GetAllTraits())
        {
            System.Nullable<Character.Assignment> relatedAssignment = currentTrait.GetRelatedAssignment();
            if (relatedAssignment != null)
            {
                // Only traits tied to the given assignment or to Any add their effect; traits with
                // no related assignment are skipped above.
                if (!(relatedAssignment == assignment && relatedAssignment != null) && !(relatedAssignment == Character.Assignment.Any && relatedAssignment != null))
                {
                    continue;
                }
                // Effects add to a base of 1: two matching traits of +0.2 and -0.1 give 1.1.
                performance = performance + currentTrait.EffectOnPerformance;
            }
        }

        return performance;
    }

    public string Sex
    {
        get
        {
            if(_entityData.Has("sex"))
            {
                return _entityData.Get("sex");
            }
            return null;
        }
    }

    public void CheckCharacterLevels(string value, CharacterLevel oldSkillLevel, CharacterLevel oldRankLevel)
    {
        string title = string.Empty;
        string content = string.Empty;
        // A rank change takes precedence and produces only the promotion announcement with the
        // rank-up sound; otherwise a change in the level named by value produces the skill-up
        // announcement.
        if (oldRankLevel != this.GetRankLevel())
        {
            title = Language.Get("MM_EVENTBOX_PROMOTION_TITLE");
            content = string.Empty;
            SoundManager.Instance.PlayEffect("rankup");
            Announcements.Instance.CreateAnnouncement(this, title, content, "eventicon_characterpromoted");
        }
        else if (value == "skilllevel")
        { 
            if (oldSkillLevel != this.GetSkillLevel())
            {
                title = Language.Get("MM_EVENTBOX_SKILLUP_TITLE");
                content = Language.Get("MM_EVENTBOX_SKILLUP_CONTENT");
                Announcements.Instance.CreateAnnouncement(this, title, content, "eventicon_exclamationmark");
            }
        }
        else if (value == "fitnesslevel")
        {
            // For fitness, oldSkillLevel holds the fitness level captured by IncreaseValue.
            if (oldSkillLevel != this.GetFitnessLevel())
            {
                title = Language.Get("MM_EVENTBOX_SKILLUP_TITLE");
                content = Language.Get("MM_EVENTBOX_SKILLUP_CONTENT");
                Announcements.Instance.CreateAnnouncement(this, title, content, "eventicon_exclamationmark");
            }
        }
    }

    /// <summary>
    /// Set in the constructor to the Resources path "CharacterTextures/" plus the portrait name,
    /// the same path used to load the cached texture.
    /// </summary>
    public string PathToTexture
    {
		get;
		protected set;
	}
}

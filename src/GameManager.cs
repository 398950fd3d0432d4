// Own class written from its callers: the state every part of the game shares - whether a campaign,
// free play or the menus are running, the game version of the assets, the languages the build offers
// and the campaign's missions.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager
{
	/// <summary>
	/// Display names of the text languages, used by the launcher and the options to list them.
	/// </summary>
	public static readonly Dictionary<LanguageCode, string> LanguageNames = new Dictionary<LanguageCode, string>
	{
		{ LanguageCode.EN, "English" },
		{ LanguageCode.DE, "Deutsch" },
		{ LanguageCode.FR, "Français" }
	};

	/// <summary>
	/// Languages whose voice sets are shipped, with their display names.
	/// </summary>
	public static readonly Dictionary<LanguageCode, string> IncludedVoiceLanguages = new Dictionary<LanguageCode, string>
	{
		{ LanguageCode.EN, "English" },
		{ LanguageCode.DE, "Deutsch" }
	};

	private static GameManager _instance;

	private List<LanguageCode> _availableLanguages = new List<LanguageCode>();
	private MissionContainer _missionContainer;

	private GameManager()
	{
		CurrentGameState = GameMode.Menu;
		// AssetController sets the version from AssetVersion when it reads its catalogues.
		CurrentGameVersion = GameVersion.DE;
		ReadLanguageSettings();
	}

	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameManager();
			}
			return _instance;
		}
	}

	public GameMode CurrentGameState { get; set; }

	public GameVersion CurrentGameVersion { get; set; }

	/// <summary>
	/// The languages of LanguageSettings (codes split by ';'; codes that do not parse are skipped),
	/// so the launcher can list them before the language choice has run.
	/// </summary>
	private void ReadLanguageSettings()
	{
		TextAsset settings = Resources.Load(AssetController.LanguageSettingsName) as TextAsset;
		if (settings == null)
		{
			return;
		}

		foreach (string code in settings.text.Split(AssetController.LanguageSeparator))
		{
			try
			{
				AddLanguage((LanguageCode)Enum.Parse(typeof(LanguageCode), code.Trim()));
			}
			catch (Exception)
			{
			}
		}
	}

	public LanguageCode[] GetAvailableLanguages()
	{
		return _availableLanguages.ToArray();
	}

	public void AddLanguage(LanguageCode code)
	{
		if (code != LanguageCode.NULL && !_availableLanguages.Contains(code))
		{
			_availableLanguages.Add(code);
		}
	}

	public MissionContainer GetMissionContainer()
	{
		if (_missionContainer == null)
		{
			_missionContainer = new MissionContainer();
		}
		return _missionContainer;
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using UnityEngine;

/*
 * This class provides static methods to save and load a game.
 */
public static class SaveLoad
{
	/// <summary>
	/// Result of a save; timeStamp is set only by a successful WriteSave.
	/// </summary>
	public struct ReturnPackage
	{
		public bool isSuccess;
		public string errorMessage;
		public DateTime timeStamp;
	}

	/// <summary>
	/// Possible backup error codes.
	/// </summary>
	public enum BackupErrorCode
	{
		/// <summary>
		/// Backup succeeded.
		/// </summary>
		Success = 0,	// success must be zero
		/// <summary>
		/// File that needed backing up wasn't found.
		/// </summary>
		FileNotFound,
		/// <summary>
		/// Backing up the file failed.
		/// </summary>
		BackupFailed
	}
	
	/// <summary>
	/// Raised with the slot id after the save file has been deleted.
	/// </summary>
	public static event Action<int> SaveGameDeleted;

	/// <summary>
	/// Appended after the save file extension, to the full path.
	/// </summary>
	private const string BackupFileExtension = "_backup";


	#region // xml savegame info
	private const string SaveInfoFileName = "saves.xml";
	
	private const string XmlSaveElementName = "save";
	private const string XmlSaveIdAttributeName = "id";
	private const string XmlSaveTimestampAttributeName = "timestamp";
	private const string XmlRootElementName = "savegames";
	

	/// <summary>
	/// Loaded lazily by the first method that needs it.
	/// </summary>
	private static XmlDocument _saveInfoFile;
	#endregion
#region Save/Load

	// Internal save method
	private static ReturnPackage Save(SaveGame savedGame)
	{
		ReturnPackage package = new ReturnPackage();
		package.isSuccess = true;
		package.errorMessage = String.Empty;

		if (savedGame == null)
		{
			package.errorMessage = "SaveGame-object is null! Cannot save a game. Please report this bug.";
			package.isSuccess = false;
			return package;
		}
		Stream stream = null;
		try
		{
			// Create directory if save game path isn't found
			if (!Directory.Exists(Config.GetSaveGamePath()))
			{
				Directory.CreateDirectory(Config.GetSaveGamePath());
			}
			// Add save game file type extension
			string fileName = FormFilePath(savedGame.Id);
			// FileMode.Create truncates an existing file at this path.
			stream = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
			BinaryFormatter bf = new BinaryFormatter();
			// The binder resolves saved types against the running assembly, so older save files
			// still load.
			bf.Binder = new VersionDeserializationBinder();
			bf.Serialize(stream, savedGame);
		}
		catch (IOException ex)
		{
			Debug.LogError("IOError occured! Is your disk full?");
            Debug.LogError(ex.Message);
			package.errorMessage = ex.Message;
			package.isSuccess = false;
		}
		catch (UnauthorizedAccessException ex)
		{
			Debug.LogError("Unauthorized access error occured! Is the file or folder read only?");
            Debug.LogError(ex.Message);
			package.errorMessage = ex.Message;
			package.isSuccess = false;
		}
		catch (Exception ex)
		{
			Debug.LogError("Something went wrong.");
            Debug.LogError(ex.Message);
			package.errorMessage = ex.Message;
			package.isSuccess = false;
		}
		finally
		{
			// If stream is assigned something, it must be closed no matter what happens
			if (stream != null)
			{
				stream.Close();
			}
		}
		return package;
	}


	// Internal load method
	private static List<SaveGame> ReadSaveGames()
	{
		List<SaveGame> savesList = new List<SaveGame>();
		// Inclusive bound: slots 0 to MaxNumberOfSaveSlots are read, one more than the maximum.
		// Missing or unreadable slots are left out.
		for (int index = 0; index <= Config.MaxNumberOfSaveSlots; index++)
		{
			SaveGame save = ReadSaveGame(index);
			if (save != null)
			{
				savesList.Add(save);
			}
		}
		return savesList;
	}
	
	
	private static SaveGame ReadSaveGame(int index)
	{
		string fileName = FormFilePath(index);
		
		SaveGame savedGame = null;

		if (File.Exists(fileName))
		{
			Stream stream = null;
			try
			{
				stream = File.Open(fileName, FileMode.Open);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new VersionDeserializationBinder();
				// Any read or deserialize failure is logged and returns null, so a corrupt slot
				// looks empty to callers.
				savedGame = (SaveGame)bf.Deserialize(stream);
			}
			catch (Exception ex)
			{
				Debug.LogError("The application couldn't load saved game!");
                Debug.LogError(ex.Message);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			
		}
		return savedGame;
	}


	// Write save game
	public static ReturnPackage WriteSave( int id )
	{
		// BackupFailed stops the write before the existing file is touched. FileNotFound is the
		// first save to this slot and goes ahead.
		BackupErrorCode backupErrorCode = BackupErrorCode.Success;
		string backupFilePath = BackupSavedGame(id, out backupErrorCode);
		if (backupErrorCode == BackupErrorCode.BackupFailed)
		{
			ReturnPackage package = new ReturnPackage();
			package.errorMessage = backupFilePath;
			package.isSuccess = false;
			return package;
		}

		// The old file was already moved to the backup path, so RemoveSavedGame finds nothing to
		// delete here and SaveGameDeleted is not raised.
		SaveGame savedGame = AddSaveGame(id);
		ReturnPackage returnPackage = Save(savedGame);
		if (!returnPackage.isSuccess)
		{
			// Restore only when a backup was really made; with FileNotFound there is no older file
			// to put back.
			if (backupErrorCode == BackupErrorCode.Success)
			{
				// Save has failed. Restore the backup copy
				RestoreBackup(id, backupFilePath);
			}
			return returnPackage;
		}

		// Save is succesful. Delete the backup copy as it is not needed anymore.
		RemoveFile(FormFilePath( id ) + BackupFileExtension );
		returnPackage.timeStamp = savedGame.TimeStamp;
		return returnPackage;
	}


	/// <summary>
	/// Backups saved game file.
	/// </summary>
	/// <returns>Path for the created backup file. If error occurred or backup has failed, it returns error message.</returns>
	/// <param name="id">Id of the save game to backup.</param>
	/// <param name="backupErrorCode">Result of the backup.</param>
	private static string BackupSavedGame(int id, out BackupErrorCode backupErrorCode)
	{
		string saveGameFilePath = FormFilePath(id);
		string backupFilePath = String.Empty;
		if (File.Exists(saveGameFilePath))
		{
			// Move old file to the back-up copy
			backupFilePath = saveGameFilePath + BackupFileExtension;
			try
			{
				// In case there's already been done a backup and save hasn't been done since
				// delete that old backup file first
				if (File.Exists(backupFilePath))
				{
					// File.Move throws when the destination exists, so a leftover backup is
					// deleted first.
					RemoveFile(backupFilePath);
				}
				File.Move(saveGameFilePath, backupFilePath);
				backupErrorCode = BackupErrorCode.Success;
			}
			catch (Exception ex)
			{
				Debug.LogError("Something went wrong while tried to backup an old save game.");
                Debug.LogError(ex.Message);
				backupFilePath = String.Empty;
				backupErrorCode = BackupErrorCode.BackupFailed;
				return ex.Message;
			}
		}
		else
		{
			backupErrorCode = BackupErrorCode.FileNotFound;
		}

		return backupFilePath;
	}
	

	// Restores backup save game file if possible
	private static bool RestoreBackup(int id, string backedUpSaveGameName)
	{
		string saveGameFilePath = FormFilePath( id );
		if (File.Exists(backedUpSaveGameName))
		{
			try
			{
				// Delete the current save file so the backup can take its place
				if (File.Exists(saveGameFilePath))
				{
					// Same rule for the restore: the target must be gone before the move.
					RemoveFile(saveGameFilePath);
				}
				File.Move(backedUpSaveGameName, saveGameFilePath);
			}
			catch (Exception ex)
			{
				
				Debug.Log("Something went wrong while tried to restore backup save game. Backup is not restored!\n" + ex.Message);
				return false;
			}
		}
		else
		{
			Debug.LogError("Cannot restore backed up save game because backup file doesn't exist! Backup is supposed to be located in '" + backedUpSaveGameName + "'.");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Forms the full file path, which is the exact saved game folder path + base save game filename + the two-digit id of save game + file extension.
	/// </summary>
	/// <returns>The full file path.</returns>
	/// <param name="id">Id of the save game.</param>
	private static string FormFilePath( int id )
	{
        // D2 pads the id to at least two digits: 3 becomes "03", 12 stays "12", 123 stays "123".
        return Config.GetSaveGamePath() + Config.SaveBaseName + id.ToString("D2") + Config.SaveFileExtension;
	}


	private static SaveGame AddSaveGame(int id)
	{
        RemoveSavedGame( id );
		SaveGame savedGame = new SaveGame( id );
		foreach (EntityData data in EntityData.allEntities)
		{
			savedGame.AddData(data);
		}
		
		AddSaveGameToInfoFile(id, DateTime.Now);
		return savedGame;
	}


	public static SaveGame GetSaveGameById(int id)
	{
		List<SaveGame> loadedList = ReadSaveGames();
		return loadedList.Find(savegame => savegame.Id == id);
	}
	

	public static bool DoesSlotContainSaveGame(int id)
	{
		// Check existing saved games by reading the game save info file
		// Read in case info file doesn't exit
		string fileName = Config.GetSaveGamePath() + "/" + SaveInfoFileName;
		// Without an info file this falls back to deserializing every slot and does not create the
		// file.
		if (!File.Exists(fileName))
		{
			List<SaveGame> loadedList = ReadSaveGames();
			
			// Check all ids from loaded games
			foreach (SaveGame saveGame in loadedList)
			{
				if (saveGame.Id == id)
				{
					return true;
				}
			}
		}
		else
		{
			// Load info file if it isn't loaded already
			if (_saveInfoFile == null)
			{
				_saveInfoFile = new XmlDocument();
				// No resolver, so external entities and DTDs are not fetched while loading.
				_saveInfoFile.XmlResolver = null;
				_saveInfoFile.Load(fileName);
			}

			XmlNodeList nodeList = _saveInfoFile.GetElementsByTagName(XmlSaveElementName);
			
			foreach (XmlNode node in nodeList)
			{
				int foundIndex = -1;
				// Entries whose id does not parse as an integer are skipped.
				if (Int32.TryParse(node.Attributes[XmlSaveIdAttributeName].Value, out foundIndex))
				{
					if (id == foundIndex)
					{
						return true;
					}
				}
			}
		}
		return false;
	}


	public static List<SaveGame> GetAllSaveGames()
	{
		return ReadSaveGames();
	}


	public static Dictionary<int, string> GetAllSaveGameIdsAndTimestamps()
	{
		// Check existing saved games by reading the game save info file
		// Create the file if doesn't exit
		string fileName = Config.GetSaveGamePath() + "/" + SaveInfoFileName;
		if (!File.Exists(fileName))
		{
			CreateSaveInfoFile();
		}
		// Get save game list and loop through them
		Dictionary<int, string> idList = new Dictionary<int, string>();

		// Load info file if it isn't loaded already
		if (_saveInfoFile == null)
		{
			_saveInfoFile = new XmlDocument();
			_saveInfoFile.XmlResolver = null;
			_saveInfoFile.Load(fileName);
		}
		
		XmlNodeList nodeList = _saveInfoFile.GetElementsByTagName(XmlSaveElementName);
		foreach (XmlNode node in nodeList)
		{
			int foundIndex = -1;
			if (Int32.TryParse(node.Attributes[XmlSaveIdAttributeName].Value, out foundIndex))
			{
				// Dictionary.Add throws on a repeated id; AddSaveGameToInfoFile updates an
				// existing entry instead of adding one, keeping ids unique.
				idList.Add(foundIndex, node.Attributes[XmlSaveTimestampAttributeName].Value);
			}
		}
		
		return idList;
	}
	

	public static string GetSaveGameTimeStamp(int id)
	{
		// Check existing saved games by reading the game save info file
		// Create the file if doesn't exit
		string fileName = Config.GetSaveGamePath() + "/" + SaveInfoFileName;
		if (!File.Exists(fileName))
		{
			CreateSaveInfoFile();
		}

		// Load info file if it isn't loaded already
		if (_saveInfoFile == null)
		{
			_saveInfoFile = new XmlDocument();
			_saveInfoFile.XmlResolver = null;
			_saveInfoFile.Load(fileName);
		}
		
		XmlNodeList nodeList = _saveInfoFile.GetElementsByTagName(XmlSaveElementName);
		
		foreach (XmlNode node in nodeList)
		{
			int foundIndex = -1;
			if (Int32.TryParse(node.Attributes[XmlSaveIdAttributeName].Value, out foundIndex))
			{
				if (id == foundIndex)
				{
					return node.Attributes[XmlSaveTimestampAttributeName].Value;
				}
			}
		}
		// Null when the id has no entry.
		return null;
	}

	#region // Save info file
	private static void CreateSaveInfoFile()
	{
		// Create xml file to store save game ids and timestamps
		string fileName = Config.GetSaveGamePath() + "/" + SaveInfoFileName;
		// Nothing to do if file exists already
		if (File.Exists(fileName))
		{
			return;
		}
		
		// Ensure the path exists
		if (!Directory.Exists(Config.GetSaveGamePath()))
		{
			Directory.CreateDirectory(Config.GetSaveGamePath());
		}
		
		// Write the xml save game info info file
		using (XmlWriter writer = XmlWriter.Create(fileName))
		{
			// Begin writing XML
			writer.WriteStartDocument();
			writer.WriteStartElement(XmlRootElementName);
			// The first info file is built from the save files on disk, so it matches existing
			// slots.
			List<SaveGame> saveList = GetAllSaveGames();
			foreach (SaveGame save in saveList)
			{
				writer.WriteStartElement(XmlSaveElementName);
				writer.WriteAttributeString(XmlSaveIdAttributeName, save.Id.ToString());
				writer.WriteAttributeString(XmlSaveTimestampAttributeName, save.TimeStamp.ToString(PlayerData.GetCurrentCulture()));
				writer.WriteEndElement();
			}
			
			// Writes an explicit end tag so the root element exists even with no saves, and later
			// AppendChild calls have a DocumentElement.
			writer.WriteFullEndElement();
			
			writer.WriteEndDocument();
			
			writer.Close();
		}
	}
	
	
	private static void AddSaveGameToInfoFile(int id, DateTime timestamp)
	{
		// Path of the info file
		string fileName = Config.GetSaveGamePath() + "/" + SaveInfoFileName;
		// Create the file if doesn't exit
		if (!File.Exists(fileName))
		{
			CreateSaveInfoFile();
		}
		// Load document if it isn't loaded before
		if (_saveInfoFile == null)
		{
			_saveInfoFile = new XmlDocument();
			_saveInfoFile.XmlResolver = null;
			_saveInfoFile.Load(fileName);
		}
		// Get all save games
		XmlNodeList nodeList = _saveInfoFile.GetElementsByTagName(XmlSaveElementName);
		// Find the one to update
		bool nodeFound = false;
		XmlElement element = null;
		foreach (XmlNode node in nodeList)
		{
			int foundIndex = -1;
			if (Int32.TryParse(node.Attributes[XmlSaveIdAttributeName].Value, out foundIndex))
			{
				if (id == foundIndex)
				{
					nodeFound = true;
					element = node as XmlElement;
					// Update the node
					element.SetAttribute(XmlSaveTimestampAttributeName, timestamp.ToString());
					// Only the first entry with this id is updated.
					break;
				}
			}
		}
		
		if (!nodeFound)
		{
			element = _saveInfoFile.CreateElement(XmlSaveElementName);
			element.SetAttribute(XmlSaveIdAttributeName, id.ToString());
			element.SetAttribute(XmlSaveTimestampAttributeName, timestamp.ToString(PlayerData.GetCurrentCulture()));
			_saveInfoFile.DocumentElement.AppendChild(element);
		}
		
		// Writes the whole cached document back, keeping disk and cache in step.
		_saveInfoFile.Save(fileName);
	}
	
	
	private static void RemoveSaveGameFromInfoFile(int id)
	{
		// Path of the info file
		string fileName = Config.GetSaveGamePath() + "/" + SaveInfoFileName;
		if (!File.Exists(fileName))
		{
			return;
		}
		// Load info file if it isn't loaded already
		if (_saveInfoFile == null)
		{
			_saveInfoFile = new XmlDocument();
			_saveInfoFile.XmlResolver = null;
			_saveInfoFile.Load(fileName);
		}

		XmlNodeList nodeList = _saveInfoFile.GetElementsByTagName(XmlSaveElementName);
		// Find the one to remove
		XmlNode nodeToRemove = null;
		foreach (XmlNode node in nodeList)
		{
			int foundIndex = -1;
			if (Int32.TryParse(node.Attributes[XmlSaveIdAttributeName].Value, out foundIndex))
			{
				if (id == foundIndex)
				{
					nodeToRemove = node;
					break;
				}
			}
		}
		
		if (nodeToRemove != null)
		{
			_saveInfoFile.DocumentElement.RemoveChild(nodeToRemove);
			// Saved only when an entry was removed.
			_saveInfoFile.Save(fileName);
		}
	}


	public static bool RemoveSavedGame(int id)
	{
		string fullFilePath = FormFilePath( id );
		// The info entry and SaveGameDeleted are touched only when a file was really deleted.
		bool deleteSuccess = RemoveFile(fullFilePath);
		if (deleteSuccess)
		{
			RemoveSaveGameFromInfoFile(id);

			if (SaveGameDeleted != null)
			{
				SaveGameDeleted(id);
			}
		}
		return deleteSuccess;
	}
	#endregion
	#region Utilitys
	// Removes a file safely
	private static bool RemoveFile(string file)
	{
		// False when there is nothing to delete; exceptions from File.Delete reach the caller.
		if (File.Exists(file))
		{
			File.Delete(file);
			return true;
		}
		return false;
	}

	#endregion
#endregion // save/load
}

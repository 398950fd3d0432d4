/*
 * Keeps a saved top list of name and score pairs in one XML file under the persistent data path,
 * capped at FreePlayConfig.LengthOfHighScoreList entries. Every public call rereads the whole
 * file. AddHighScore reads the list, may evict the lowest entry, appends the new one and rewrites
 * the file from scratch. The file has one root element, with one score element per entry carrying
 * the name and result attributes.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class HighScore {

	private const string XmlRootNodeName = "highscore";
	private const string XmlScoreElementName = "score";
	private const string XmNameAttributeName = "name";
	private const string XmlScoreAttributeName = "result";

	#region Public Methods

	public static List<Pair<string, int>> GetHighScores() {
		// With no file yet, null is returned rather than an empty list, and callers treat that as
		// "no scores".
		if (!File.Exists(FormFilePath())) { return null; }

		return ReadHighScores();
	}

	public static bool AddHighScore(string name, int score) {
		List<Pair<string, int>> highScores = GetHighScores();

		if (highScores == null) { highScores = new List<Pair<string, int>>(); }
		// Once the list is full, a score below the lowest is rejected. A score equal to the lowest
		// replaces the first entry that holds that minimum. For example, with a lowest score of
		// 50, adding 50 evicts an existing 50, while adding 49 returns false.
		if (highScores.Count >= FreePlayConfig.LengthOfHighScoreList) {
			int minPoints = highScores.Min(item => item.Second);
			if (minPoints > score) { return false; }
			Pair<string, int> itemToRemove = highScores.Find(item => item.Second == minPoints);
			highScores.Remove(itemToRemove);
		}

		// The new entry is appended unsorted; the order is restored only when ReadHighScores sorts
		// on the next read.
		highScores.Add(new Pair<string, int>(name, score));
		WriteHighScores(highScores);

		return true;
	}

	/// <summary>
	/// True when there is no file, when fewer entries exist than the list length, or when points
	/// are strictly above the current lowest score.
	/// </summary>
	public static bool IsResultGoodEnoughForHighScoreList(int points) {
		List<Pair<string, int>> highScores = GetHighScores();
		if (highScores == null) { return true; }

		return highScores.Count < FreePlayConfig.LengthOfHighScoreList ||
			   highScores.Min(item => item.Second) < points;
	}
	
	#endregion

	#region Read Methods

	private static List<Pair<string, int>> ReadHighScores() {
		List<Pair<string, int>> highScores = new List<Pair<string, int>>();

		XmlDocument xmlFile = new XmlDocument();
		// A null resolver stops Load from fetching external DTDs or entities that the file refers
		// to.
		xmlFile.XmlResolver = null;
		xmlFile.Load(FormFilePath());

		// Every score element anywhere in the document is read. A missing attribute makes .Value
		// throw, and a non-numeric result makes int.Parse throw; either exception reaches the
		// caller.
		XmlNodeList list = xmlFile.GetElementsByTagName(XmlScoreElementName);
		foreach (XmlNode node in list) {
			highScores.Add(new Pair<string, int>(node.Attributes[XmNameAttributeName].Value,
												 int.Parse(node.Attributes[XmlScoreAttributeName].Value)));
		}

		// Highest score first. OrderByDescending is stable, so equal scores keep their file order.
		return highScores.OrderByDescending(item => item.Second).ToList();
	}

	#endregion

	#region Write Methods

	private static void WriteHighScores(List<Pair<string, int>> highScores) {
		// XmlWriter.Create does not create missing folders, so the directory has to exist first.
		// Create also replaces any existing file.
		CreateDirectoryIfDoesNotExist(FreePlayConfig.GetHighScorePath());
		
		using (XmlWriter xmlWriter = XmlWriter.Create(FormFilePath())) {
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(XmlRootNodeName);
			foreach (Pair<string, int> highscore in highScores) {
				xmlWriter.WriteStartElement(XmlScoreElementName);
				xmlWriter.WriteAttributeString(XmNameAttributeName, highscore.First);
				xmlWriter.WriteAttributeString(XmlScoreAttributeName, highscore.Second.ToString());
				xmlWriter.WriteEndElement();
			}

			// WriteFullEndElement writes an explicit closing tag even when no score elements were
			// written.
			xmlWriter.WriteFullEndElement();
			xmlWriter.WriteEndDocument();
			xmlWriter.Close();
		}
	}

	#endregion

	#region Helper Methods

	private static string FormFilePath() {
		return FreePlayConfig.GetHighScorePath() + FreePlayConfig.HighScoreFileName + FreePlayConfig.HighScoreFileExtension;
	}

	private static void CreateDirectoryIfDoesNotExist(string path) {
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
	}

	#endregion
}

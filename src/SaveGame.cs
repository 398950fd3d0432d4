using System;
using System.Collections.Generic;
using System.Runtime.Serialization;




[Serializable]
public class SaveGame
{
	private List<Dictionary<string, string>> _data;
	private int _id;
	private DateTime _timeStamp;

	#region Initialization
    /// <summary>
    /// Creates a savegame given an id
    /// </summary>
    /// <param name="id"></param>
	public SaveGame(int id = 1)
	{
		_data = new List<Dictionary<string, string>>();
		_id = id;
		// Local time at creation; nothing in this class changes it afterwards.
		_timeStamp = DateTime.Now;
	}
	
	/// <summary>
	/// The names "Id", "Data" and "Timestamp" must match those written in GetObjectData.
	/// </summary>
	private SaveGame(SerializationInfo info, StreamingContext context)
	{
		_id = info.GetInt32("Id");
		_data = (List<Dictionary<string, string>>)info.GetValue("Data", typeof(List<EntityData>));
		_timeStamp = (DateTime)info.GetValue("Timestamp", typeof(DateTime));
	}

	#endregion
	
	/// <summary>
	/// Adds the data to list of stats.
	/// </summary>
	/// <param name="dataItem"></param>
	public void AddData(EntityData dataItem)
	{
			_data.Add(dataItem.StatDictionary);
	}

    /// <summary>
    /// Returns the data in the game as a list of string -> string dictionaries
    /// No data sent by properties
    /// </summary>
    public List<Dictionary<string,string>> Data
	{
		get{return _data;}
	}
	
	public string SaveSlotName
	{
		// Padded to two digits: id 3 gives "03", while ids of 100 or more keep every digit, so 123
		// gives "123".
		get{return _id.ToString("D2");}
	}
	
	public DateTime TimeStamp
	{
		get{return _timeStamp;}
	}

    public int Id
    {
        get { return _id; }
    }

	#region ISerializable Members

    /// <summary>
    /// serializes the savegame.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Id", _id);
		info.AddValue("Data",_data,typeof(List<Dictionary<string,string>>));
		info.AddValue("Timestamp",_timeStamp, typeof(DateTime));
	}
	#endregion
}

using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The saved card collection behind My Cards, kept as XML in data_cards.txt in persistentDataPath.
/// Opened packs add their cards to cardToSave and call Save; FilterManager pages through it into
/// the twelve card slots of dataObjects, laid out by playerGrid.
/// </summary>
public class SaveLoadCards : MonoBehaviour
{
	public static SaveLoadCards instance;

	public UIGrid playerGrid;

	public List<GameObject> dataObjects = new List<GameObject>();

	public List<RoundData> cardToSave = new List<RoundData>();

	void Awake()
	{
		instance = this;

		// A missing or unreadable save file leaves the collection empty.
		try
		{
			cardToSave = GenericDeSerialize();
		}
		catch
		{
			cardToSave = new List<RoundData>();
		}
	}

	/// <summary>
	/// Rewrites the whole collection to the save file.
	/// </summary>
	public void Save()
	{
		Serialize(cardToSave);
	}

	void Serialize(List<RoundData> list)
	{
		XmlSerializer xmlizer = new XmlSerializer(typeof(List<RoundData>));

		string path = Path.Combine(Application.persistentDataPath, "data_cards.txt");

		using (TextWriter writer = new StreamWriter(path))
		{
			xmlizer.Serialize(writer, list);
		}
	}

	List<RoundData> GenericDeSerialize()
	{
		XmlSerializer deserializer = new XmlSerializer(typeof(List<RoundData>));

		string path = Path.Combine(Application.persistentDataPath, "data_cards.txt");

		using (TextReader reader = new StreamReader(path))
		{
			List<RoundData> list = (List<RoundData>)deserializer.Deserialize(reader);
			return list ?? new List<RoundData>();
		}
	}
}

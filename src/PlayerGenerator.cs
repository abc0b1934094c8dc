/*
 * Loads every entry from StreamingAssets/data.json into allRoundData and sets up a matching
 * playerData list. The component lives as one object that survives scene loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public Texture2D player_face;
    public Texture2D player_club;
    public string id;
}

public class PlayerGenerator : MonoBehaviour
{
    public static PlayerGenerator instance;

    public RoundData[] allRoundData;
    public List<PlayerData> playerData;

    void Awake()
    {
        // The first instance is kept across scene loads. Any later copy, for example from
        // reloading the scene, destroys itself, so the data is loaded only once.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        LoadData();
	}

    void LoadData()
    {
        string filePath = Application.streamingAssetsPath + "/data.json";

        string dataAsJson;
        // On Android, StreamingAssets sits inside the package and cannot be read with File. The
        // loop below spins until isDone so the text can be read in the same call.
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(filePath);
            while (!www.isDone) { }
            dataAsJson = www.text;
        }
        else
        {
            dataAsJson = File.ReadAllText(filePath);
        }

        GameData loadedData = JsonUtility.FromJson<GameData>(dataAsJson);

        allRoundData = loadedData.allRoundData;
        // One entry a card, for the faces FaceDownloader fills in.
        playerData = new List<PlayerData>();
        foreach (RoundData card in allRoundData) playerData.Add(new PlayerData());
    }
}

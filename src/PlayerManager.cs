/*
 * Keeps the player's gold and played-draft count and stores them as XML in player_stats.txt under
 * persistentDataPath, using a Player object as the file format. Start loads the file or creates
 * it, then refreshes the gold labels.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    public int playedDrafts;
    public int gold;
    public Player p = new Player();

    // Use this for initialization
    void Start ()
    {
        // The instance is set in Start, not in Awake, so scripts reading PlayerManager.instance
        // during their own Awake will see null.
        instance = this;

        // A missing or unreadable file is replaced at once by one with 0 coins, so later Loads
        // find it.
        try
        {
            Load();
        }
        catch
        {
            Save();
        }

        // UIManager sets its instance in Awake, and for objects loaded together that runs before
        // this Start.
        UIManager.instance.UpdatePlayerHUD();
    }

    /// <summary>
    /// Copies the counters into p and then overwrites the file. The social flags are written with
    /// whatever values p holds.
    /// </summary>
    public void Save()
    {
        p.Coins = gold;
        p.PlayedDrafts = playedDrafts;

        Serialize(p);
    }

    public void Load()
    {
        p = GenericDeSerialize();
        gold = p.Coins;
        playedDrafts = p.PlayedDrafts;
    }

    void Serialize(Player player)
    {
        XmlSerializer s = new XmlSerializer(typeof(Player));
        string filePath = Application.persistentDataPath + "/player_stats.txt";
        TextWriter writer = new StreamWriter(filePath);
        s.Serialize(writer, player);
        writer.Close();
    }

    Player GenericDeSerialize()
    {
        XmlSerializer s = new XmlSerializer(typeof(Player));
        string filePath = Application.persistentDataPath + "/player_stats.txt";
        TextReader reader = new StreamReader(filePath);
        try
        {
            return (Player)s.Deserialize(reader);
        }
        finally
        {
            // The reader is closed even if deserialising fails, so the Save in Start can then
            // rewrite the same file.
            reader.Close();
        }
    }
}

/*
 * Redeems promo codes for gold. On first run a built-in list of codes is written to
 * data_codes.txt, and later runs load that file instead. A successful redemption adds the coins
 * through PlayerManager, saves both files and marks the code as used, so the same code cannot pay
 * out twice.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One redeemable code: its text, whether it has been used, and the coins it grants.
/// </summary>
public class Code
{
    public string Hex;
    public bool Used;
    public int Coins;
}

public class PromoCodeManager : MonoBehaviour
{

    public UIInput inputField;
    /// <summary>
    /// Every known code, both used and unused. Save writes the whole list, including the Used
    /// flags.
    /// </summary>
    private List<Code> usedCodes = new List<Code>();

    // Use this for initialization
    void Start()
    {
        // When the file already exists, the list comes only from the file and SetCodes is not run.
        if (!File.Exists(Path.Combine(Application.persistentDataPath, "data_codes.txt")))
        {
            SetCodes();
            Save();
        }
        else
        {
            Load();
        }
    }

    public void UseCode()
    {
        // An empty entry is not null. It matches no code and ends with the wrong-code message.
        if (inputField.value != null)
        {
            bool found = false;

            for (var index = 0; index < usedCodes.Count; index++)
            {
                // Exact, case-sensitive comparison with no trimming. The first match ends the
                // search.
                if (inputField.value == usedCodes[index].Hex)
                {
                    found = true;

                    if (usedCodes[index].Used)
                    {
                        OptionsManager.instance.PopUp("ERROR", "Used Code.");
                        break;
                    }
                    else
                    {
                        // Gold is saved before the code is marked used, and the code list is saved
                        // last.
                        PlayerManager.instance.gold += usedCodes[index].Coins;
                        PlayerManager.instance.Save();
                        UIManager.instance.UpdatePlayerHUD();
                        usedCodes[index].Used = true;
                        Save();

                        OptionsManager.instance.PopUp("CONGRATZ", "You got" + usedCodes[index].Coins + " COINS.");
                        break;
                    }
                }
            }

            if (!found)
            {
                OptionsManager.instance.PopUp("ERROR", "Wrong code, please try again.");
            }
        }

    }

    public void Save()
    {
        Serialize<Code>(usedCodes);
    }

    public void Load()
    {
        usedCodes = GenericDeSerialize<Code>();
    }

    /// <summary>
    /// Creates or overwrites data_codes.txt with the list, as XML.
    /// </summary>
    void Serialize<T>(List<Code> list)
    {
        XmlSerializer s = new XmlSerializer(typeof(List<T>));
        string filePath = Application.persistentDataPath + "/data_codes.txt";
        TextWriter writer = new StreamWriter(filePath);
        s.Serialize(writer, list);
        writer.Close();
    }

    List<T> GenericDeSerialize<T>()
    {
        XmlSerializer s = new XmlSerializer(typeof(List<T>));
        string filePath = Application.persistentDataPath + "/data_codes.txt";
        TextReader reader = new StreamReader(filePath);
        try
        {
            return (List<T>)s.Deserialize(reader);
        }
        finally
        {
            reader.Close();
        }
    }

    /// <summary>
    /// Appends the built-in codes to usedCodes, which is still empty at this point.
    /// </summary>
    void SetCodes()
    {
        Code code = new Code();
        code.Hex = "UJVVPWHN";
        code.Used = false;
        code.Coins = 100000;
        usedCodes.Add(code);

        Code code2 = new Code();
        code2.Hex = "8YD5BLMF";
        code2.Used = false;
        code2.Coins = 100000;
        usedCodes.Add(code2);

        Code code3 = new Code();
        code3.Hex = "77GV8RUA";
        code3.Used = false;
        code3.Coins = 100000;
        usedCodes.Add(code3);

        Code code4 = new Code();
        code4.Hex = "H3AFJMAH";
        code4.Used = false;
        code4.Coins = 100000;
        usedCodes.Add(code4);

        //250k
        Code code5 = new Code();
        code5.Hex = "B2GXZJYU";
        code5.Used = false;
        // The list holds a reference to code5, so setting Coins after Add still gives the stored
        // entry 250000.
        usedCodes.Add(code5);
        code5.Coins = 250000;

        Code code6 = new Code();
        code6.Hex = "K26XUTVH";
        code6.Used = false;
        code6.Coins = 250000;
        usedCodes.Add(code6);

        //500k
        Code code7 = new Code();
        code7.Hex = "LML5WPDT";
        code7.Used = false;
        code7.Coins = 500000;
        usedCodes.Add(code7);

        Code code8 = new Code();
        code8.Hex = "FQPP5R3M";
        code8.Used = false;
        code8.Coins = 500000;
        usedCodes.Add(code8);

        Code code9 = new Code();
        code9.Hex = "L9VSMLX3";
        code9.Used = false;
        code9.Coins = 500000;
        usedCodes.Add(code9);

        //750k
        Code code10 = new Code();
        code10.Hex = "7FAKW5GW";
        code10.Used = false;
        code10.Coins = 750000;
        usedCodes.Add(code10);

        //1M
        Code code11 = new Code();
        code11.Hex = "CZ68GQHE";
        code11.Used = false;
        code11.Coins = 1000000;
        usedCodes.Add(code11);

        Code code12 = new Code();
        code12.Hex = "PPARZQ5P";
        code12.Used = false;
        code12.Coins = 1000000;
        usedCodes.Add(code12);
    }
}

/*
 * Provides position, name and color helpers for player cards, published as the static instance in
 * Awake. LanePos groups a position code into a line, and SetPossiblePositions lists nearby
 * positions. FindAllConnectedPositions and CorrectPosition fold side-specific codes such as LCB
 * into generic ones, and FindAllConnectedPositions sometimes chooses at random through
 * Helper.generateRandomNumber. All string matching is exact and case-sensitive.
 */
using Kakera;
using UnityEngine;
using Vexe.Runtime.Types;

public class HelperUnityEngine : MonoBehaviour
{
    public GameObject modelPrefab;
    private GameObject previewData;
    public static HelperUnityEngine instance;
    /// <summary>
    /// Holds the array most recently produced by SetPossiblePositions, and the array that method
    /// returns is this same instance.
    /// </summary>
    private string[] possiblePositions = { "" };

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns the last space-separated word, so "X Y Z" gives "Z" and a single word comes back
    /// whole. A trailing space yields an empty string, because Split keeps the empty last piece.
    /// </summary>
    public string CorrectLastName(RoundData inputData)
    {
        string[] name = inputData.Name.Split(' ');
        string lastName = "";

        for (int index = 0; index < name.Length; index++)
        {
            if (name[index] == null)
            {
                lastName = name[0];
                break;
            }
            else
            {
                lastName = name[index];
            }
        }

        return lastName;
    }

    public string LanePos(string position)
    {
        string lanePosition = "";

        // GK, Sub, Res and any unlisted code give an empty string.
        if (position.Equals("Sub") || position.Equals("GK") || position.Equals("Res"))
        {

        }
        else if (position.Equals("CB") || position.Equals("LB") || position.Equals("RB") || position.Equals("RWB") || position.Equals("LWB") || position.Equals("RCB") || position.Equals("LCB"))
        {
            lanePosition = "Defenders";
        }
        else if (position.Equals("CM") || position.Equals("LM") || position.Equals("RM") || position.Equals("CDM") || position.Equals("CAM"))
        {
            lanePosition = "Midfielders";
        }
        else if (position.Equals("ST") || position.Equals("RW") || position.Equals("LW") || position.Equals("CF") || position.Equals("LF") || position.Equals("RF"))
        {
            lanePosition = "Forwards";
        }

        return lanePosition;
    }

    /// <summary>
    /// Only generic codes have cases. GK and any code without a case, such as LCB, return a
    /// one-element array holding an empty string, not an empty array.
    /// </summary>
    public string[] SetPossiblePositions(string pos)
    {
        string[] returnTemp = { "" };


        switch (pos)
        {
            case "GK":
                possiblePositions = new string[] { "" };
                returnTemp = possiblePositions;
                break;
            case "RB":
                possiblePositions = new string[] { "CB", "LB", "RWB" };
                returnTemp = possiblePositions;
                break;
            case "CB":
                possiblePositions = new string[] { "RB", "LB", "CDM" };
                returnTemp = possiblePositions;
                break;
            case "LB":
                possiblePositions = new string[] { "CB", "RB", "LWB" };
                returnTemp = possiblePositions;
                break;
            case "RWB":
                possiblePositions = new string[] { "RB", "LWB", "RM", "RW" };
                returnTemp = possiblePositions;
                break;
            case "LWB":
                possiblePositions = new string[] { "LB", "RWB", "LM", "LW" };
                returnTemp = possiblePositions;
                break;
            case "CDM":
                possiblePositions = new string[] { "CB", "CM", "CAM" };
                returnTemp = possiblePositions;
                break;
            case "CM":
                possiblePositions = new string[] { "CDM", "CAM", "RM", "LM" };
                returnTemp = possiblePositions;
                break;
            case "CAM":
                possiblePositions = new string[] { "CDM", "CM", "CF" };
                returnTemp = possiblePositions;
                break;
            case "RM":
                possiblePositions = new string[] { "RB", "RWB", "CM", "LM", "RW", "RF" };
                returnTemp = possiblePositions;
                break;
            case "LM":
                possiblePositions = new string[] { "LB", "LWB", "CM", "RM", "LW", "LF" };
                returnTemp = possiblePositions;
                break;
            case "RW":
                possiblePositions = new string[] { "RWB", "RM", "LW", "RF" };
                returnTemp = possiblePositions;
                break;
            case "LW":
                possiblePositions = new string[] { "LWB", "LM", "RW", "LF" };
                returnTemp = possiblePositions;
                break;
            case "CF":
                possiblePositions = new string[] { "CAM", "RF", "LF", "ST" };
                returnTemp = possiblePositions;
                break;
            case "RF":
                possiblePositions = new string[] { "RM", "RW", "CF", "LF", "ST" };
                returnTemp = possiblePositions;
                break;
            case "LF":
                possiblePositions = new string[] { "LM", "LW", "CF", "RF", "ST" };
                returnTemp = possiblePositions;
                break;
            case "ST":
                possiblePositions = new string[] { "CF", "RF", "LF" };
                returnTemp = possiblePositions;
                break;

        }

        return returnTemp;
    }

    /// <summary>
    /// Maps a position to one it connects to. LCB and RCB become CB, LST, RST and CF become ST, and
    /// LF and RF become the matching wing. The central-midfield, wide and wing-back groups pick at
    /// random, and unmatched codes such as GK return unchanged.
    /// </summary>
    public string FindAllConnectedPositions(string inputPos)
    {
        if (inputPos.Equals("LCB") || inputPos.Equals("CB") || inputPos.Equals("RCB"))
        {
            inputPos = "CB";
        }
        else if (inputPos.Equals("LCM") || inputPos.Equals("CM") || inputPos.Equals("RCM") || inputPos.Equals("LCDM") || inputPos.Equals("RCDM") || inputPos.Equals("RCAM") || inputPos.Equals("LCAM"))
        {
            string[] posRandomize = { "CDM", "CM", "CAM" };
            // Because generateRandomNumber never repeats its previous result across all callers,
            // two random picks in a row land on different indexes. For example, after index 1, the
            // next pick from a three-item group is 0 or 2.
            inputPos = posRandomize[Helper.generateRandomNumber(0, posRandomize.Length)];
        }
        else if (inputPos.Equals("LW") || inputPos.Equals("LM"))
        {
            string[] posRandomize = { "LW", "LM" };
            inputPos = posRandomize[Helper.generateRandomNumber(0, posRandomize.Length)];
        }
        else if (inputPos.Equals("RW") || inputPos.Equals("RM"))
        {
            string[] posRandomize = { "RW", "RM" };
            inputPos = posRandomize[Helper.generateRandomNumber(0, posRandomize.Length)];
        }
        else if (inputPos.Equals("LST") || inputPos.Equals("RST") || inputPos.Equals("CF"))
        {
            string[] posRandomize = { "ST" };
            inputPos = posRandomize[0];

        }
        else if (inputPos.Equals("LF"))
        {
            inputPos = "LW";
        }
        else if (inputPos.Equals("RF"))
        {
            inputPos = "RW";
        }
        else if (inputPos.Equals("LWB"))
        {
            string[] posRandomize = { "LB", "LWB", "CB" };
            inputPos = posRandomize[Helper.generateRandomNumber(0, posRandomize.Length)];
        }
        else if (inputPos.Equals("RWB"))
        {
            string[] posRandomize = { "RB", "RWB", "CB" };
            inputPos = posRandomize[Helper.generateRandomNumber(0, posRandomize.Length)];
        }

        return inputPos;
    }

    /// <summary>
    /// Folds only LCB, RCB, LCM and RCM, and unlike FindAllConnectedPositions it never picks at
    /// random; for example, "RCM" gives "CM" and "CAM" stays "CAM".
    /// </summary>
    public string CorrectPosition(string position)
    {
        if (position.Equals("LCB") || position.Equals("CB") || position.Equals("RCB"))
        {
            position = "CB";
        }
        if (position.Equals("LCM") || position.Equals("RCM"))
        {
            position = "CM";
        }
        return position;
    }

    /// <summary>
    /// ST, RW and LW get 78, and every other code, unknown ones included, gets 75.
    /// </summary>
    public int CorrectRating(string position)
    {
        int rating = 0;
        if (position.Equals("ST"))
        {
            rating = 78;
        }
        else if (position.Equals("RW") || position.Equals("LW"))
        {
            rating = 78;
        }
        else
        {
            rating = 75;
        }
        return rating;
    }

    /// <summary>
    /// Upper-cases only the first character and leaves the rest as is, so "rEd" gives "REd"; null
    /// also gives an empty string.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // Return char and concat substring.
        char[] a = s.ToCharArray();
        a[0] = char.ToUpper(a[0]);
        return new string(a);

    }

    /// <summary>
    /// Expects at least six hex digits with no leading '#'; for example, "FF8000" gives 255, 128,
    /// 0. A '#' would make the first Substring "#F", and byte.Parse would throw. Alpha is always
    /// 255, and any characters after the sixth are ignored.
    /// </summary>
    public Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }
}

/*
 * Looks up the club name of the last round-data entry whose Club_Id equals the given id, then
 * stores every PlayerGenerator entry of that club in dataComputer.
 */
using UnityEngine;

public class ClubConverter : MonoBehaviour
{
	public static ClubConverter instance;
	public RoundData[] dataComputer;
	private void Awake()
	{
		instance = this;
	}
	public void GetTeam(string id)
	{
		string team = string.Empty;
		for (int i = 0; i < PlayerGenerator.instance.allRoundData.Length; i++)
		{
			if (PlayerGenerator.instance.allRoundData[i].Club_Id.Equals(id))
			{
				team = PlayerGenerator.instance.allRoundData[i].Club;
			}
		}
		dataComputer = System.Array.FindAll(PlayerGenerator.instance.allRoundData, x => x.Club.Equals(team));
	}
}

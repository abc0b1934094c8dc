/// <summary>
/// One pairing of a tournament bracket round.
/// </summary>
public class Matchup
{
	public Team Team1 { get; private set; }

	public Team Team2 { get; private set; }

	public Matchup(Team team1, Team team2)
	{
		Team1 = team1;
		Team2 = team2;
	}

	/// <summary>
	/// The team whose Data.Rating is higher. On equal ratings Team1 is favoured.
	/// </summary>
	public Team GetFavored()
	{
		if (Team2.Data.Rating > Team1.Data.Rating)
		{
			return Team2;
		}

		return Team1;
	}
}

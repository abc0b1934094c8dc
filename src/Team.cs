/// <summary>
/// One seeded team of a tournament bracket. Data is the club record that stands for the team; the
/// player's club is a record built from the squad's overall rating. The name given to the
/// constructor ("Team 1" ...) is not kept, as nothing reads it.
/// </summary>
public class Team
{
	public RoundData Data { get; private set; }

	public int Seed { get; private set; }

	public Team(string name, int seed, RoundData data)
	{
		Seed = seed;
		Data = data;
	}
}

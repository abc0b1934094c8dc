/// <summary>
/// Settable properties for one challenge: a finished flag, requirement text, an ID and sprite
/// names, a gold reward and a pack to grant, and squad limits on team rating, chemistry, squad size
/// and how many nations and leagues may repeat or must differ.
/// </summary>
public class Challenge
{
	public bool Finished { get; set; }

	public string[] RequirementsInfo { get; set; }

	public string id { get; set; }

	public string sprite_name { get; set; }

	public string packType { get; set; }

	public int gold_reward { get; set; }

	public string pack_id_func { get; set; }

	public string pack_sprite_name { get; set; }

	public int min_TeamRating { get; set; }

	public int min_TeamChemistry { get; set; }

	public int players_in_squad { get; set; }

	public int max_nation_same { get; set; }

	public int max_league_same { get; set; }

	public int different_nations { get; set; }

	public int different_league { get; set; }

	public bool use_different { get; set; }
}

using System.Collections.Generic;

/// <summary>
/// Data holder for one pack on the packs page: its id (also the name of its pack object), whether
/// it was bought in the shop, whether it has been opened, and the cards drawn when it was opened.
/// </summary>
public class Pack
{
	public string pack_id { get; set; }

	public bool arivedFromShop { get; set; }

	public bool used { get; set; }

	public List<RoundData> data { get; set; }
}

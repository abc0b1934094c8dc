/*
 * Plain record of coins, draft count and social flags that PlayerManager saves as XML.
 */
using UnityEngine;

public class Player
{
    public int Coins { get; set; }
    public int PlayedDrafts { get; set; }
    public bool Instagram { get; set; }
    public bool Twitter { get; set; }
    public bool Facebook { get; set; }
}

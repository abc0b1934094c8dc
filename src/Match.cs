/*
 * Serializable pairing of two sides, each with an ID, a name and a RoundData.
 */
using System;
using UnityEngine;

[Serializable]
public class Match
{
	public RoundData Data_A = new RoundData();

	public RoundData Data_B = new RoundData();

	public int PlayerA;

	public int PlayerB;

	public string PlayerNameA;

	public string PlayerNameB;
}

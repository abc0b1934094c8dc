/*
 * Holds, through the static instance set in Awake, the RoundData list that ChemistryRatingManager
 * sums.
 */
using Kakera;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;


public class PlayerComparasion : MonoBehaviour {

    public static PlayerComparasion instance;
    public List<RoundData> dataList = new List<RoundData>();

    private void Awake()
    {
        instance = this;
    }
}

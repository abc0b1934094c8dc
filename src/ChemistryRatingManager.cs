/*
 * Computes team chemistry and an average rating from PlayerComparasion.instance.dataList and
 * pushes both to UIManager's HUD. SetChemistryTempData sums the entries not flagged Sub and caps
 * the total through Chemistry. SetRating averages every entry's Rating and also turns on the
 * finish button once the formation holds 23 entries.
 */
using Kakera;
using System.Linq;
using UnityEngine;
using Vexe.Runtime.Types;

public class ChemistryRatingManager : MonoBehaviour
{

    public static ChemistryRatingManager instance;
    private int ratingTot;
    private int total;
    public int overAllRating;
    public int initializedCards;
    public int overAllchemistry;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public void SetChemistryTempData()
    {
        // The total is reset first because the sum is rebuilt from the whole list on every call.
        total = 0;

        for (int i = 0; i < PlayerComparasion.instance.dataList.Count; i++)
        {
            if (!PlayerComparasion.instance.dataList[i].Sub)
            {
                if (PlayerComparasion.instance.dataList[i].Orange == 0 && PlayerComparasion.instance.dataList[i].Green == 0)
                {
                }
                total += PlayerComparasion.instance.dataList[i].Chemistry;
            }
        }

        overAllchemistry = Chemistry(total);
        UIManager.instance.UpdateHUD();
        UIManager.instance.UpdateHUDFill(overAllchemistry);
    }

    /// <summary>
    /// Averages the placed cards' ratings, each card once, with integer division, e.g. ratings
    /// 80 and 75 give 155 / 2 = 77.
    /// </summary>
    public void SetRating()
    {
        initializedCards = PlayerComparasion.instance.dataList.Count;
        ratingTot = PlayerComparasion.instance.dataList.Sum(d => d.Rating);
        // The list must hold at least one entry, because its count is the divisor.
        overAllRating = (ratingTot / initializedCards);
        if (Manager.instance.formationAtRunTime.Count == 23)
        {
            UIManager.instance.finishButton.SetActive(true);
        }

        UIManager.instance.UpdateHUD();
        UIManager.instance.UpdateHUDFillStar(overAllRating);
    }

    /// <summary>
    /// Caps the value at 100 and passes anything else through, negatives included; for example, 130
    /// gives 100 and 64 gives 64.
    /// </summary>
    public int Chemistry(int chem)
    {
        if (chem > 100) { chem = 100; }
        else { return chem; }
        return chem;
    }
}

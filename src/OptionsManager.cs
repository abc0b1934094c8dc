/*
 * Handles the actions of the draft settings menu, which are restarting the scene, saving,
 * finishing and sharing. Save and Finish check the number of picked players in PlayerComparasion
 * first, and Save, Finish and Share close the settings window through UIManager.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionsManager : MonoBehaviour
{
    public static OptionsManager instance;

    public GameObject playerGeneretaor;

    private void Awake()
    {
        instance = this;
    }

    public void Restart()
    {
        SceneManager.LoadScene("main");
    }

    public void Save()
    {
        // Saving needs at least one picked player.
        if (PlayerComparasion.instance.dataList.Count > 0)
        {
            SaveLoadManager.instance.Save();
            PopUp(string.Empty, "Draft saved. Go to My Club.");
        }
        else
        {
            PopUp(string.Empty, "You can't save a draft with 0 players.");
        }

        UIManager.instance.CloseSettings();
    }

    public void Finish()
    {
        // Finishing needs exactly 23 players. With more than 23, nothing happens except closing
        // the settings window.
        if (PlayerComparasion.instance.dataList.Count < 23)
        {
            // Example: with 20 picked, the message asks for 3 more players.
            PopUp(string.Empty, "Please pick " + (23 - PlayerComparasion.instance.dataList.Count) + " more players to finish the draft.");
        }
        else if (PlayerComparasion.instance.dataList.Count == 23)
        {
            FutSummaryManager.instance.GetSummary();
        }

        UIManager.instance.CloseSettings();
    }

    public void Share()
    {
        UIManager.instance.CloseSettings();
        Test.instance.ShareScreenshotWithText(string.Empty);
    }

    /// <summary>
    /// The title is ignored. The message appears as a short Android toast.
    /// </summary>
    public void PopUp(string title, string message)
    {
        TheNextFlow.UnityPlugins.AndroidNativePopups.OpenToast(message, TheNextFlow.UnityPlugins.AndroidNativePopups.ToastDuration.SHORT);
    }
}

/*
 * Loads an image from playerFaceURL into this object's UITexture, once at Start and again whenever
 * StartDownload is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerClub : MonoBehaviour
{
    public static PlayerClub instance;

    public string playerFaceURL;

    private UITexture txt;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        txt = GetComponent<UITexture>();
        StartCoroutine(DownloadClub());
    }

    /// <summary>
    /// If the request fails, the current texture stays in place. StartDownload depends on Start
    /// having already fetched txt.
    /// </summary>
    public IEnumerator DownloadClub()
    {
        WWW www = new WWW(playerFaceURL);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            txt.mainTexture = www.texture;
        }
        www.Dispose();
    }

    public void StartDownload()
    {
        StartCoroutine(DownloadClub());
    }
}

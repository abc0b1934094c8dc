/*
 * After a one-second delay, downloads one PNG per allRoundData entry and saves each under the
 * persistent data path, one download at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ClubDownloader : MonoBehaviour
{
    public static ClubDownloader instance;

    string url = "http://futhead.cursecdn.com/static/img/18/clubs/";

    private void Awake()
    {
        instance = this;
    }

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(1F);

        for (int i = 0; i < PlayerGenerator.instance.allRoundData.Length; i++)
        {
            WWW www = new WWW(url + PlayerGenerator.instance.allRoundData[i].Club_Id + ".png");
            // Yielding the request suspends the coroutine until that download completes.
            yield return www;
            Texture2D texture = www.texture;
            // Files are named by club id, so a repeated id overwrites the earlier file.
            File.WriteAllBytes(Application.persistentDataPath + "/" + PlayerGenerator.instance.allRoundData[i].Club_Id + ".png", texture.EncodeToPNG());
        }
    }
}

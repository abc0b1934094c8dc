/*
 * Fills each PlayerGenerator playerData entry with a face texture, shows progress in a window, and
 * hides the window when all entries are done. Start runs the StartDownload coroutine, which reads
 * allRoundData[i].Id for each index i. If a file of that name exists under persistentDataPath, the
 * image is loaded from it; otherwise it is downloaded from one of two URL prefixes and cached
 * there. playerData and allRoundData are matched by index, so allRoundData needs at least as many
 * entries as playerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FaceDownloader : MonoBehaviour
{
    public static FaceDownloader instance;
    public GameObject download_window;
    public UILabel download_count_label;
    public UIWidget boxCollider;
    private int download_count = 0;
    private string face_normal = "http://futhead.cursecdn.com/static/img/18/players/";
    private string face_inform = "http://futhead.cursecdn.com/static/img/18/players_alt/";


    private void Awake()
    {

        instance = this;
    }

    private void Start()
    {
        StartCoroutine(StartDownload());
    }


    public IEnumerator StartDownload()
    {
        // The short wait moves the work past Start into a later frame.
        yield return new WaitForSeconds(0.01f);
        download_window.SetActive(true);
        if (PlayerGenerator.instance.allRoundData.Length > 0 && PlayerGenerator.instance.playerData.Count > 0 && PlayerGenerator.instance.playerData != null)
        {
            for (int i = 0; i < PlayerGenerator.instance.playerData.Count; i++)
            {
                if (File.Exists(Path.Combine(Application.persistentDataPath, PlayerGenerator.instance.allRoundData[i].Id)))
                {
                    byte[] byteArray = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, PlayerGenerator.instance.allRoundData[i].Id));
                    // The 8x8 size is only a placeholder, because LoadImage resizes the texture to
                    // match the stored image.
                    Texture2D texture = new Texture2D(8, 8);
                    texture.LoadImage(byteArray);
                    PlayerGenerator.instance.playerData[i].id = PlayerGenerator.instance.allRoundData[i].Id;
                    PlayerGenerator.instance.playerData[i].player_face = texture;

                    // Only odd indexes yield, so at most two cached faces are loaded per frame
                    // rather than all of them in one frame.
                    if ((i % 2) == 0)
                    {

                    }
                    else
                    {
                        yield return new WaitForSeconds(0.0000001f);
                    }
                }
                else
                {

                    string url = "";
                    // An Id containing "p" selects the alternate prefix; in both cases the file
                    // name is the Id plus ".png".
                    if (PlayerGenerator.instance.allRoundData[i].Id.Contains("p"))
                    {
                        url = face_inform;
                    }
                    else
                    {
                        url = face_normal;
                    }



                    WWW www = new WWW(url + PlayerGenerator.instance.allRoundData[i].Id + ".png");
                    yield return www;
                    // A failed request still gives a texture, which is shown, but only a downloaded
                    // face is cached, so a later run asks for a failed one again.
                    Texture2D texture = www.texture;

                    // Encode texture into PNG
                    byte[] bytes = texture.EncodeToPNG();
                    PlayerGenerator.instance.playerData[i].id = PlayerGenerator.instance.allRoundData[i].Id;
                    PlayerGenerator.instance.playerData[i].player_face = texture;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, PlayerGenerator.instance.allRoundData[i].Id), bytes);
                    }
                    www.Dispose();


                }

                // Only entries that ended up with a texture advance the counter, and the window
                // closes only when the counter equals the playerData count.
                if (PlayerGenerator.instance.playerData[i].player_face != null)
                {
                    download_count++;
                    download_count_label.text = ("Connecting to database. Updating players... " + download_count + " / " + PlayerGenerator.instance.playerData.Count);
                    if (download_count == PlayerGenerator.instance.playerData.Count)
                    {

                        download_window.SetActive(false);

                    }
                }
            }

        }



    }
}

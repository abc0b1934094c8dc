/*
 * Downloads a club badge PNG for the given name into this object's UITexture; run coDownloadImage
 * as a coroutine after Start has cached the texture component.
 */
using UnityEngine;
using System.Collections;

public class DownloadClubImage : MonoBehaviour
{
	private UITexture thumbnail;
	// Use this for initialization
	void Start ()
	{
		thumbnail = GetComponent<UITexture> ();
	}

	public IEnumerator coDownloadImage(string imageUrl)
	{
		string url = "http://futhead.cursecdn.com/static/img/18/clubs/" + imageUrl + ".png";
		WWW www = new WWW (url);


		yield return www;
		try
		{
			// On error only the name is logged, and the texture stays unchanged.
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(imageUrl);
			}
			else
			{
				thumbnail.mainTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);

				www.LoadImageIntoTexture ((Texture2D)thumbnail.mainTexture);

				// Let's clean up the memory.
				www.Dispose ();
				www = null;

			}
		}
		catch
		{
			
		}
	}
}

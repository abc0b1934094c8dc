/*
 * Loads a player PNG for the given id into this object's UITexture, choosing between two remote
 * folders by whether the id contains "p", and shows the bundled player_empty texture if the
 * download fails; start coDownloadImage as a coroutine after Start.
 */
using UnityEngine;
using System.Collections;

public class DownloadImage : MonoBehaviour
{
	private UITexture thumbnail;
	// Use this for initialization
	void Start ()
	{
		thumbnail = GetComponent<UITexture> ();
	}
	
	public IEnumerator coDownloadImage(string imageUrl)
	{
		string url = string.Empty;
		if(imageUrl.Contains("p"))
		{
			url = "http://futhead.cursecdn.com/static/img/18/players_alt/" + imageUrl + ".png";
		}
		else
		{
			url = "http://futhead.cursecdn.com/static/img/18/players/" + imageUrl + ".png";
		}
		
		WWW www = new WWW (url);
		
		
		yield return www;
		try
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				thumbnail.mainTexture = Resources.Load ("player_empty") as Texture2D;
			}
			else
			{
				// The 4x4 size is only a starting size; LoadImageIntoTexture resizes it to the
				// downloaded image.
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

using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shares a screenshot of the current screen, with a text, through the phone's share sheet.
/// </summary>
public class Test : MonoBehaviour
{
	public static Test instance;

	const string fileName = "screenshot.png";

	void Awake()
	{
		instance = this;
	}

	public void ShareScreenshotWithText(string text)
	{
		string filePath = Path.Combine(Application.persistentDataPath, fileName);

		// The previous capture is removed first, so the wait below sees only this one.
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}

		ScreenCapture.CaptureScreenshot(fileName);
		StartCoroutine(ShareWhenSaved(text, filePath));
	}

	/// <summary>
	/// The capture is written to disk some frames after it is asked for, so this waits frame by
	/// frame until the file exists.
	/// </summary>
	IEnumerator ShareWhenSaved(string text, string filePath)
	{
		while (!File.Exists(filePath))
		{
			yield return null;
		}

		NativeShare.Share(text, filePath);
	}
}

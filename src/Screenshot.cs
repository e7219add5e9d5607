using UnityEngine;
using System.IO;

// Captures the screen for sharing. Nothing creates it: it lives on a scene object that stays
// loaded (the persistent GameManager object). takeNow is called after WaitForEndOfFrame, so the
// frame is complete when it reads the pixels.
public class Screenshot : MonoBehaviour {

	public static Screenshot Instance;

	public string fileName = "screenshot.png";

	private Texture2D image;
	private string path;
	private bool saved;

	void Awake()
	{
		// A copy brought in by a reloaded scene does not replace the one already kept.
		if (Instance == null)
			Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void takeNow()
	{
		saved = false;
		image = new Texture2D(Screen.width, Screen.height);
		image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		image.Apply();
	}

	public void saveAsFile()
	{
		if (image == null)
			takeNow();

		path = Path.Combine(Application.persistentDataPath, fileName);
		File.WriteAllBytes(path, image.EncodeToPNG());
		saved = true;
	}

	public bool hasSaved()
	{
		return saved;
	}

	public string getPath()
	{
		return path;
	}
}

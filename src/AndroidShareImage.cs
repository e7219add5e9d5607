using UnityEngine;
using System.IO;

public class AndroidShareImage : MonoBehaviour {
	
	public static  void Share( string shareText, string path)
	{
		 string chooserTitle = "bit bit blocks!!";
		
		// getting intent class
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		
		// Creating Intent 
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		
		// Setting intent action to ACTION_SEND
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		
		//Uri object
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);

		//Adding File URI and File Type to intent
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		// The MIME type is always PNG, whatever the file at path holds.
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		
		//Adding text data to intent		
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
		
		// Creating the Current Unity activity object
		AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// The current Unity activity is what launches the share intent.
		AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Setting chooser title
		if (GetSDKLevel() > 19 )
		{
			//Construct Empty Intent by invoking createChooser method
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, chooserTitle);
			
			//invoke startActivity on UnityPlayerActivity with Intent
			currentActivity.Call("startActivity", jChooser);
		}
		else
		{
			// At SDK level 19 or lower the intent starts directly, with no chooser and no title.
			currentActivity.Call("startActivity", intentObject); 

		}
		
	}

	public static int GetSDKLevel()
	{
		// Reads android.os.Build.VERSION.SDK_INT through raw JNI, the device's API level.
		System.IntPtr clazz = AndroidJNI.FindClass("android.os.Build$VERSION");
		System.IntPtr fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
		return AndroidJNI.GetStaticIntField(clazz, fieldID);
	}
}

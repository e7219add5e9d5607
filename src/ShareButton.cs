/*
 * Shares a screenshot: ButtonUp starts a coroutine that waits until Screenshot.Instance finishes
 * saving, then passes its path and text to AndroidShareImage.Share.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;

public class ShareButton : MonoBehaviour {
  private string path;
  private string shareText = "bit bit blocks! http://game-site.example";

  void Start () {

	}

  void ButtonUp() {
    StartCoroutine(ShareScreenshot());
  }

  private IEnumerator ShareScreenshot()
  {
    // Checked once per frame; if saving never finishes, nothing is shared.
    while( !Screenshot.Instance.hasSaved() ){
      yield return null;
    }

    Vector3 point = Camera.main.WorldToScreenPoint(transform.position) ;

    Debug.Log(Screenshot.Instance.getPath());
    AndroidShareImage.Share(shareText, Screenshot.Instance.getPath());

    Debug.Log("saved and shared");
  }

  public void setShareText(string textIn){
    // Replaces the default text, appending the download link to the given text.
    shareText = textIn + " http://game-site.example/download/";
  }
}

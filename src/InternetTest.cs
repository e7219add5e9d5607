using UnityEngine;
using System;
using System.IO;
using System.Net;

public class InternetTest {
	// Returns page's HTML from URI as string.
	public static string GetHtmlFromUri(string resource) {
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create( resource );
		try {
			using(HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) {
				// Only 2xx codes count as success; 299 itself is excluded.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if(isSuccess) {
					using (StreamReader reader = new StreamReader(resp.GetResponseStream())) {
						//We are limiting the array to 80 so we don't have
						//to parse the entire html document
						char[] cs = new char[80];
						// Reads at most 80 characters; if fewer arrive, the rest of the array
						// stays '\0' and is still appended.
						reader.Read(cs, 0, cs.Length);
						foreach(char ch in cs) {
							html +=ch;
						}
					}
				}
			}
		} catch {
			// Any failure, including a timeout or DNS error, gives an empty string, which
			// InternetIsAvailable reads as offline.
			return string.Empty;
		}
	 
		return html;
	}
	
	// Check for internet access.
	public static bool InternetIsAvailable() {
		string htmlFromUri = GetHtmlFromUri("http://google.com");
		if(htmlFromUri == string.Empty) {
			Debug.Log("No Internet connection");
			return false;
		}
		// A captive portal or redirect returns a different page, so a success without this marker
		// still counts as no internet.
		if(!htmlFromUri.Contains("schema.org/WebPage")) {
			Debug.Log("Internet redirected");
			return false;
		}
		Debug.Log("Internet available");
		return true;
	}
}

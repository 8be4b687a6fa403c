/*
 * Runs one HTTP request on its own game object: a coroutine waits for the WWW request, then passes
 * the callback either the error text with true or the UTF-8 decoded body with false.
 */
using UnityEngine;
using System.Collections;

public class RestAPIConnector : MonoBehaviour {
    public delegate void OnFinished(string data, bool isError);

    public RestAPIConnector () {
    }

    public void APIConnection(string url, byte[] rawData, Hashtable headers, OnFinished callback) {
        StartCoroutine(APIConnectionCoroutine(url, rawData, headers, callback));
    }

    IEnumerator APIConnectionCoroutine(string url, byte[] rawData, Hashtable headers, OnFinished callback) {
        WWW www = new WWW(url, rawData, headers);
        yield return www;
        
        if (www.error != null) {
            if (callback != null) {
                callback(www.error, true);
            }
        }
        else {
            string data = System.Text.Encoding.UTF8.GetString(www.bytes);
            
            if (callback != null) {
                callback(data, false);
            }
        }

        // The connector destroys its own object after the callback, so each instance serves a
        // single request.
        Destroy(this.gameObject);
    }
}

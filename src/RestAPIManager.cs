/*
 * Sends JSON POST requests for a reward lookup and for backup load and save, and reports each
 * outcome through C# events. Each public call builds a Hashtable and serializes it with JsonFx.
 * CallApi then encodes the text as UTF-8 and hands it to a new child RestAPIConnector, whose
 * callback is the matching completion handler. The handlers turn the response into success or
 * failure events, so listeners must subscribe before the reply arrives.
 */
using UnityEngine;
using System.Collections;

public class RestAPIManager : MonoBehaviour {
	/// <summary>
	/// Each endpoint path is appended to this base; because the field is public, an inspector value
	/// replaces this default.
	/// </summary>
	public string url = "http://backup-server.example";
    /// <summary>
    /// Sent to the load and save failure events when the request itself returns an error.
    /// </summary>
    public string unableToConnectToServerMsg = "Unable to connect to the server.";

    private void Start() {

    }

    // ---------------------------------------------------------------------
    // API Award/Get

    public void AwardGet(string uid, string skey) {
        string url = this.url + "/award/get";

        System.Collections.Hashtable requestData = new System.Collections.Hashtable ();
        requestData.Add ("Uid",  uid);
        requestData.Add ("Skey", skey);
        // The award and load bodies are flat JSON objects with Uid and Skey keys.
        string rawData = JsonFx.Json.JsonWriter.Serialize (requestData);

        CallApi (url, rawData, OnAwardGetFinished);
    }

    /// <summary>
    /// isError is not checked here: the body must parse as a whole int, and anything else, such as
    /// error text, is reported as 0.
    /// </summary>
    private void OnAwardGetFinished(string data, bool isError) {
        try {
            int amount = int.Parse(data);

            if (AwardGetEvent != null) {
                AwardGetEvent(amount);
            }
        }
        catch (System.Exception) {
            if (AwardGetEvent != null) {
                AwardGetEvent(0);
            }
        }
    }

    // ---------------------------------------------------------------------
    // API Save/Load

	public void BackupLoad(string uid, string skey) {
		string url = this.url + "/backup/load";

        System.Collections.Hashtable requestData = new System.Collections.Hashtable ();
        requestData.Add ("Uid",  uid);
        requestData.Add ("Skey", skey);
        string rawData = JsonFx.Json.JsonWriter.Serialize (requestData);

		CallApi (url, rawData, OnBackupLoadFinished);
	}

    /// <summary>
    /// A load succeeds only when the reply is a JSON object whose IsSucceed is a true bool and
    /// whose Data is a string; that string goes to BackupLoadSucceedEvent.
    /// </summary>
    void OnBackupLoadFinished(string data, bool isError) {
        if (isError) {
            if (BackupLoadFailedEvent != null) {
                BackupLoadFailedEvent(unableToConnectToServerMsg);
            }
        }
        else {
            try {
                System.Collections.Hashtable responseData = JsonFx.Json.JsonReader.Deserialize <System.Collections.Hashtable> (data);

                if (responseData != null && responseData["IsSucceed"] is bool && (bool)responseData["IsSucceed"] && responseData["Data"] is string) {
                    if (BackupLoadSucceedEvent != null) {
                        BackupLoadSucceedEvent((string)responseData["Data"]);
                    }
                }
                else {
                    if (BackupLoadFailedEvent != null) {
                        // If the reply does not deserialize to an object, a fixed server-error
                        // text is reported; otherwise ErrorMsg is passed, and it is null when
                        // missing or not a string.
                        BackupLoadFailedEvent(responseData != null ? responseData["ErrorMsg"] as string : "Invalid Response (Server Error)");
                    }
                }
            }
            catch (System.Exception e) {
                // Malformed JSON and other exceptions are reported with the exception's message.
                if (BackupLoadFailedEvent != null) {
                    BackupLoadFailedEvent(e.Message);
                }
            }
        }
    }

    public void BackupSave(string uid, string skey, string data) {
        string url = this.url + "/backup/save";

        System.Collections.Hashtable requestData = new System.Collections.Hashtable ();
        // Save nests the credentials in a UserAuth object next to Data, unlike the flat award and
        // load bodies.
        requestData.Add ("UserAuth", new System.Collections.Hashtable {{"Uid",  uid}, {"Skey", skey}});
        requestData.Add ("Data", data);
        string rawData = JsonFx.Json.JsonWriter.Serialize (requestData);

        CallApi(url, rawData, OnBackupSaveFinished);
    }

    void OnBackupSaveFinished(string data, bool isError) {
        if (isError) {
            if (BackupSaveFailedEvent != null) {
                BackupSaveFailedEvent(unableToConnectToServerMsg);
            }
        }
        else {
            try {
                System.Collections.Hashtable responseData = JsonFx.Json.JsonReader.Deserialize <System.Collections.Hashtable> (data);

                if (responseData == null) {
                    if (BackupSaveFailedEvent != null) {
                        BackupSaveFailedEvent("Invalid Response (Server Error)");
                    }
                }
                else if (responseData ["IsSucceed"] is bool && (bool)responseData ["IsSucceed"]) {
                    if (BackupSaveSucceedEvent != null) {
                        BackupSaveSucceedEvent();
                    }
                }
                else {
                    if (BackupSaveFailedEvent != null) {
                        BackupSaveFailedEvent(responseData["ErrorMsg"] as string);
                    }
                }
            }
            catch (System.Exception e) {
                if (BackupSaveFailedEvent != null) {
                    BackupSaveFailedEvent(e.Message);
                }
            }
        }
    }

    // ---------------------------------------------------------------------

    public event System.Action<string>            BackupLoadSucceedEvent;
    public event System.Action<string>            BackupLoadFailedEvent;

    public event System.Action                    BackupSaveSucceedEvent;
    public event System.Action<string>            BackupSaveFailedEvent;

    public event System.Action<int>               AwardGetEvent;

	/// <summary>
	/// String bodies are UTF-8 encoded and passed to the byte overload.
	/// </summary>
	private void CallApi(string url, string postData, RestAPIConnector.OnFinished callback) {		
        byte[] data = System.Text.Encoding.UTF8.GetBytes(postData);
		
		CallApi (url, data, callback);
	}

	private void CallApi(string url, byte[] postData, RestAPIConnector.OnFinished callback) {
		WWWForm form = new WWWForm ();
		// Headers start from a new WWWForm's defaults, and Content-Type is overwritten so the
		// server reads the body as JSON.
		Hashtable headers = form.headers;
		
		headers ["Content-Type"] = "application/json";

        // Every call gets a fresh child object with its own connector, so several requests can be
        // in flight without sharing a connector.
        GameObject restAPIConnectorGameObject = new GameObject ("RestAPIConnector");
		restAPIConnectorGameObject.transform.parent = this.transform;
		RestAPIConnector connector = restAPIConnectorGameObject.AddComponent <RestAPIConnector> ();

		connector.APIConnection (url, postData, headers, callback);
	}
}

/*
 * Sends analytics events through FlurryAndroid, each carrying default parameters for version, gold
 * totals and purchased character count. The single instance is set in Awake, survives scene loads,
 * starts the session there and is cleared on quit. Most events are sent at once. Mercenary
 * purchases are queued instead and go out only when ProcessQueuedLogs is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one queued event's name and its parameter dictionary as given, storing the reference
/// rather than a copy.
/// </summary>
public class FlurryLogItem
{
    private string eventName;
    private Dictionary<string, string> eventParams;

    public FlurryLogItem( string eventName, Dictionary<string, string> eventParams )
    {
        this.eventName = eventName;
        this.eventParams = eventParams;
    }

    public string EventName
    {
        get
        {
            return this.eventName;
        }
    }

    public Dictionary<string, string> EventParams
    {
        get
        {
            return this.eventParams;
        }
    }
}

public class FlurryLogManager : MonoBehaviour
{
    private static FlurryLogManager instance;
    public string bundleVersion;
    private List<FlurryLogItem> logQueue = new List<FlurryLogItem>();

    /// <summary>
    /// Null until an instance's Awake runs, and null again after the application quits.
    /// </summary>
    public static FlurryLogManager Instance { get { return instance; } }

    #region -- Unity --

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad( gameObject );

        FlurryAndroid.onStartSession( "YOUR_FLURRY_API_KEY" );
        FlurryAndroid.setLogEnabled( true );
    }

    public void OnApplicationQuit()
    {
        instance = null;
    }
    #endregion

    #region -- Public --

    public void LogOpenURL( string url )
    {
        Dictionary<string, string> param = MakeDefaultParameter();
        param.Add( "url", url );
        FlurryLog( "Open URL", param, false );
    }

    /// <summary>
    /// Started as a timed event, unlike the other events sent here.
    /// </summary>
    public void LogGameStart()
    {
        FlurryLog( "Game Play", this.MakeDefaultParameter(), true );
    }

    /// <summary>
    /// Sent under the same "Game Play" name as the start, with the run's results added to the
    /// default parameters.
    /// </summary>
    public void LogGameEnded( int golds, int distance, int kills, int combo, int stage, float exp )
    {
        Dictionary<string, string> param = MakeDefaultParameter();
        param.Add( "award gold", golds.ToString() );
        param.Add( "distance", distance.ToString() );
        param.Add( "kills", kills.ToString() );
        param.Add( "combo", combo.ToString() );
        param.Add( "stage", stage.ToString() );
        param.Add( "exp", exp.ToString() );
        FlurryLog( "Game Play", param, false );
    }

    public void LogCharacterPurchase( CharacterType type )
    {
        Dictionary<string, string> param = MakeDefaultParameter();
        param.Add( "character", type.ToString() );
        FlurryLog( "Character Purchased", param, false );
    }

    public void LogTryGoldPurchase( int amount )
    {
        Dictionary<string, string> param = MakeDefaultParameter();
        param.Add( "amount", amount.ToString() );
        FlurryLog( "Gold Purchase Tried", param, false );
    }

    public void LogSucceedGoldPurchase( int amount )
    {
        Dictionary<string, string> param = MakeDefaultParameter();
        param.Add( "amount", amount.ToString() );
        FlurryLog( "Gold Purchase Succeed", param, false );
    }

    /// <summary>
    /// Queued rather than sent, so nothing reaches Flurry until ProcessQueuedLogs runs. The default
    /// parameters are captured now, at purchase time.
    /// </summary>
    public void LogToQueueMercenaryPurchased( string name, int price )
    {
        Dictionary<string, string> param = this.MakeDefaultParameter();
        param.Add( "character", name );
        param.Add( "price", price.ToString() );
        this.InsertLogToQueue("MercenaryPurchased", param);
    }

    #endregion

    #region -- Private --

    /// <summary>
    /// Built fresh for each call; it reads the StatManager and CharacterUnlockAndPriceSystem
    /// instances, which must exist whenever an event is logged. Callers must not add a key that is
    /// already present, since Dictionary.Add throws on duplicates.
    /// </summary>
    private Dictionary<string, string> MakeDefaultParameter()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add( "version", bundleVersion );
        param.Add( "golds", StatManager.Instance.golds.ToString() );
        param.Add( "total golds", StatManager.Instance.totalGolds.ToString() );
        param.Add( "character count", CharacterUnlockAndPriceSystem.Instance.GetPurchasedCharacterCount().ToString() );

        return param;
    }

    private void InsertLogToQueue(string name, Dictionary<string, string> param )
    {
        FlurryLogItem item = new FlurryLogItem( name, param );

        logQueue.Add( item );
    }

    /// <summary>
    /// Sends queued events in insertion order as untimed events, then empties the queue.
    /// </summary>
    public void ProcessQueuedLogs()
    {
        foreach( FlurryLogItem item in this.logQueue )
        {
            this.FlurryLog( item.EventName, item.EventParams, false );
        }

        this.logQueue.Clear();
    }

    /// <summary>
    /// Every event, immediate or queued, reaches FlurryAndroid.logEvent through here.
    /// </summary>
    private void FlurryLog( string log, Dictionary<string, string> param, bool isTimed )
    {
		FlurryAndroid.logEvent( log, param, isTimed );
    }

    #endregion
}

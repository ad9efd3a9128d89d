using UnityEngine;

/// <summary>
/// Flurry agent.
/// 
/// A class that handles communication between Unity's C# code and the native code for flurry.
/// </summary>
public class FlurryAgent : System.IDisposable {
	
	private static FlurryAgent _instance;
	
	/// <summary>
	/// Bound when the object is constructed, which needs the Android Java runtime; creating this
	/// off Android fails.
	/// </summary>
	private AndroidJavaClass cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static FlurryAgent Instance {
		// Lazily creates a shared instance. Statistics constructs its own, so this one is separate
		// from it.
		get{		
			if(_instance == null) {
				_instance = new FlurryAgent();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Starts a flurry session.
	/// </summary>
	/// <param name="apiKey">The api key given by Flurry.</param>
	public void onStartSession (string apiKey)
    {
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_FlurryAgent.CallStatic("onStartSession", currentActivity, apiKey);
            }
        }
    }
	
	/// <summary>
	/// Ends a flurry session.
	/// </summary>
	public void onEndSession()
    {
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_FlurryAgent.CallStatic("onEndSession", currentActivity);
            }
        }
    }
	
	/// <summary>
	/// Log the given event.
	/// </summary>
	/// <param name="eventId">
	/// The id of the event to log.
	/// </param>
	public void logEvent(string eventId)
    {
        cls_FlurryAgent.CallStatic("logEvent", eventId);
    }
	
	/// <summary>
	/// This method allows developers to establish their own criterion for how much time can pass between loss/regain focus to consider a continuing session or a new session.
	/// </summary>
	/// <param name="milliseconds">
	/// A <see cref="System.Int64"/>
	/// </param>
	/// The default value is 10 seconds, (see here <see cref="http://flurry.com/docs/analytics/SDKs/android-analytics-sdk.html"/>)
	public void setContinueSessionMillis(long milliseconds)
    {
        cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
    }
	
	/// <summary>
	/// Logging an error message, if the error is associated with an exception, use onError(string errorId, string message, string errorClass) instead.
	/// </summary>
	/// <param name="errorId">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="message">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="errorClass">
	/// A <see cref="System.String"/>
	/// </param>
	public void onError(string errorId, string message, string errorClass)
    {
        cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);

    }
	
	/// <summary>
	/// onPageView() records when a user opens a new Activity, enabling Flurry to generate CSV reports of user path flow analysis.
	/// </summary>
	public void onPageView()
    {
        cls_FlurryAgent.CallStatic("onPageView");
    }
	
	
	/// <summary>
	/// Log debugging output to the ADBLog.
	/// </summary>
	/// <param name="enabled">
	/// If <c>true</c> ADBLog enabled.
	/// </param>
	public void setLogEnabled(bool enabled)
    {
        cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
    }
	
	/// <summary>
	/// Sets a Flurry userID for new sessions. Sessions continued from the background use the same userID as the original session.
	/// The userID is sent to the server for all new sessions.
	/// </summary>
	/// <param name="userId">
	/// A <see cref="System.String"/>
	/// </param>
	public void setUserID(string userId)
    {
        cls_FlurryAgent.CallStatic("setUserID", userId);
    }
	
	/// <summary>
	/// Set a users age
	/// </summary>
	/// <param name="age">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void setAge(int age)
    {
        cls_FlurryAgent.CallStatic("setAge", age);
    }
	
	/// <summary>
	/// Users information be sent to Flurry via Location 
	/// </summary>
	/// <param name="reportLocation">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void setReportLocation(bool reportLocation)
    {
        cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
    }

    /// <summary>
    /// Log the given event with parameters.
    /// </summary>
    /// <param name="eventId">
    /// The id of the event to log.
    /// </param>
    /// <param name="parameters">
    /// Parameters to accompany the log event.
    /// </param>
    public void logEvent(string eventId, System.Collections.Generic.Dictionary<string, string> parameters)
    {
        using (AndroidJavaObject HashMap = new AndroidJavaObject("java.util.HashMap"))
        {
            System.IntPtr method_put = AndroidJNIHelper.GetMethodID(HashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

            object[] args = new object[2];

            foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in parameters)
            {
                using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
                {
                    using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
                    {
                        args[0] = k;
                        args[1] = v;
                        AndroidJNI.CallObjectMethod(HashMap.GetRawObject(),
                                                    method_put, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }
            
            // The map stays alive until this call returns, and is disposed when the using block
            // ends.
            cls_FlurryAgent.CallStatic("logEvent", eventId, HashMap);
        }
    }

	/// <summary>
	/// Releases all resource used by the <see cref="FlurryAgent"/> object.
	/// </summary>
	/// <remarks>
	/// Call <see cref="Dispose"/> when you are finished using the <see cref="FlurryAgent"/>. The
    /// <see cref="Dispose"/> method leaves the <see cref="FlurryAgent"/> in an unusable state. After
    /// calling <see cref="Dispose"/>, you must release all references to the <see cref="FlurryAgent"/> so
    /// the garbage collector can reclaim the memory that the <see cref="FlurryAgent"/>
    /// was occupying.
	/// </remarks>
	public void Dispose ()
	{
		cls_FlurryAgent.Dispose();
	}
}

/*
 * Listens to Unity's log event while enabled. Each message records its log type name, then is
 * compared against fixed texts and returns early on a match.
 */
using UnityEngine;

public class LogOutputHandler : MonoBehaviour
{
    private string level = string.Empty;

    public void OnEnable()
    {
        // Paired with the removal in OnDisable, so the static event does not keep calling a
        // disabled handler.
        Application.logMessageReceived += HandleLog;
    }

    public void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        // The type is recorded before any filter, so matched messages also update level.
        level = type.ToString();
        // These checks need the whole message to match exactly.
        if (logString == "Building GPG services, implicitly attempts silent auth")
            return;
        if (logString == "Initializing Google Analytics Android Tracker.")
            return;
        if (logString == "Initializing Google Analytics 0.2.")
            return;
        if (logString == "Initializing Google Analytics iOS Tracker.")
            return;
        if (logString == "Using Facebook Unity SDK v7.10.1 with FBAndroidSDK/4.23.0")
            return;
        if (logString == "DontDestroyOnLoad only work for root GameObjects or components on root GameObjects.")
            return;
        if (logString == "Skipped rendering frame because GfxDevice is in invalid state (device lost)")
            return;
        if (logString == "Stale touch detected!")
            return;
        if (logString == "Animator.GotoState: State could not be found")
            return;
        // This check matches a case-sensitive substring anywhere in the message.
        if (logString.Contains("Android Initializing"))
            return;

        // The device check runs only after none of the message filters matched.
        if (SystemInfo.deviceModel == "MacBookPro11,1")
        {
            return;
        }
    }
}

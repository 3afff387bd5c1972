/*
 * Keeps game-wide configuration in static fields and runs a singleton that other scripts reach
 * through Settings.instance. Awake loads the sound, music and theme options from PlayerPrefs,
 * counts sessions, migrates a few stored values, schedules the splash fade and starts a PlayFab
 * login by Android device ID. Ad callbacks and app pause and focus events drive the loading popup,
 * the ad gift and interstitials. Timestamps such as nextGiftDate and nextFocusDate, and
 * checkNewUser, limit how often these fire. Popups open through the PopupOpener on the same
 * GameObject and are skipped when a clone already sits under Canvas. Gold changes are pushed to
 * whichever scene manager is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class Settings : MonoBehaviour
{

    // board settings for easy and normal levels
    public static int columns = 6;
    public static int rows = 6;
    public static int hideLimit = 50; // block show/hide distance
    public static int bonusLimit = 10000; // free ad click limit
    public static int minimumConnectionCount = 3;

    // default / original colors
    public static Color32 block1Color = new Color32(241, 115, 124, 255);
    public static Color32 block2Color = new Color32(120, 174, 204, 255);
    public static Color32 block3Color = new Color32(254, 206, 108, 255);
    public static Color32 block4Color = new Color32(120, 204, 200, 255);
    public static Color32 block5Color = new Color32(57, 113, 142, 255);

    public static Color32 gameColor1 = new Color32(118, 173, 175, 255);  // panel bg color

    // define the bonus level rate
    public static int level = 3;
    public static int minus = 1;

    public static bool type4 = false;
    public static bool debug = false;

    public static int type1PercentageEndlessGame = 0;
    public static int type2PercentageEndlessGame = 0;
    public static int type3PercentageEndlessGame = 0;
    public static int type4PercentageEndlessGame = -100;
    public static int type5PercentageEndlessGame = -100;
    public static int type1PercentageClasicGame = 0;
    public static int type2PercentageClasicGame = 0;
    public static int type3PercentageClasicGame = 0;
    public static int type4PercentageClasicGame = -100;

    public static int type1PercentageLevelGame = 0;
    public static int type2PercentageLevelGame = 0;
    public static int type3PercentageLevelGame = -100;
    public static int type4PercentageLevelGame = -100;
    public static int type5PercentageLevelGame = -100;

    public static int type1PercentageMakeFifteenGame = 2048;
    public static int type2PercentageMakeFifteenGame = 1024;
    public static int type3PercentageMakeFifteenGame = 512;
    public static int type4PercentageMakeFifteenGame = 256;
    public static int type5PercentageMakeFifteenGame = 0;
    public static int type6PercentageMakeFifteenGame = 0;
    public static int type7PercentageMakeFifteenGame = 0;
    public static int type8PercentageMakeFifteenGame = 0;
    public static int type9PercentageMakeFifteenGame = 0;
    public static int type10PercentageMakeFifteenGame = 0;
    public static int type11PercentageMakeFifteenGame = 0;
    public static int type12PercentageMakeFifteenGame = 0;
    public static int type1PercentageBonusFifteenGame = 2048;
    public static int type2PercentageBonusFifteenGame = 1024;
    public static int type3PercentageBonusFifteenGame = 512;
    public static int type4PercentageBonusFifteenGame = 256;
    public static int type5PercentageBonusFifteenGame = 0;
    public static int type6PercentageBonusFifteenGame = 0;
    public static int type7PercentageBonusFifteenGame = 0;
    public static int type8PercentageBonusFifteenGame = 0;

    //defining quick access for instance 
    public static Settings instance = null;

    /// <summary>
    /// Set when the app pauses and cleared by the next OnApplicationFocus, so the interstitial roll
    /// happens at most once per pause.
    /// </summary>
    private bool _isPause = false;

    // vars that define the options selected by default
    public static bool isSoundActive = true;
    public static bool isMusicActive = false;
    public static bool isDarkThemeActive = false;

    public static int sessionCount = 0;
    public GameObject rateUsPrefab;
    /// <summary>
    /// Cleared by activateGame after its delay; nothing in this class sets it to true.
    /// </summary>
    public static bool isGameBusy = false;

    /// <summary>
    /// Minimum seconds between resume-triggered loading popups, measured from nextFocusDate in
    /// OnApplicationPause; a settings_focusAd of 0 turns that path off.
    /// </summary>
    public static int settings_focusAdFrequencySeconds = 250;
    public static int settings_focusAd = 1;
    public static int settings_betterThan = 0;
    /// <summary>
    /// Window in minutes after the first session during which checkNewUser reports a new user; 2880
    /// minutes is 48 hours.
    /// </summary>
    public static int settings_newUserMinutes = 2880;
    /// <summary>
    /// Both dates start when the class is first initialized, so the first shown ad can already earn
    /// a gift, while a resume popup needs settings_focusAdFrequencySeconds to pass first.
    /// </summary>
    public static DateTime nextGiftDate = DateTime.Now;
    public static DateTime nextFocusDate = DateTime.Now;

    // popup object on the scene
    public GameObject block_blank;
    public GameObject messagePopup;
    public GameObject inAppPopup;
    public GameObject giftPopup;
    public GameObject giftOnlyStarPopup;
    public GameObject onQuitPopup;
    public GameObject loadingPopup;
    public GameObject Splash;
    public GameObject notificationPopup;

    //game modes
    public static GameModes gameMode;

    //settings attributes defined remote
    public static int settings_mod1Count = 300;
    public static int settings_tear1Star = 60;
    public static int settings_tear2Star = 400;
    public static int settings_tear3Star = 1000;

    public static int settings_freeGold = 10;

    public static int settings_gameoverads = 10;

    /// <summary>
    /// Set only by a successful PlayFab login; until then SavePlayerStage sends nothing.
    /// </summary>
    private bool _isLogin;

    void Awake()
    {
        //On awake, check if there is already an instance of Settings
        if (instance == null)
            //if not, set instance to this
            instance = this;
        //If instance already exists and it's not this:
        else if (instance != this)
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of Settings.
            Destroy(gameObject);

        // Each option is read only when its key exists. Otherwise the default is stored and the
        // static field keeps its initializer, or takes the stored default where the two differ.
        if( PlayerPrefs.HasKey("Game.isSoundActive") ){
            Settings.isSoundActive = ( PlayerPrefs.GetInt("Game.isSoundActive") == 1 ) ? true : false;
        }else{
            PlayerPrefs.SetInt("Game.isSoundActive", 1);
        }

        if( PlayerPrefs.HasKey("Game.isMusicActive") ){
            Settings.isMusicActive = ( PlayerPrefs.GetInt("Game.isMusicActive") == 1 ) ? true : false;
        }else{
            PlayerPrefs.SetInt("Game.isMusicActive", 0);
        }

        if( PlayerPrefs.HasKey("Game.isDarkThemeActive") ){
            Settings.isDarkThemeActive = ( PlayerPrefs.GetInt("Game.isDarkThemeActive") == 1 ) ? true : false;
        }else{
            PlayerPrefs.SetInt("Game.isDarkThemeActive", 1);
            Settings.isDarkThemeActive = true;
        }

        // Worked case: a fresh install has no key, so it is written as 0 and then bumped to 1,
        // which triggers the language check below; the next launch stores 2.
        if( !PlayerPrefs.HasKey("Game.gameSession") || PlayerPrefs.GetInt("Game.gameSession") == 0 ){
            PlayerPrefs.SetInt("Game.gameSession", 0);
        }

        PlayerPrefs.SetInt("Game.gameSession", PlayerPrefs.GetInt("Game.gameSession") + 1);

        // Only the first launch sets the language from the device's system language; later
        // launches skip this call.
        if( PlayerPrefs.GetInt("Game.gameSession") == 1)
        {
            Lang.instance.changeLang( Helper.Get2LetterISOCodeFromSystemLanguage() );
        }

        // Saves whose stored Game.version is below 4.01 get Game.learned150Mode set to 1; a
        // missing version key skips this.
        if( PlayerPrefs.HasKey("Game.version") && PlayerPrefs.GetFloat("Game.version") < 4.01F){
            PlayerPrefs.SetInt("Game.learned150Mode", 1);
        }

        // GetInt returns 0 for a missing key, so this also fires when the count was never stored.
        // Example: thunderstormModeStatus 3 and endlessGameCount 8 store 7.
        if( PlayerPrefs.GetInt("Game.endlessContinueQuestionGameCount") == 0 && PlayerPrefs.GetInt("Game.thunderstormModeStatus") >= 3){
            PlayerPrefs.SetInt("Game.endlessContinueQuestionGameCount", PlayerPrefs.GetInt("Game.endlessGameCount") - 1);
        }

        // The splash fades right away in the macOS editor and after 2 seconds elsewhere;
        // onAdLoaded can also trigger the fade.
        if(Application.platform == RuntimePlatform.OSXEditor) {
            InvokeRepeating("HideSplash", 0f, 0);
        }else{
            InvokeRepeating("HideSplash", 2f, 0);
        }

        // Mods 1 and 4 are switched on once getFinishedLevel reports more than 1 for them.
        if( LevelsManager.getFinishedLevel(1) > 1 ){
            LevelsManager.setModActive(1);
        }

        if( LevelsManager.getFinishedLevel(4) > 1 ){
            LevelsManager.setModActive(4);
        }

        // Login runs after the preferences are settled; its result only decides whether
        // SavePlayerStage can send statistics.
        Login();
    }

    /// <summary>
    /// Turning off blocksRaycasts lets taps reach the UI beneath while the CanvasGroup alpha tweens
    /// to 0 over 0.3 seconds; nothing happens if Canvas/Splash is absent.
    /// </summary>
    public void HideSplash(){
        if( GameObject.Find("Canvas/Splash") != null)
        {
            GameObject.Find("Canvas/Splash").GetComponent<CanvasGroup>().blocksRaycasts = false;
            GameObject.Find("Canvas/Splash").GetComponent<CanvasGroup>().DOFade(0, 0.3f);
        }
    }

    /// <summary>
    /// Closes the loading popup, then grants the ad gift at most once per 15 minutes: an ad at
    /// minute 0 sets nextGiftDate to minute 15, and another ad at minute 10 gives nothing.
    /// </summary>
    public void onAdShown(){ 
        LoadingPopup(false); 

        if( DateTime.Now >= nextGiftDate ){
            nextGiftDate = DateTime.Now.AddMinutes(15);
            StartCoroutine( showGiftPopupAfter() );    
        }
    }

    public void onAdLoaded(){
        HideSplash();
    }

    public void onAdFailed(){
        LoadingPopup(false);
    }

    /// <summary>
    /// Waits 0.75 seconds, shows the gift popup with 3 inserted into the localized
    /// thank_you_offer_ad text, then adds 3 gold and refreshes the gold label of the active scene.
    /// </summary>
    public IEnumerator showGiftPopupAfter(){
        yield return new WaitForSeconds(0.75f);
        showGiftPopup(string.Format(Lang.instance.getKey("thank_you_offer_ad"), 3));

        GoldManager.increment(3);
        updateGoldText();
    }

    /// <summary>
    /// true opens the popup only when no LoadingPopup(Clone) exists under Canvas and schedules a
    /// close 6 seconds later in case no ad callback arrives; false closes any open instance through
    /// its Popup component.
    /// </summary>
    public void LoadingPopup(bool status){
        if( status == true ){
            if ( GameObject.Find("Canvas/LoadingPopup(Clone)") != null)
            {
                return;
            }

            OpenPrefab(loadingPopup);
            StartCoroutine( CloseLoadingPopupAfter(6f) );

        }else{
            if ( GameObject.Find("Canvas/LoadingPopup(Clone)") != null)
            {
                GameObject.Find("Canvas/LoadingPopup(Clone)").GetComponent<Popup>().Close();
            }
        }
    }

    /// <summary>
    /// A close that arrives after the popup is gone does nothing, because LoadingPopup(false) first
    /// checks that the instance exists.
    /// </summary>
    public IEnumerator CloseLoadingPopupAfter( float seconds ){
        yield return new WaitForSeconds(seconds);

        LoadingPopup(false);
    }

    public void OnApplicationPause(bool isPause)
    {
        // On pause the endless best score is pushed to PlayFab and _isPause is set for
        // OnApplicationFocus. On resume the popup opens only if every gate passes. Resuming 100
        // seconds after nextFocusDate stops at the first check, since 100 < 250. A best score of
        // 1000 or less, a new user or a settings_focusAd of 0 also stop it.
        if(isPause) 
        { 
            instance.SavePlayerStage(PlayerPrefs.GetInt("Game.bestScoreEndless"));
            _isPause = true; 
            return;
        } 
        else 
        { 
            if( (int)DateTime.Now.Subtract(nextFocusDate).TotalSeconds < settings_focusAdFrequencySeconds ){
                return;    
            }

            if( PlayerPrefs.GetInt("Game.bestScoreEndless") <= 1000 ){
                return;
            }

            if( checkNewUser() ){
                return;
            }

            if( settings_focusAd == 0 ){
                return; 
            }
            OnFocus();
        }
    }

    /// <summary>
    /// Restarts the frequency window before showing the loading popup, so the next resume must wait
    /// another settings_focusAdFrequencySeconds.
    /// </summary>
    public void OnFocus()
    {
        nextFocusDate = DateTime.Now;
        LoadingPopup(true);
    }
    /// <summary>
    /// Acts only after a pause. It draws 0 to 99 and shows an interstitial when the draw is below
    /// RatioApplicationFocus, so a ratio of 30 gives a 30 percent chance, 0 never and 100 always.
    /// _isPause is cleared either way.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (_isPause)
        {
            int ratio = DataManager.Instance.GetStringWithName("RatioApplicationFocus").ValueInt;
            int cal = UnityEngine.Random.Range(0, 100);
            if (cal < ratio)
            {
                GameMasterAds.Instance.ShowInterstital();
            }
            _isPause = false;
        }
    }

    /// <summary>
    /// Skipped when a GiftPopup clone is already open. Any given text has its literal backslash-n
    /// pairs turned into line breaks and is written into the prefab's Text child before opening, so
    /// the new instance shows it. Null keeps the prefab's current text, which can be an earlier
    /// message.
    /// </summary>
    public void showGiftPopup(string text = null)
    {
        if ( GameObject.Find("Canvas/GiftPopup(Clone)") != null)
        {
            return;
        }

        if (text != null) {
            text = text.Replace("\\n", "\n");
            giftPopup.transform.Find("Text").GetComponent<Text>().text = text;
        }
        gameObject.GetComponent<PopupOpener>().OpenPrefab(giftPopup);
    }

    /// <summary>
    /// Same pattern as showGiftPopup, with the star count written as the prefab's text.
    /// </summary>
    public void showGiftOnlyStarPopup( int star ){
        if ( GameObject.Find("Canvas/GiftOnlyStarPopup(Clone)") != null)
        {
            return;
        }

        giftOnlyStarPopup.transform.Find("Text").GetComponent<Text>().text = star.ToString();
        gameObject.GetComponent<PopupOpener>().OpenPrefab(giftOnlyStarPopup);
    }

    /// <summary>
    /// Shows the splash that HideSplash later fades, caps the frame rate at 100 and starts music
    /// when the stored flag is 1, a key that Awake always writes if it is missing.
    /// </summary>
    public void Start()
    {
        Splash.SetActive(true);

        // limit maximum fps
        Application.targetFrameRate = 100;

        // play song if it is activate
        if( PlayerPrefs.GetInt("Game.isMusicActive") == 1){
            SoundManager.instance.PlayBackgroundMusic();
        }
    }

    // helper method to log
    public static void LOG(params string[] list)
    {
        // Numbers each argument from 1 and keeps a trailing separator: LOG("a", "b") prints
        // LOG:1:a, 2:b, .
        string log = String.Empty;

        for (int i = 0; i < list.Length; i++ )
        {
            log += ( i + 1 ) + ":" + list[ i ] + ", ";
        }

        Debug.Log("LOG:" + log);
    }

    public void sendAnalyticsEvent(string category, string action, string label = null, long value = 0){
        try{
        }catch( Exception ){
        }
    }

    public void sendAnalyticsScreen(string screen){
        try{
        }catch( Exception ){
        }
    }

    /// <summary>
    /// Relies on the Instantiate naming, prefab name plus (Clone) directly under Canvas, to refuse
    /// a second copy; the PopupOpener on this GameObject does the opening.
    /// </summary>
    public void OpenPrefab(GameObject prefab){
        if ( GameObject.Find("Canvas/" + prefab.name + "(Clone)") != null)
        {
            return;
        }

        gameObject.GetComponent<PopupOpener>().OpenPrefab(prefab);
    }

    public IEnumerator showCenterMessage(string line1, int sprite){
        // Fills the text and the sprite at index sprite of GameManager.instance.sprites, brings
        // the group to the front and slides it to (0, -700) over 0.7 seconds. After 2 seconds it
        // slides out to x 3000, then jumps to x -3000 so the next call enters from the other side.
        GameObject messageGroup = GameObject.Find("Canvas/centerMessageGroup");
        GameObject.Find("Canvas/centerMessageGroup/line1").GetComponent<Text>().text = line1;
        GameObject.Find("Canvas/centerMessageGroup/Image").GetComponent<Image>().sprite = GameManager.instance.sprites[sprite];

        messageGroup.transform.SetAsLastSibling();
        messageGroup.transform.DOLocalMove(new Vector3(0, -700, 0), 0.7f);
        yield return new WaitForSeconds(2f);
        
        GameObject.Find("Canvas/centerMessageGroup").transform.DOLocalMove(new Vector3(3000, -700, 0), 0.7f).OnComplete(() => {
            messageGroup.GetComponent<RectTransform>().anchoredPosition = new Vector3(-3000, -700, 0);
        });
    }

    public IEnumerator startDailyReward(float second){
        yield return new WaitForSeconds(second);
        gameObject.GetComponent<DailyRewardCheck>().Check();
    }

    public IEnumerator rateUsAfter( float second ){
        yield return new WaitForSeconds(second);
        gameObject.GetComponent<PopupOpener>().OpenPrefab(rateUsPrefab);
    }

    /// <summary>
    /// The text goes onto the prefab before opening; if a copy is already shown, OpenPrefab skips
    /// it and the new text does not appear.
    /// </summary>
    public void showInAppPopup(string text = "")
    {
        inAppPopup.transform.Find("infoText").GetComponent<Text>().text = text;
        instance.OpenPrefab( inAppPopup );
    }

    /// <summary>
    /// Clears the static isGameBusy flag once the delay has elapsed.
    /// </summary>
    public IEnumerator activateGame(float second){
        yield return new WaitForSeconds(second);
        isGameBusy = false;
    }

    /// <summary>
    /// Scene names are compared verbatim. Any other scene asks the Canvas, where the Mods and group
    /// screens keep their updateGoldText.
    /// </summary>
    public void updateGoldText()
    {
        Scene scene = SceneManager.GetActiveScene();
        
        if( scene.name == "Home" )
        {
            GameObject.Find("Canvas").GetComponent<HomeScene>().updateGoldText();
        }else if( scene.name == "EndslessGame" )
        {
            EndlessManager.instance.updateGoldText();
        }else if( scene.name == "GameLevel" || scene.name == "DailyGame" ){
            LevelManager.instance.updateGoldText();
        }else if( scene.name == "BonusFifteen" ){
            BonusFifteenManager.instance.updateGoldText();
        }else if( scene.name == "MakeFifteen" ){
            MakeFifteenManager.instance.updateGoldText();
        }else if( scene.name == "BonusFifteenLevel" ){
            BonusFifteenLevelManager.instance.updateGoldText();
        }else if( scene.name == "MakeFifteenLevel" ){
            MakeFifteenLevelManager.instance.updateGoldText();
        }else{
            // Scenes with no branch of their own reach the Canvas through SendMessage; with
            // DontRequireReceiver this does nothing, and raises no error, when no script there has
            // updateGoldText.
            GameObject.Find("Canvas").SendMessage("updateGoldText", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns false on the first endless game and for new users; otherwise it returns whatever
    /// checkAdSeconds gives.
    /// </summary>
    public bool checkPlayAdStatus(){    
        bool result = false;

        if( PlayerPrefs.GetInt("Game.endlessGameCount") == 1 )
        {
            return false;
        }
        
        if( checkNewUser() ){
            return false;
        }

        if (instance.checkAdSeconds()) {
            result = true;
	    }

        return result;
    }

    /// <summary>
    /// Counts the label up in roughly ten steps, one per 0.01 seconds. With _step 0 the step is
    /// (target - start) / 10 + 1, so 0 to 95 gives a step of 10. The label shows 0, 10 and so on up
    /// to 90, then the exact 95 set after the loop. The +1 keeps the step at 1 or more for gaps
    /// under 10. If startScore exceeds targetScore the loop is skipped and only the target is
    /// shown.
    /// </summary>
    public IEnumerator incrementText(Text text, int startScore, int targetScore, int _step = 0)
    {
        int step = 0;
        
        if ( _step == 0 ){
            step = (targetScore - startScore)/10 + 1;
        }else{
            step = _step;
        }
        
        for (int i = startScore; i <= targetScore; i += step)
        {
            text.text = i.ToString();

            // this sets the amount of time to pause before incrementing
            // again. Smaller numbers will increment more quickly.
            yield return new WaitForSeconds(0.01f);
        }

        text.text = targetScore.ToString();
    }

    /// <summary>
    /// Waits, then loads the scene through Transition with a 1 second argument and the current
    /// theme's A1 value.
    /// </summary>
    public IEnumerator TransitionAfter(float time, string scene)
    {
        yield return new WaitForSeconds(time);
        Transition.LoadLevel(scene, 1f, ThemeManager.theme.A1);
    }

    /// <summary>
    /// Compares the minutes since Helper.getFirstSession, truncated to int, with
    /// settings_newUserMinutes. 2879.9 minutes truncates to 2879 and counts as new; 2881 does not.
    /// </summary>
    public bool checkNewUser()
    {
        DateTime session = Helper.getFirstSession();
        int result = (int)DateTime.Now.Subtract(session).TotalMinutes;

        return ( result <= Settings.settings_newUserMinutes );
    }

	public bool checkAdSeconds()
	{
        return false;
   	}

    /// <summary>
    /// Reads the Android ID through JNI, via UnityPlayer.currentActivity's content resolver and
    /// Settings.Secure.getString, then logs in with it. CreateAccount true makes PlayFab create an
    /// account for a device it does not know yet.
    /// </summary>
    private void Login()
    {
        PlayFabSettings.TitleId = "YOUR_TITLE_ID";
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
	    AndroidJavaObject contentResolver = ca.Call<AndroidJavaObject>("getContentResolver");
	    AndroidJavaClass set = new AndroidJavaClass("android.provider.Settings$Secure");
	    string deviceId = set.CallStatic<string>("getString", contentResolver, "android_id");
        var request = new LoginWithAndroidDeviceIDRequest { TitleId = "YOUR_TITLE_ID", AndroidDevice = SystemInfo.deviceModel, AndroidDeviceId=deviceId, OS = SystemInfo.operatingSystem, CreateAccount = true };
        PlayFabClientAPI.LoginWithAndroidDeviceID(
            request
            , result => OnLoginSuccess(result), error => OnLoginFailure(error)
            );
    }

    /// <summary>
    /// Setting _isLogin is what enables SavePlayerStage.
    /// </summary>
    private void OnLoginSuccess(LoginResult result)
    {
        _isLogin = true;
        Debug.Log("Playfab login success");
    }

    private void OnLoginFailure(PlayFabError error)
    {
    }

    /// <summary>
    /// Does nothing until login has succeeded; after that it sends bestScore as the Best Score
    /// statistic and logs the outcome.
    /// </summary>
    public void SavePlayerStage(int bestScore)
    {
        if (!_isLogin) return;

        var request = new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate>
            {
                new StatisticUpdate
                {
                    StatisticName = "Best Score",
                    Value = bestScore,

                },
            }
        };
        PlayFabClientAPI.UpdatePlayerStatistics(
            request,
            result =>
            {
                Debug.Log("User statistics updated");
            },
            error =>
            {
                Debug.LogError(error.GenerateErrorReport());
            });
    }
}

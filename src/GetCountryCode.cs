/*
 * Looks up the player's country code once from a public IP geolocation JSON service and saves it
 * in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class GetCountryCode : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        int countryCodeFailureCount = PlayerPrefs.GetInt("Game.countryCodeFailureCount");
        // The request is skipped once a code has been saved, or after five failures counted across
        // launches.
        if (!(PlayerPrefs.GetInt("Game.savedCountryCode") == 1) && countryCodeFailureCount < 5)
        {
            StartCoroutine(Check());
        }
    }
    public IEnumerator Check()
    {
        WWW www = new WWW("http://ip-api.com/json");
        yield return www;
        var N = JSON.Parse(www.text); 
        // Only a parsed reply whose status is "success" is stored. Anything else counts as one
        // failure.
        if (N != null && N["status"].Value == "success")
        {
            string countryCode = N["countryCode"].Value;
            PlayerPrefs.SetInt("Game.savedCountryCode", 1);
            PlayerPrefs.SetString("CountryCode", countryCode);
        }
        else
        {
            PlayerPrefs.SetInt("Game.countryCodeFailureCount", PlayerPrefs.GetInt("Game.countryCodeFailureCount") + 1);
        }

        
    }
}

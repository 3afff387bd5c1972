/*
 * Keeps one instance across scene loads: the first becomes Instance, and any later copy destroys
 * its own GameObject.
 */
using UnityEngine;

public class GameTaskOffer : MonoBehaviour {

    public static GameTaskOffer Instance;

	void Awake () {

		if (Instance == null){
            Instance = this;
        } else if (Instance != this){
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
	}
}

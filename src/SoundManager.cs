using UnityEngine;

/// <summary>
/// This is a persistent singleton. All effects share one added AudioSource, so a new effect cuts
/// off the one that is playing.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioSource backgroundMusic;
	AudioSource soundEffects;

	public AudioClip gameOverSound; 
    public AudioClip disableBlockSound;
    public AudioClip blockClickSound;
	public AudioClip congratulationSound;
    public AudioClip bonusAnimation;
    public AudioClip magicSound;
    public AudioClip bombSound;
    public AudioClip bubbleSound;
    public AudioClip plopSound;
    public AudioClip buttonSound;
    public AudioClip countTime;

	bool backgroundMusicPlaying = false;
	
	public static SoundManager instance = null;      //Allows other scripts to call functions from SoundManager.

	// Use this for initialization
	void Awake() {

        //Check if there is already an instance of SoundManager
        if (instance == null)
            //if not, set it to this.
            instance = this;
            //If instance already exists:
        else if (instance != this)
            //Destroy this, this enforces our singleton pattern so there can only be one instance of SoundManager.
            Destroy(gameObject);
		
		//Sets this to not be destroyed when reloading scene
		DontDestroyOnLoad(gameObject);
		
		// audio source for sound effects
		soundEffects = gameObject.AddComponent<AudioSource>();
	}

	// Use this for initialization
	public void Start () {
        
        if( Settings.isMusicActive == true){          
         PlayBackgroundMusic();
		}
	}
	
	/// <summary>
	/// clipName must exactly match a public AudioClip field, for example "bombSound". For an
	/// unknown name GetField returns null and GetValue throws NullReferenceException.
	/// </summary>
	public void PlaySound(string clipName){
		AudioClip found = ((AudioClip)this.GetType().GetField(clipName).GetValue(this));
		PlaySingle(found);
	}
    public void PlayBlockClickSound()
    {
        // The stored pref decides here; SwitchController writes it along with
        // Settings.isSoundActive.
        if ( PlayerPrefs.GetInt("Game.isSoundActive") != 1)
        {
            return;
        }

        soundEffects.clip = blockClickSound;
        soundEffects.Play();        
    }

	public void PlaySingle(AudioClip clip)
	{
        if (PlayerPrefs.GetInt("Game.isSoundActive") != 1)
        {
            return;
        }

		soundEffects.clip = clip;
		soundEffects.Play();
	}
	public void StopBackgroundMusic(){
		backgroundMusicPlaying = false;
		backgroundMusic.Stop();
	}
	
	public void PlayBackgroundMusic(){
		// The flag stops a playing track from restarting when this is called again.
		if(backgroundMusicPlaying == false){
			backgroundMusic.Play();
			backgroundMusicPlaying = true;
		}
	}
}

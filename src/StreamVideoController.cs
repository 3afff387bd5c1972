/*
 * Streams a video from a URL into a RawImage. PlayVideo starts a coroutine that adds a VideoPlayer
 * and an AudioSource to this object and routes audio track 0 into that source. Once the video is
 * prepared it shows the image and plays both. PlayPause toggles both players once a video has
 * started, and Close deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections;
 
public class StreamVideoController : MonoBehaviour {
 
    public RawImage image;
    public VideoClip videoToPlay;
 
    private VideoPlayer videoPlayer;
    private VideoSource videoSource;
    private AudioSource audioSource;
 
    private bool isPaused;
    private bool isLoaded;
    
    bool firstRun = true;
 
    IEnumerator playVideo(string url)
    {
        // Clearing firstRun here is what lets PlayPause act; before the first PlayVideo it does
        // nothing, because the players do not exist yet.
        firstRun = false;

        videoPlayer = gameObject.AddComponent<VideoPlayer>();
        audioSource = gameObject.AddComponent<AudioSource>();
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;
        audioSource.Pause();
        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = url;
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);
        videoPlayer.clip = videoToPlay;
        videoPlayer.Prepare();
        // Polls once per frame until preparation is done, since the player's texture is only
        // assigned to the image after this loop.
        while (!videoPlayer.isPrepared)
        {
            //Wait until video is prepared
            yield return null;
        }
        image.gameObject.SetActive(true);
        image.color = Color.white;
        Debug.Log("Done Preparing Video");
 
        //Assign the Texture from Video to RawImage to be displayed
        image.texture = videoPlayer.texture;
 
        //Play Video
        videoPlayer.Play();
 
        //Play Sound
        audioSource.Play();
 
        Debug.Log("Playing Video");
        // Logs the whole-second position every frame while playing; pausing also ends this loop
        // and the coroutine, because isPlaying is then false.
        while (videoPlayer.isPlaying)
        {
            Debug.LogWarning("Video Time: " + Mathf.FloorToInt((float)videoPlayer.time));
            yield return null;
        }
        Debug.Log("Done Playing Video");
    }
 
    // for change video play/pause state, you should call PlayPause method from inspector
    public void PlayPause(){
        // Each call flips between pausing and resuming both the video and the audio source, with
        // isPaused tracking the current state.
        if(firstRun == false){
            if(isPaused == false){
                videoPlayer.Pause();
                audioSource.Pause();
                isPaused = true;
            }else if( isPaused == true ){
                videoPlayer.Play();
                audioSource.Play();
                isPaused = false;
            }
        }
    }

    public void PlayVideo(string url)
    {
        StartCoroutine(playVideo(url));
    }
 
    /// <summary>
    /// Requires PlayVideo to have run first, since the players are created there.
    /// </summary>
    public void Pause()
    {
        videoPlayer.Pause();
        audioSource.Pause();
        isPaused = true;
    }
    
    public void Close()
    {
        this.gameObject.SetActive(false);
    }   
}

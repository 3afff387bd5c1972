// Stands in for the Unity engine's video player (UnityEngine.Video): Prepare is immediate, Play runs for the
// clip's length on the simulated clock and then raises loopPointReached.
namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip, Url }
	public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

	public class VideoClip : Object
	{
		public double length { get; }
		public VideoClip(string name, double length) { this.name = name; this.length = length; }
	}

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public event EventHandler prepareCompleted, loopPointReached;
		public VideoSource source;
		public string url;
		public VideoClip clip;
		public bool playOnAwake = true, isLooping;
		public VideoAudioOutputMode audioOutputMode;
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public double time { get; private set; }
		public Texture texture { get; private set; }

		public void Prepare()
		{
			isPrepared = true;
			texture = new Texture { name = "VideoTexture" };
			prepareCompleted?.Invoke(this);
		}
		public void Play()
		{
			if (!isPrepared) Prepare();
			if (isPlaying) return;
			isPlaying = true;
			Host.OnFrame += Tick;
		}
		public void Pause() { isPlaying = false; Host.OnFrame -= Tick; }
		public void Stop() { Pause(); time = 0; }
		/// <summary>
		/// Both audio calls do nothing here, whereas Unity's player enables tracks and routes them
		/// to the given AudioSource.
		/// </summary>
		public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

		void Tick(float deltaTime)
		{
			if (destroyed) { Pause(); return; }
			time += deltaTime;
			if (time < (clip is not null ? clip.length : 0)) return;
			if (isLooping) time = 0; else Stop();
			loopPointReached?.Invoke(this);
		}
	}
}

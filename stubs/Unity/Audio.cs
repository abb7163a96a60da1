// Stand-in for the Unity engine: audio clips and sources (nothing is heard; what is played is kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Every PlayOneShot, in order (stand-in only).</summary>
		public List<(AudioClip clip, float volume)> OneShots = new List<(AudioClip clip, float volume)>();

		public bool loop { set { } }

		/// <summary>True after a play until Stop.</summary>
		public bool isPlaying { get; private set; }

		public void PlayDelayed(float delay)
		{
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			OneShots.Add((clip, volumeScale));
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		internal override Component CopyFor(GameObject owner)
		{
			AudioSource copy = (AudioSource)base.CopyFor(owner);
			copy.OneShots = new List<(AudioClip clip, float volume)>();
			copy.isPlaying = false;
			return copy;
		}
	}
}

/*
 * Plays the game's music and effects through two audio sources on this object. The main one
 * carries music and one-shot effects. The second carries the run sound, so stopping it leaves
 * other sounds playing. Each clip is loaded from Resources on first use and cached in its field.
 * Music also plays as a one-shot, so Update restarts it after a fixed length while the playing
 * flag stays set; StopAllMusic clears the flag.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class SOUND : MonoBehaviour {
	
	AudioSource audioSource;
	AudioSource RunAudioSource;
	
	AudioClip GameMusic;
	AudioClip MagicWand;	
	AudioClip coinSound;
	AudioClip bonusHit;
    AudioClip JumpSound;
	AudioClip BecomeGiant;
	AudioClip LeaveGiant;
	AudioClip SManTakeOff;
	AudioClip SManLand;
	AudioClip MagneticWave;
	AudioClip Hydraulic;
	AudioClip GameOverJingle;
	AudioClip BrickBreakSound;
	AudioClip RunSound;
	
	
	bool GameMusicPlaying;
	float GameMusicEndAt;
	
	float RunSoundEndAt;
	
	void Start () 
	{
	
		// Reuses an AudioSource already on the object as the main channel and adds one only if
		// missing; the run source is always a new one.
		if(this.GetComponent<AudioSource>() == null)
		{
			this.gameObject.AddComponent<AudioSource>();
		}
		
		audioSource = this.GetComponent<AudioSource>();
		RunAudioSource = this.gameObject.AddComponent<AudioSource>();
		PlayGameMusic ();
	}
	
	public void StopAllMusic()
	{
		// Clearing the flag keeps Update from restarting the music.
		GameMusicPlaying=false;
		if(audioSource != null){
			audioSource.Stop();	
		}
	}
	
	public void PauseMusic()
	{
	}
	
	
	
	public void UnPauseMusic()
	{
	}
	
	
	public void PreLoadMenuMusic()
	{
	}
	
	public void PreLoadGameMusic()
	{

		// Only loads; a clip already loaded is kept.
		if(GameMusic != null)
		{
			return;
		}
		GameMusic = Instantiate(Resources.Load("UpFloorZMusic")) as AudioClip;
		
	}
	
	public void PlayMenuTrack()
	{
	}
	
	public void PlayGameMusic()
	{
		// The flag stops repeated calls from layering a second copy of the music.
		if(!GameMusicPlaying)
		{
			if(GameMusic == null)
			{
				GameMusic = Instantiate(Resources.Load("UpFloorZMusic")) as AudioClip;
			}
			audioSource.PlayDelayed(0);
			audioSource.PlayOneShot(GameMusic, 1);
			// The track is not looped, so its end is recorded here and Update starts it again 138
			// seconds later.
			GameMusicEndAt = Time.time+138;
			GameMusicPlaying = true;
		}
	}

	
//AUDIO SOUNDS
	
	public void PlayMagicWand()
	{
		if(MagicWand == null)
		{
			MagicWand = Instantiate(Resources.Load("MagicWand")) as AudioClip;
		}
		audioSource.PlayOneShot(MagicWand, 1.5f);
	}
	
	public void PlayGameOverJingle()
	{
		// Stopping first clears the music flag, so the track is not restarted under or after the
		// jingle.
		StopAllMusic();
	
		if(GameOverJingle == null)
		{
			GameOverJingle = Instantiate(Resources.Load("GameOverJingle")) as AudioClip;
		}
		audioSource.PlayOneShot(GameOverJingle,1.5f);
	}

//AUDIO SOUNDS
	public void PlayBonusHitSound()
	{
		if(bonusHit == null)
		{
			
			bonusHit = Instantiate(Resources.Load("bonusHit2")) as AudioClip;
		}
		
		float min = 0.8f;
		float max = 1.0f;
		// A random volume between 0.8 and 1 varies repeated hits.
		float rangeSound = UnityEngine.Random.Range(min, max);
		
		audioSource.PlayOneShot(bonusHit,rangeSound);

	}
	
	public void PlayCoinSound()
	{
		if(coinSound == null)
		{
			coinSound = Instantiate(Resources.Load("coinSound")) as AudioClip;
		}
	
		float min = 0.8f;
		float max = 1.0f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(coinSound,rangeSound);
	}
	
	public void PlayJumpSound()
	{
		if(JumpSound == null)
		{
			JumpSound = Instantiate(Resources.Load("JumpBreath")) as AudioClip;
		}
		
		float min = 0.5f;
		float max = 0.7f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(JumpSound,rangeSound);
	}
	
	public void PlayBecomeGiant()
	{
		if(BecomeGiant == null)
		{
			BecomeGiant = Instantiate(Resources.Load("BecomeGiant")) as AudioClip;
		}
		
		float min = 0.5f;
		float max = 0.7f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(BecomeGiant,rangeSound);
	}
	
	public void PlayLeaveGiant()
	{
		if(LeaveGiant == null)
		{
			LeaveGiant = Instantiate(Resources.Load("LeaveGiant")) as AudioClip;
		}
		
		float min = 0.5f;
		float max = 0.7f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(LeaveGiant,rangeSound);
	}
	
	public void PlaySManTakeOff()
	{
		if(SManTakeOff == null)
		{
			SManTakeOff = Instantiate(Resources.Load("SManTakeOff")) as AudioClip;
		}
		
		float min = 0.5f;
		float max = 0.7f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(SManTakeOff,rangeSound);
	}
	
	public void PlaySManLand()
	{
		if(SManLand == null)
		{
			SManLand = Instantiate(Resources.Load("SManLand")) as AudioClip;
		}
		
		float min = 0.5f;
		float max = 0.7f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(SManLand,rangeSound);
		
	}
	
	public void PlayMagneticWave()
	{
		if(MagneticWave == null)
		{
			MagneticWave = Instantiate(Resources.Load("MagneticWave")) as AudioClip;
		}
		
		audioSource.PlayOneShot(MagneticWave,1);
	}
	
	public void PlayHydraulicSound(float Dist)
	{
		// Plays only while the in-game interface is shown.
		if(Singleton<GameRoot>.Instance.GUI.InGameInterfaceActive)
		{
			if(Hydraulic == null)
			{
				Hydraulic = Instantiate(Resources.Load("Hydraulic")) as AudioClip;
			}
			float vol =0;
			// Volume falls linearly from 1 at distance 0.3 to 0 at distance 5; a distance of 2.65
			// gives 1 - 2.35/4.7 = 0.5.
			if(Dist <= 0.3f)
			{
				vol = 1;
	
			}
			else if(Dist >= 5f)
			{
				vol = 0;
			}
			else
			{
				vol = 1- ((Dist-0.3f)/4.7f);
			}
			audioSource.PlayOneShot(Hydraulic,vol);
			
		}
	}
	
	
	public void PlayBrickBreakSound()
	{
		if(BrickBreakSound == null)
		{
			BrickBreakSound = Instantiate(Resources.Load("BrickBreak")) as AudioClip;
		}
		float min = 0.7f;
		float max = 1f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		audioSource.PlayOneShot(BrickBreakSound,rangeSound);
	}
	
	public void PlayRunSound()
	{
		if(RunSound == null)
		{
			RunSound = Instantiate(Resources.Load("run")) as AudioClip;
		}
		
		float min = 0.8f;
		float max = 0.9f;
		float rangeSound = UnityEngine.Random.Range(min, max);
		
		RunAudioSource.loop = true;
		RunAudioSource.PlayOneShot(RunSound, rangeSound);
		// Marks the run sound as finished 0.604 seconds after it starts.
		RunSoundEndAt = Time.time+0.604f;
	}
	
	public void PauseRunSound()
	{
		if(RunAudioSource != null){
			RunAudioSource.Stop();	
		}
	}
	
	public void ResumeRunSound()
	{
		// Replays only once that time has passed or the run source is silent, so calling this
		// every frame does not stack copies.
		if(Time.time > RunSoundEndAt || !RunAudioSource.isPlaying)
			PlayRunSound();
	}
	
	void Update () 
	{
		// Restarts the music once its recorded end has passed; the flag is cleared first so
		// PlayGameMusic does not skip.
		if(GameMusicPlaying && GameMusicEndAt<Time.time)
		{
			GameMusicPlaying=false;
			PlayGameMusic();
		}
	}
}

/*
 * Plays the player's music and effects through several AudioSources: an ambient track, a monster
 * theme that is swapped in and later faded out, one-shot effects, and random voices placed behind
 * the player at random intervals. One static instance is reachable through Instance, and a newer
 * instance destroys the older one's object. EventManager and LinearMonsterTrigger events change
 * the music on death, on reaching the final corridor and on reading a note, and trigger screamer
 * and monster one-shots. CurrentSource tracks which music source is playing so these handlers can
 * stop it.
 */
using UnityEngine;

public class PlayerAudioSystem : MonoBehaviour
{
	public AudioSource AmbientSource;
	public AudioSource MonsterThemeSource;
	public AudioSource CurrentSource;

	public AudioSource OneShotesSource;

	/// <summary>
	/// X and y are the shortest and longest number of seconds between behind-player voices.
	/// </summary>
	public Vector2 BehindPlayerSoundsFrequency;
	public Vector2 OneShotsSoundsFrequency;
	public float DistancePlayBehindPlayerSounds;

	private AudioClip ambientTheme;
	private AudioClip monsterStartSound;
	private AudioClip monsterTheme;
	private AudioClip pickupClip;
	private AudioClip[] oneShots;
	private AudioClip[] behindPlayerSounds;
	private AudioClip[] monsterStartVoiceSounds;

	private AudioClip deathClip;

	private static PlayerAudioSystem instance = null;

	private float timeToNextBehindPlayerSound;
	private float timerBehindPlayerSound;
	private byte  indexNumberOfStartMonsterVoice;

	private bool isPlayerEnteredFinalCorridor;
	private AudioClip finalCorridorTheme;

	private AudioClip  oneShotSoundForLinearMonster;

	public static PlayerAudioSystem Instance => instance;

	private void Awake()
	{
		// When a second instance wakes, the old one's whole GameObject is destroyed and this one
		// takes over Instance.
		if(instance != null)
		{
			Destroy(instance.gameObject);
		}

		instance = this;
		
		LoadMusicAndSounds();
		
		AmbientSource.clip = ambientTheme;
		SetTimeToNextBehindPlayerSound();
	
		EventManager.PlayerDeath += OnPlayerDeath;
		EventManager.PlayerEnteredFinalRoomCorridor += OnPlayerEnteredFinalRoomCorridor;
		LinearMonsterTrigger.LinearMonsterTriggerActivated += PlayLinearMonsterTriggerActivationSound;
		EventManager.PlayerHadSeenNote += OnPlayerSeenNote;
		EventManager.ScreamerOneShotRequest += PlayOneShotScreamerSound;
	}

	private void OnPlayerSeenNote()
	{
		CurrentSource.Stop();
	}

	private void PlayLinearMonsterTriggerActivationSound()
	{
		PlayOneShot(oneShotSoundForLinearMonster, 0.5f, 1f);
	}

	private void OnPlayerEnteredFinalRoomCorridor()
	{
		isPlayerEnteredFinalCorridor = true;
		
		CurrentSource.Stop();

		CurrentSource.clip = finalCorridorTheme;
		CurrentSource.volume = 0.75f;
		CurrentSource.Play();
	}

	private void OnDestroy()
	{
		EventManager.PlayerDeath 					 -= OnPlayerDeath;
		EventManager.PlayerEnteredFinalRoomCorridor  -= OnPlayerEnteredFinalRoomCorridor;
		LinearMonsterTrigger.LinearMonsterTriggerActivated -= PlayLinearMonsterTriggerActivationSound;
		EventManager.PlayerHadSeenNote 				 -= OnPlayerSeenNote;
		EventManager.ScreamerOneShotRequest 		 -= PlayOneShotScreamerSound;
	}

	void Start () 
	{
		AmbientSource.Play();
		// CurrentSource is assigned here in Start, so handlers that call CurrentSource.Stop rely
		// on Start having run.
		CurrentSource = AmbientSource;
	}

	void Update()
	{
		// Once the final corridor is entered, behind-player voices stop for good.
		if(isPlayerEnteredFinalCorridor) return;

		CheckForPlayBehindPlayerSound();
  	}

	private void LoadMusicAndSounds()
	{
		oneShotSoundForLinearMonster = Resources.Load<AudioClip>("Audio/Sounds/random_oneshotes/slayclaw_1");
		finalCorridorTheme           = Resources.Load<AudioClip>("Audio/Music/final_theme");

		deathClip 				     = Resources.Load<AudioClip>("Audio/Sounds/death");
		pickupClip                   = Resources.Load<AudioClip>("Audio/Sounds/Interaction_sounds/sound_pickup");

		ambientTheme 		         = Resources.Load<AudioClip> ("Audio/Music/ambient_02");
		monsterStartSound 	         = Resources.Load<AudioClip> ("Audio/Music/Monster/monster_intro");
		monsterTheme 		         = Resources.Load<AudioClip> ("Audio/Music/Monster/monster_track");
		oneShots                     = Resources.LoadAll<AudioClip> ("Audio/Sounds/random_oneshotes");
		behindPlayerSounds 	         = Resources.LoadAll<AudioClip> ("Audio/Sounds/voice_back");
		monsterStartVoiceSounds      = Resources.LoadAll<AudioClip> ("Audio/Sounds/woman_laught");
	}
		
	public void PlayPickUpSound()
	{
		if(pickupClip == null) return;

		PlayOneShot(pickupClip);
	}
	
	public void PlayOneShot(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		if(clip == null) return;
		
		// Pitch is set on the shared OneShotesSource, so each call passes its own value, which
		// defaults to 1.
		OneShotesSource.pitch = pitch;
		OneShotesSource.PlayOneShot(clip, volume);
	}

	private void OnPlayerDeath()
	{
		CurrentSource.Stop();
		OneShotesSource.PlayOneShot(deathClip);
	}

	public void FromMainToMonsterTheme()
	{
		// A fade back to the main theme may still be running and would silence the new monster
		// music, so it is stopped by name first.
		StopCoroutine("FromMonsterToMainThemeCoroutine");
		StartCoroutine(FromMainToMonsterThemeCoroutine());
	}

	private System.Collections.IEnumerator FromMainToMonsterThemeCoroutine()
	{
		AmbientSource.Stop();

		MonsterThemeSource.volume = 0.85f;
		MonsterThemeSource.loop = false;
		MonsterThemeSource.clip = monsterStartSound;
		MonsterThemeSource.Play();
		CurrentSource = MonsterThemeSource;

		// The intro plays once without looping; after 1.18 s the same source switches to the
		// looping monster track.
		yield return new WaitForSeconds(1.18f);
		MonsterThemeSource.clip    = monsterTheme;
		MonsterThemeSource.loop = true;
		MonsterThemeSource.Play();		
	}
	
	public void PlaySoundVoiceMonster()
	{
		if(monsterStartVoiceSounds == null || monsterStartVoiceSounds.Length < 1) return;

		// The post-increment takes the current index and advances the counter; once the index
		// passes the last clip, both are set back to 0 and the sequence restarts.
		byte currentIndex = indexNumberOfStartMonsterVoice++;
		if(currentIndex >= monsterStartVoiceSounds.Length)
		{
			indexNumberOfStartMonsterVoice = 0;
			currentIndex = 0;
		}
		
		AudioClip  currentClip = monsterStartVoiceSounds[currentIndex];
		PlayOneShot(currentClip, Random.Range(0.8f, 0.9f));
	}

	public void FromMonsterToMainTheme()
	{
		// Started by name so FromMainToMonsterTheme can stop it with StopCoroutine(string).
		StartCoroutine("FromMonsterToMainThemeCoroutine");
	}


	private System.Collections.IEnumerator FromMonsterToMainThemeCoroutine()
	{
		AmbientSource.Play();
		CurrentSource = AmbientSource;

		float currentTime = 0f, 
			  interpolationTime = 3f,
			  monsterThemeVolume = MonsterThemeSource.volume;
			  
		// Fades the monster source linearly to 0 over 3 s; starting from 0.85 it is about 0.425 at
		// 1.5 s. The line after the loop forces exactly 0.
		while(currentTime < interpolationTime)
		{
			float t = currentTime / interpolationTime;

			MonsterThemeSource.volume = Mathf.Lerp(monsterThemeVolume, 0f, t);

			currentTime += Time.deltaTime;
			yield return null;
		}

		MonsterThemeSource.volume = 0f;
	}

	private void CheckForPlayBehindPlayerSound()
	{
		timerBehindPlayerSound += Time.deltaTime;

		if(timerBehindPlayerSound < timeToNextBehindPlayerSound)
		{
			return;
		}
		
		AudioClip clip = behindPlayerSounds[Random.Range(0, behindPlayerSounds.Length)];

		// The point lies DistancePlayBehindPlayerSounds units behind this object in its local
		// space, and PlayClipAtPoint creates a temporary source there, so the voice is heard from
		// that spot.
		Vector3 clipPosition = transform.TransformPoint(new Vector3(0f, 0f, -DistancePlayBehindPlayerSounds));
			
		if(clip != null)
		{
			AudioSource.PlayClipAtPoint(clip, clipPosition);
		}

		// The timer is reset and a new interval is drawn whether or not a clip was found.
		timerBehindPlayerSound = 0f;

		SetTimeToNextBehindPlayerSound();	
	}

	private void PlayOneShotScreamerSound()
	{
		AudioClip clip = oneShots[Random.Range(0, oneShots.Length)];
		PlayOneShot(clip, Random.Range(0.3f, 0.4f));
	} 

	private void SetTimeToNextBehindPlayerSound()
	{
		timeToNextBehindPlayerSound = Random.Range(BehindPlayerSoundsFrequency.x, BehindPlayerSoundsFrequency.y);
	}
}

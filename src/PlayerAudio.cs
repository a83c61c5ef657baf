/*
 * Owns the player's sounds. Awake spawns five child AudioSources from one prefab, each with its
 * own clip, plus a reverb zone that starts disabled. While the component is enabled, Player's
 * static Fire and FireStopp events start the minigun loop and switch it to its echo tail. Lock
 * beeps need StartLock first; PlayMissileBeeb is then called each frame, and ResetLock clears the
 * flag and counters.
 */
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    int fingerId;
    public GameObject audioPrefab;
    public GameObject reverbZonePrefab;
    public AudioClip gunSoundClip;
    AudioSource gunSound;
    AudioSource gunEco;
    public AudioClip gunEcoClip;

    [Header("ROCKET SOUND")]
    AudioSource rocketSound;
    public AudioClip rocketSoundClip;
    AudioSource rocketThoompSound;
    public AudioClip rocketThoompSoundClip;
    AudioSource missleBeebSource;
    public AudioClip missleBeebSourceClip;

    float beebTime;
    float currentTime;
    float nextBeebTime;
    bool isLocking = false;
    private GameObject reverbZone;

    void Awake()
    {
        // audioPrefab must carry an AudioSource, or GetComponent returns null and setting clip
        // throws.
        GameObject gunSoundObject = Instantiate(audioPrefab, transform);
        gunSoundObject.name = "Gun Sound";
        gunSound = gunSoundObject.GetComponent<AudioSource>();
        gunSound.clip = gunSoundClip;

        GameObject gunEcoObject = Instantiate(audioPrefab, transform);
        gunEcoObject.name = "Gun Eco";
        gunEco = gunEcoObject.GetComponent<AudioSource>();
        gunEco.clip = gunEcoClip;

        GameObject rocketSoundObject = Instantiate(audioPrefab, transform);
        rocketSoundObject.name = "Rocket Sound";
        rocketSound = rocketSoundObject.GetComponent<AudioSource>();
        rocketSound.clip = rocketSoundClip;

        GameObject rocketThoompSoundObject = Instantiate(audioPrefab, transform);
        rocketThoompSoundObject.name = "Rocket Thoomp Sound";
        rocketThoompSound = rocketThoompSoundObject.GetComponent<AudioSource>();
        rocketThoompSound.clip = rocketThoompSoundClip;

        GameObject missleBeebObject = Instantiate(audioPrefab, transform);
        missleBeebObject.name = "Missle Beeb Source";
        missleBeebSource = missleBeebObject.GetComponent<AudioSource>();
        missleBeebSource.clip = missleBeebSourceClip;

        reverbZone = Instantiate(reverbZonePrefab, transform);
        reverbZone.SetActive(false);
    }
    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled object stops reacting to
        // Player's static events.
        Player.Fire += MinigunSound;
        Player.FireStopp += MinigunEco;
    }
    public void MinigunSound()
    {
        // Fire is raised on every call, and the isPlaying check keeps those repeats from
        // restarting the clip.
        if (gunSound != null && !gunSound.isPlaying)
        {
            gunSound.Play();
        }
    }
    public void MinigunEco()
    {
        if (gunEco != null)
        {

            // Stops the loop before the echo plays and clears Inputp's static leftFingerStop flag.
            gunSound.Stop();
            gunEco.Play();
            Inputp.leftFingerStop = false;
        }
    }
    public void OnBarellSound()
    {
        if (gunSound != null)
        {
            gunSound.Play();
        }
    }

    public void PlayRocketSound(bool coldLoanch, float coldLoanchTimer)
    {
        if (coldLoanch)
        {
            rocketThoompSound.Play();
            // In a cold launch, the thump plays now and the motor sound starts coldLoanchTimer
            // seconds later.
            rocketSound.PlayDelayed(coldLoanchTimer);

        }
        else
        {
            rocketSound.Play();
        }
    }
    /// <summary>
    /// Example with lockTime 3 and interval 0.5: a beep plays at the first call and then each time
    /// 0.5 s has passed. currentTime grows only on frames that call this method. Once it reaches 3,
    /// the clip replays whenever it finishes.
    /// </summary>
    public void PlayMissileBeeb(float lockTime,float timeBetwenBeebs)
    {
        if (isLocking)
        {
            if (currentTime < lockTime)
            {
                currentTime += Time.deltaTime;

                if (Time.time >= nextBeebTime)
                {
                    missleBeebSource.Play();
                    nextBeebTime = Time.time + timeBetwenBeebs;
                }
            }
            if(currentTime >= lockTime)
            {
                if (!missleBeebSource.isPlaying) { missleBeebSource.Play(); }
                
            }

        }
    }
    public void StartLock()
    {
        isLocking = true;
    }
    public void ResetLock()
    {
        isLocking = false;
        currentTime = 0;
        nextBeebTime = 0;
    }
    void OnDisable()
    {
        Player.Fire -= MinigunSound;
        Player.FireStopp -= MinigunEco;
    }
    public void ActivateReverbZone()
    {
        reverbZone.SetActive(true);
        // The echo is muted while the reverb zone is active; DeactivateReverbZone sets volume back
        // to 1.
        gunEco.volume = 0;
    }

    public void DeactivateReverbZone()
    {
        reverbZone.SetActive(false);
        gunEco.volume = 1;
    }
}

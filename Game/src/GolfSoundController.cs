/*
 * Selects and plays golf sounds: swing clips chosen by club type and shot quality, random terrain
 * clips on landing, a delayed score clip, and club-swap, runner-start and ball-in-hole clips. The
 * float PlayClubSound turns a signed accuracy into a Shot and passes it to the Shot overload. That
 * overload either defers to a ClubSoundController on the club or routes to one per-club method.
 * Every clip held here except ball-in-hole plays on the inherited audioSource, so each new one
 * replaces whatever that source is playing.
 */
using System;
using System.Collections;
using TelreRex.Data;
using UnityEngine;
using Random = UnityEngine.Random;

public class GolfSoundController : SoundController
{
    /// <summary>
    /// Quality of a swing. The float overload of PlayClubSound maps misses at or beyond the good
    /// margin to Slice when positive and to Hook when negative.
    /// </summary>
    public enum Shot
    {
        Perfect,
        Good,
        Slice,
        Hook
    }

    /// <summary>
    /// Hole result passed to PlayScoreSound, which maps each member to one serialized clip and
    /// throws for any value outside these six.
    /// </summary>
    public enum Score
    {
        HoleInOne,
        Albatross,
        Eagle,
        Birdie,
        Par,
        Bogey
    }

    [Header("Default Club Sounds")] public AudioClip clubSwap;

    /// <summary>
    /// Each club type has four clips, one per Shot. A clip left unassigned makes that shot silent
    /// for that club, with no warning.
    /// </summary>
    [SerializeField, Header("Driver Sounds")]
    private AudioClip driverPerfect;

    [SerializeField] private AudioClip driverGood;
    [SerializeField] private AudioClip driverSlice;
    [SerializeField] private AudioClip driverHook;


    [SerializeField, Header("Wood Sounds")]
    private AudioClip woodPerfect;

    [SerializeField] private AudioClip woodGood;
    [SerializeField] private AudioClip woodSlice;
    [SerializeField] private AudioClip woodHook;


    [SerializeField, Header("Iron Sounds")]
    private AudioClip ironPerfect;

    [SerializeField] private AudioClip ironGood;
    [SerializeField] private AudioClip ironSlice;
    [SerializeField] private AudioClip ironHook;


    [SerializeField, Header("Wedge Sounds")]
    private AudioClip wedgePerfect;

    [SerializeField] private AudioClip wedgeGood;
    [SerializeField] private AudioClip wedgeSlice;
    [SerializeField] private AudioClip wedgeHook;


    [SerializeField, Header("Putter Sounds")]
    private AudioClip putterPerfect;

    [SerializeField] private AudioClip putterGood;
    [SerializeField] private AudioClip putterSlice;
    [SerializeField] private AudioClip putterHook;


    [SerializeField, Header("Ninja Iron Sounds")]
    private AudioClip ninjaIronPerfect;

    [SerializeField] private AudioClip ninjaIronGood;
    [SerializeField] private AudioClip ninjaIronSlice;
    [SerializeField] private AudioClip ninjaIronHook;


    /// <summary>
    /// Each terrain has a pool of clips, and one is picked at random per hit. An empty pool plays
    /// nothing.
    /// </summary>
    [Header("Terrain Sounds")] public AudioClip[] fairwaySound;
    public AudioClip[] roughSound;
    public AudioClip[] greenSound;
    public AudioClip[] sandSound;
    public AudioClip[] mushroomSound;
    public AudioClip[] bridgeSound;
    public AudioClip[] waterSound;

    [Header("Course Sounds")] public AudioClip runnerStart;

    [SerializeField, Header("Score Sounds")]
    private AudioClip holeInOneSound;

    [SerializeField] private AudioClip albatrossSound;
    [SerializeField] private AudioClip eagleSound;
    [SerializeField] private AudioClip birdieSound;
    [SerializeField] private AudioClip parSound;
    [SerializeField] private AudioClip bogeySound;

    /// <summary>
    /// Seconds PlayScoreSound waits before playing the score clip. The Inspector limits it to 0–5.
    /// </summary>
    [Range(0, 5), SerializeField] private float soundDelay;


    [SerializeField, Header("Ball in Hole")]
    private AudioClip ballInHoleSound;
    /// <summary>
    /// Separate source, created on the first PlayBallInHole. That sound neither cuts off clips on
    /// the shared audioSource nor is cut off by them, and it does not block PlayTerrainHit.
    /// </summary>
    private AudioSource _ballInHoleSource;
    
    
    /// <summary>
    /// Accuracy bands used by the float PlayClubSound. An absolute value under 0.07 is Perfect, and
    /// one under 0.14 is Good.
    /// </summary>
    private readonly float _perfectMargin = 0.07f;
    private readonly float _goodMargin = 0.14f;

    public void PlayClubSwap()
    {
        // Can run before audioSource exists, for example before Start. It first reuses an
        // AudioSource already on the object and adds a new one only when there is none.
        if (!audioSource)
        {
            if (GetComponent<AudioSource>())
            {
                audioSource = GetComponent<AudioSource>();
            }
            else
            {
                AssignAudioSource();
            }
        }

        // An unassigned clip leaves the swap silent, but audioSource has still been set up by this
        // point.
        if (!clubSwap)
        {
            return;
        }

        audioSource.clip = clubSwap;
        audioSource.Play();
    }

    public void PlayClubSound(GameObject club, GolfClub golfClub, Shot shot)
    {
        // A club carrying its own ClubSoundController takes over entirely. The method returns here
        // even when that controller has no sound, so the per-club clips below are never used for
        // such a club.
        ClubSoundController clubSound = club.GetComponent<ClubSoundController>();
        if (clubSound)
        {
            if (clubSound.HasSound())
            {
                clubSound.PlaySwing();
            }

            return;
        }

        // A ClubType with no case here plays nothing.
        switch (golfClub.ClubType)
        {
            case ClubType.Driver:
                PlayDriverSound(shot);
                break;

            case ClubType.Wood:
                PlayWoodSound(shot);
                break;

            case ClubType.Iron:
                PlayIronSound(shot);
                break;

            case ClubType.NinjaIron:
                PlayNinjaIronSound(shot);
                break;

            case ClubType.Wedge:
                PlayWedgeSound(shot);
                break;

            case ClubType.Putter:
                PlayPutterSound(shot);
                break;
        }
    }

    public void PlayClubSound(GameObject club, GolfClub golfClub, float shotAccuracy)
    {
        // Worked bands: 0.05 is Perfect and -0.10 is Good. Exactly 0.07 is Good because the tests
        // are strict. 0.14 or more is Slice, and -0.14 or less is Hook. A NaN accuracy passes none
        // of these tests, so no sound plays.
        if (Mathf.Abs(shotAccuracy) < _perfectMargin)
        {
            PlayClubSound(club, golfClub, Shot.Perfect);
        }
        else if (Mathf.Abs(shotAccuracy) < _goodMargin)
        {
            PlayClubSound(club, golfClub, Shot.Good);
        }
        else if (shotAccuracy > 0)
        {
            PlayClubSound(club, golfClub, Shot.Slice);
        }
        else if (shotAccuracy < 0)
        {
            PlayClubSound(club, golfClub, Shot.Hook);
        }
    }

    /// <summary>
    /// Picks the driver clip for the shot and plays it on the shared source, replacing any clip
    /// already playing. The other per-club methods below follow the same pattern, each with its own
    /// four clips.
    /// </summary>
    private void PlayDriverSound(Shot shot)
    {
        AudioClip clip = null;

        switch (shot)
        {
            case Shot.Good:
                clip = driverGood;
                break;
            case Shot.Hook:
                clip = driverHook;
                break;
            case Shot.Slice:
                clip = driverSlice;
                break;
            case Shot.Perfect:
                clip = driverPerfect;
                break;
            // Reached only for a Shot value outside the four named members, such as a cast
            // integer. It logs a warning, then the null clip makes the method return below.
            default:
                Debug.LogWarning("Sound is missing for Driver: " + shot);
                break;
        }

        if (clip == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayWoodSound(Shot shot)
    {
        AudioClip clip = null;
        switch (shot)
        {
            case Shot.Good:
                clip = woodGood;
                break;
            case Shot.Hook:
                clip = woodHook;
                break;
            case Shot.Slice:
                clip = woodSlice;
                break;
            case Shot.Perfect:
                clip = woodPerfect;
                break;
            default:
                Debug.LogWarning("Sound is missing for Wood: " + shot);
                break;
        }

        if (clip == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayIronSound(Shot shot)
    {
        AudioClip clip = null;
        switch (shot)
        {
            case Shot.Good:
                clip = ironGood;
                break;
            case Shot.Hook:
                clip = ironHook;
                break;
            case Shot.Slice:
                clip = ironSlice;
                break;
            case Shot.Perfect:
                clip = ironPerfect;
                break;
            default:
                Debug.LogWarning("Sound is missing for Iron: " + shot);
                break;
        }

        if (clip == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayNinjaIronSound(Shot shot)
    {
        AudioClip clip = null;
        switch (shot)
        {
            case Shot.Good:
                clip = ninjaIronGood;
                break;
            case Shot.Hook:
                clip = ninjaIronHook;
                break;
            case Shot.Slice:
                clip = ninjaIronSlice;
                break;
            case Shot.Perfect:
                clip = ninjaIronPerfect;
                break;
            default:
                Debug.LogWarning("Sound is missing for Ninja Iron: " + shot);
                break;
        }

        if (clip == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayWedgeSound(Shot shot)
    {
        AudioClip clip = null;
        switch (shot)
        {
            case Shot.Good:
                clip = wedgeGood;
                break;
            case Shot.Hook:
                clip = wedgeHook;
                break;
            case Shot.Slice:
                clip = wedgeSlice;
                break;
            case Shot.Perfect:
                clip = wedgePerfect;
                break;
            default:
                Debug.LogWarning("Sound is missing for Wedge: " + shot);
                break;
        }

        if (clip == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayPutterSound(Shot shot)
    {
        AudioClip clip = null;
        switch (shot)
        {
            case Shot.Good:
                clip = putterGood;
                break;
            case Shot.Hook:
                clip = putterHook;
                break;
            case Shot.Slice:
                clip = putterSlice;
                break;
            case Shot.Perfect:
                clip = putterPerfect;
                break;
            default:
                Debug.LogWarning("Sound is missing for Putter: " + shot);
                break;
        }

        if (clip == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// Plays on the shared source, so it cuts off any swing or terrain clip still playing.
    /// </summary>
    public void PlayRunnerStart()
    {
        if (!runnerStart)
        {
            return;
        }

        audioSource.clip = runnerStart;
        audioSource.Play();
    }

    public void PlayTerrainHit(GolfTerrain.TerrainType terrain)
    {
        // A landing clip never interrupts the shared source. While a swing, score or earlier
        // terrain clip is still playing, further hits are dropped rather than queued.
        if (audioSource.isPlaying)
        {
            return;
        }

        // TEE reuses the fairway pool, and both ROUGH and DEEP_ROUGH use the rough pool. OB goes
        // to an empty method and stays silent. A terrain type with no case here plays nothing.
        switch (terrain)
        {
            case GolfTerrain.TerrainType.FAIRWAY:
                PlayFairwayHit();
                break;
            case GolfTerrain.TerrainType.GREEN:
                PlayGreenHit();
                break;
            case GolfTerrain.TerrainType.ROUGH:
                PlayRoughtHit();
                break;
            case GolfTerrain.TerrainType.DEEP_ROUGH:
                PlayRoughtHit();
                break;
            case GolfTerrain.TerrainType.SAND:
                PlaySandHit();
                break;
            case GolfTerrain.TerrainType.TEE:
                PlayFairwayHit();
                break;
            case GolfTerrain.TerrainType.MUSHROOM:
                PlayMushroomHit();
                break;
            case GolfTerrain.TerrainType.OB:
                PlayOBHit();
                break;
            case GolfTerrain.TerrainType.WATER:
                PlayWaterHit();
                break;
            case GolfTerrain.TerrainType.BRIDGE:
                PlayBridgeHit();
                break;
        }
    }

    private void PlayFairwayHit()
    {
        // Guards the random pick, because Random.Range(0, 0) yields index 0, which is past the end
        // of an empty array. The int overload excludes its upper bound, so with 3 clips the index
        // is 0, 1 or 2. The other terrain methods below do the same with their own pools.
        if (fairwaySound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, fairwaySound.Length);
        AudioClip clip = fairwaySound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayGreenHit()
    {
        if (greenSound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, greenSound.Length);
        AudioClip clip = greenSound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayRoughtHit()
    {
        if (roughSound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, roughSound.Length);
        AudioClip clip = roughSound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlaySandHit()
    {
        if (sandSound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, sandSound.Length);
        AudioClip clip = sandSound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayMushroomHit()
    {
        if (mushroomSound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, mushroomSound.Length);
        AudioClip clip = mushroomSound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayWaterHit()
    {
        if (waterSound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, waterSound.Length);
        AudioClip clip = waterSound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayBridgeHit()
    {
        if (bridgeSound.Length == 0)
        {
            return;
        }

        int index = Random.Range(0, bridgeSound.Length);
        AudioClip clip = bridgeSound[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void PlayOBHit()
    {
    }
    
    public void PlayScoreSound(Score score)
    {
        AudioClip clip = null;
        switch (score)
        {
            case Score.Par:
                clip = parSound;
                break;
            case Score.Eagle:
                clip = eagleSound;
                break;
            case Score.Birdie:
                clip = birdieSound;
                break;
            case Score.Bogey:
                clip = bogeySound;
                break;
            case Score.Albatross:
                clip = albatrossSound;
                break;
            case Score.HoleInOne:
                clip = holeInOneSound;
                break;
            default:
                // Only a value outside the six Score members reaches this. The exception is thrown
                // before any coroutine starts.
                throw new ArgumentOutOfRangeException(nameof(score), score, null);
        }

        // Each call starts its own delayed coroutine, so two scores within soundDelay both play,
        // the later one replacing the earlier on the shared source. The coroutines stop if this
        // object is deactivated or destroyed before the delay ends.
        StartCoroutine(DelayScoreSound(clip, soundDelay));
    }

    private IEnumerator DelayScoreSound(AudioClip sound, float seconds)
    {
        // audioSource is read after the wait. The clip goes to whatever source is assigned at that
        // moment and cuts off anything it is playing.
        yield return new WaitForSeconds(seconds);

        audioSource.clip = sound;
        audioSource.Play();
    }

    public void PlayBallInHole()
    {
        // Created once and reused afterwards. loop and playOnAwake are set only at creation.
        if (!_ballInHoleSource)
        {
            _ballInHoleSource = gameObject.AddComponent<AudioSource>();
            _ballInHoleSource.loop = false;
            _ballInHoleSource.playOnAwake = false;
        }

        // Reassigned on every call, so a change to ballInHoleSound takes effect on the next play.
        _ballInHoleSource.clip = ballInHoleSound;

        _ballInHoleSource.Play();
    }
}

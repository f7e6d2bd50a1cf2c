/*
 * Keeps one audio manager alive across scene loads and drives background music and sound effects
 * from the saved settings. Music plays on one source that fades out and in through coroutines. A
 * flag makes each fade-in wait until the current fade-out has finished, and battle music shuffles
 * through a list without repeats until the list is used up. Effects are chosen from enum or skill
 * values, either as inspector clips or by name from clip dictionaries built by LoadSfxFromBundle.
 * All of them go through PlaySfx, which reuses the shared UI source or adds extra sources. Short
 * flags, cleared by Invoke, stop some effects from starting twice at the same moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Members read all_GameSettings.GameSettings directly, so that settings object must exist before
/// Start and before any play or toggle call.
/// </summary>
public class all_SoundController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake by the first instance to wake. A later instance destroys its own GameObject, so
    /// this property is the one reference callers should use.
    /// </summary>
    public static all_SoundController SoundController { get; private set; }
    /// <summary>
    /// Appended to each clip name passed to GetClip, because the dictionary keys come from each
    /// asset's ToString(). For example, a clip named Discard is stored under "Discard
    /// (UnityEngine.AudioClip)".
    /// </summary>
    private const string audioExtension = " (UnityEngine.AudioClip)";

    void Awake()
    {
        if (SoundController != null && SoundController != this)
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs for
            // this duplicate.
            Destroy(this.gameObject);
        }
        else
        {
            SoundController = this;
            // Keeps the controller, its sources and any temp sources later added to this
            // GameObject alive through scene loads.
            DontDestroyOnLoad(this.gameObject);
        }
        // Each time the scene is about to change, the handler stops every coroutine this component
        // started. That cuts short any fade, music change, battle playlist or pending temp-source
        // cleanup.
        all_SceneController.OnSceneWillChange += OnSceneWillChange;
    }

    private void OnSceneWillChange()
    {
        // Temp sources already created keep playing. Their cleanup coroutine ends here, so they
        // are removed by the next RemoveTempSfxSourceIE pass, which sweeps every entry that has
        // stopped playing.
        StopAllCoroutines();
    }

    /// <summary>
    /// Single source for all background music; every fade, clip change and the battle playlist act
    /// on it.
    /// </summary>
    public AudioSource gameMusicSource;
    /// <summary>
    /// Shared source for one-shot effects. PlaySfx uses it only while it is idle, and
    /// TurnSoundOnOff enables or disables it.
    /// </summary>
    public AudioSource uiSoundSource;
    /// <summary>
    /// LoadSfxFromBundle writes its clip and volume, so it must be set in the inspector or created
    /// by Start before a bundle is loaded.
    /// </summary>
    public AudioSource loopingSfxSource;
    [Header("UiSoundEffects")]
    public AudioClip btnRegular;
    public AudioClip btnCancel;
    public AudioClip btnStartScreen;
    [Header("BGMs")]
    public AudioClip matchMaking;
    public AudioClip startScreen;
    public AudioClip menuMusic;
    public AudioClip deckSelectionMusic;
    /// <summary>
    /// Pool for PlayBattleMusicIE. RedoClipList copies it, so the shuffle never removes items from
    /// this list.
    /// </summary>
    public List<AudioClip> battleMusicList;
    /// <summary>
    /// Overwritten by LoadSfxFromBundle with the Card_Drag clip from the sfx01 dictionary, which is
    /// null until that bundle name is loaded.
    /// </summary>
    public AudioClip dragCard;
    [Header("Temporary Sounds")]
    public AudioClip Card_Attack_Card_Hard;
    public AudioClip Card_Attack_Card_Medium;
    public AudioClip Card_Attack_Player_Strong;
    public AudioClip Card_Attack_Player_Weak;
    public AudioClip Card_Attack_Up;
    public AudioClip Card_Attack_Up2;
    public AudioClip Card_Attack_Up3;
    public AudioClip Card_Flip;
    public AudioClip Card_Flip_Back;
    public AudioClip GameScene_Entrance;
    public AudioClip Deck_Selection;
    public AudioClip Deck_Selection2;
    public AudioClip Deck_Selection3;
    public AudioClip Discard_Vortex;
    public AudioClip Flash_Skill;
    public AudioClip Construct_Skill;
    public AudioClip Shatter_Skill;
    public AudioClip Juggernaut_Skill;
    public AudioClip Stun_Skill;
    public AudioClip Camo_Init_Skill;
    public AudioClip Granade_Skill_Start;
    public AudioClip Granade_Skill_End;
    public AudioClip Spear_Shatter_Skill;
    public AudioClip Yamanobe_Skill;
    public AudioClip Card_Summon;
    public AudioClip Card_Draw1;
    public AudioClip Card_Draw2;
    public AudioClip Card_Draw3;
    public AudioClip Card_Draw4;
    public AudioClip Card_Mulligan1;
    public AudioClip Card_Mulligan2;
    public AudioClip Card_Mulligan3;
    public AudioClip Card_Mulligan4;
    public AudioClip Card_Destroyed1;
    public AudioClip Card_Destroyed2;
    public AudioClip Card_Destroyed3;
    public AudioClip End_Turn;
    public AudioClip Accept_Button;
    public AudioClip Quanta_Refresh;
    public AudioClip Quanta_Use;
    public AudioClip WinSound;
    public AudioClip LoseSound;
    public AudioClip Arrows_SFX;
    public AudioClip Baro_Explosion_Skill;
    public AudioClip Fox_Slash_Skill;
    public AudioClip RoboWhale_Skill;
    public AudioClip PhotonLaser_Skill;
    public AudioClip SlugSpit_SkillStart;
    public AudioClip SlugSpit_SkillEnd;
    public AudioClip DororoDag_Skill;
    public AudioClip ElecMesh_Skill;
    public AudioClip MountedRail_Skill;
    public AudioClip Landmine_Skill;
    public AudioClip Unstable_Accel_Skill;
    public AudioClip HyperbaricChamber_Skill;
    public AudioClip Tutorial_Btn;
    public AudioClip TutorialCancel_Btn;

    public AudioClip ChiseledHorn_Skill;
    public AudioClip Brainwasher_Skill;
    public AudioClip CyborgAssassin_Skill;
    public AudioClip Electroshock_Skill;
    public AudioClip NailBomb_Skill;
    public AudioClip ParallaxEngine_Skill;
    public AudioClip ProtoGaunlet_Skill;
    public AudioClip ReinforcedPlating_Skill;
    public AudioClip SmokeandMirrors_Skill;
    public AudioClip TemporalGate_Skill;
    public AudioClip AlphaCompanion_Skill;
    public AudioClip AlsoanBoy_Skill;
    public AudioClip BioSerum_Skill;
    public AudioClip Shadowstep_Skill;
    public AudioClip Trigger_Skill;
    public AudioClip GrimReaper_Skill;
    public AudioClip Coin_Skill;
    public AudioClip Agent_Skill;
    public AudioClip CrimsonCrystalShard_Skill;
    public AudioClip DarkConclave_Skill;
    public AudioClip DororoSlash_Skill;
    public AudioClip FeatherFollower_Skill;
    public AudioClip Misfortune_Skill;
    public AudioClip MrPutler_Skill;
    public AudioClip PheonixFeather_Skill;
    public AudioClip QuantumCell_Skill;
    public AudioClip RoboTank_Skill;
    public AudioClip SalvageRig_Skill;
    public AudioClip UrajiArrow_fly_Skill;
    public AudioClip UrajiArrow_impact__Skill;
    public AudioClip UranHolyCross_Skill;
    public AudioClip WhipOfReaffirmation_Skill;
    public AudioClip PropheticScroll_Skill;

    public AudioClip EnemyTurn;
    public AudioClip YourTurn;

    /// <summary>
    /// One entry per loaded bundle, pairing the bundle name with its clips keyed by ToString().
    /// GetClip scans every entry, so when two entries share a name the later one decides the
    /// result.
    /// </summary>
    private List<KeyValuePair<string, Dictionary<string, AudioClip>>> sfxList = new List<KeyValuePair<string, Dictionary<string, AudioClip>>>();
    /// <summary>
    /// Filled by LoadMusicFromBundle with the same shape as sfxList.
    /// </summary>
    private List<KeyValuePair<string, Dictionary<string, AudioClip>>> musicList = new List<KeyValuePair<string, Dictionary<string, AudioClip>>>();

    /// <summary>
    /// Guards against a second start of the same effect. Each flag is set when its effect starts
    /// and cleared by an Invoke 0.01 s later, so only repeat calls within that gap are dropped.
    /// </summary>
    private bool stunInProgress;
    private bool elecMeshInProgress;
    private bool HaloInProgress;
    private bool destroyInProgress;
    private bool summonInProgress;
    /// <summary>
    /// True while FadeOutMusic runs. FadeInMusic waits for it to clear before it resets the volume
    /// and calls Play.
    /// </summary>
    private bool fadingOut;
    /// <summary>
    /// One-shot temp sources added by PlayNewSfx; RemoveTempSfxSourceIE destroys them once they
    /// stop playing.
    /// </summary>
    private List<AudioSource> tempSfxSource = new List<AudioSource>();
    /// <summary>
    /// Looping temp sources paired with their clip. PlayNewSfx refuses a second loop of a clip
    /// already listed here, and RemoveLoopingSoundSource takes entries out.
    /// </summary>
    private List<KeyValuePair<AudioClip, AudioSource>> loopingSoundSource = new List<KeyValuePair<AudioClip, AudioSource>>();

    void Start()
    {
        all_GameSettings gameSettings = all_GameSettings.GameSettings;

        if (gameSettings.debug)
            Debug.Log("<color=#ff0000>Sound controller start void</color>");

        // Volume is set even when the source ends up disabled, so turning music on later plays at
        // the saved level.
        gameMusicSource.volume = gameSettings.GetMusicVolume();
        if (gameSettings.IsMusicOn())
            gameMusicSource.enabled = true;
        else
        {
            // Music off: the source is disabled and stopped. PlayBattleMusicIE also checks enabled
            // to decide whether to keep running.
            gameMusicSource.enabled = false;
            gameMusicSource.Stop();
        }
        // Only the shared UI source is configured here; temp sources read the saved sound volume
        // when PlayNewSfx creates them.
        uiSoundSource.volume = gameSettings.GetSoundVolume();
        if (gameSettings.IsSoundOn())
            uiSoundSource.enabled = true;
        else
            uiSoundSource.enabled = false;

        // Unity's null check, so both an unassigned reference and a destroyed component count as
        // missing.
        if (loopingSfxSource == null)
        {
            loopingSfxSource = this.gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Three BGM values map straight to inspector clips and ignore the bundle name. Any other value
    /// falls through to the same sfxList scan GetClip uses, keyed by musicClipName, and returns
    /// null when no bundle or key matches.
    /// </summary>
    public AudioClip GetMusicClip(BGM music, string assetBundleName)
    {
        string musicClipName = string.Empty;

        switch (music)
        {
            case BGM.MainMenu:
                return startScreen;
            case BGM.DeckSelection:
                return deckSelectionMusic;
            case BGM.MatchMaking:
                return matchMaking;
        }

        AudioClip clip = null;
        for (int i = 0; i < sfxList.Count; i++)
        {
            if (sfxList[i].Key == assetBundleName)
            {
                if (!sfxList[i].Value.TryGetValue(musicClipName, out clip))
                {
                    Debug.Log("Couldn't find \"" + musicClipName + "\" in asset bundle \"" + assetBundleName);
                }
            }
        }

        if (all_GameSettings.GameSettings.debug)
            Debug.Log("(GetClip): " + clip);

        return clip;
    }

    /// <summary>
    /// If music is playing, the swap goes through a fade-out in ChangeMusicRoutine. Otherwise the
    /// clip is only assigned, and nothing plays until PlayMusic or PlayBattleMusic is called.
    /// </summary>
    public void ChangeMusic(AudioClip music)
    {
        if (gameMusicSource.isPlaying)
        {
            StartCoroutine(ChangeMusicRoutine(music));
        }
        else
        {
            gameMusicSource.clip = music;
        }
    }

    /// <summary>
    /// StopMusic returns at once while its fade runs. After 0.5 s, PlayMusic starts a second
    /// fade-out on the same volume and then a fade-in, which holds until fadingOut clears.
    /// </summary>
    IEnumerator ChangeMusicRoutine(AudioClip music)
    {
        StopMusic();
        yield return new WaitForSeconds(0.5f);
        gameMusicSource.clip = music;
        PlayMusic();
    }

    /// <summary>
    /// With music on, it enables the source and, if a clip is set, fades out what is playing and
    /// queues FadeInMusic. FadeInMusic holds until the fade-out has cleared fadingOut. With music
    /// off it only logs.
    /// </summary>
    public void PlayMusic()
    {
        if (all_GameSettings.GameSettings.IsMusicOn())
        {
            gameMusicSource.enabled = true;
            if (gameMusicSource.clip != null)
            {
                StopMusic();
                StartCoroutine(FadeInMusic());
            }
            else
            {
                if (all_GameSettings.GameSettings.debug)
                    Debug.Log("No game music set.");
            }
        }
        else
        {
            Debug.Log("Music Is on");
        }
    }

    /// <summary>
    /// Needs music on. It enables the source and starts the playlist coroutine, which picks its own
    /// clips from battleMusicList.
    /// </summary>
    public void PlayBattleMusic()
    {
        if (all_GameSettings.GameSettings.IsMusicOn())
        {
            gameMusicSource.enabled = true;
            // This sets the volume straight from settings. FadeInMusic then resets it to 0 and
            // ramps up toward the setting.
            gameMusicSource.volume = all_GameSettings.GameSettings.GetMusicVolume();
            StartCoroutine(PlayBattleMusicIE());
        }
    }

    /// <summary>
    /// Cuts the music at once with no fade. StopAllCoroutines then ends the playlist, any fades and
    /// pending temp-source cleanups together.
    /// </summary>
    public void StopBattleMusic()
    {
        gameMusicSource.Stop();
        gameMusicSource.volume = 0;
        StopAllCoroutines();
    }

    /// <summary>
    /// Shuffle without repeats: each pass takes a random clip out of a working copy, fades it in,
    /// waits its length and fades it out. When the copy is empty, one pass refills it and plays
    /// nothing. With 3 clips, all three play once before any repeats. The loop ends when the music
    /// source is disabled.
    /// </summary>
    IEnumerator PlayBattleMusicIE()
    {
        List<AudioClip> remainingBattleClips = RedoClipList();

        // Fades out any music already playing; the first FadeInMusic below waits for this fade to
        // finish.
        StopMusic();
        while (gameMusicSource.enabled)
        {
            if (remainingBattleClips.Count == 0)
            {
                remainingBattleClips = RedoClipList();
            }
            else
            {
                // Int Random.Range excludes the max, so randomPos runs from 0 to Count-1.
                int randomPos = UnityEngine.Random.Range(0, remainingBattleClips.Count);
                AudioClip nextClip = remainingBattleClips[randomPos];
                remainingBattleClips.RemoveAt(randomPos);
                gameMusicSource.clip = nextClip;
                StartCoroutine(FadeInMusic());
                Debug.Log("wait for: " + nextClip.length);
                // The wait starts now, but the clip may start only after the previous fade-out
                // ends. In that case the wait can end before the clip does, and StopMusic fades
                // out its tail.
                yield return new WaitForSeconds(nextClip.length);
                StopMusic();
            }

            // Yields one frame per pass, so a refill pass does not loop again within the same
            // frame.
            yield return null;
        }
    }

    /// <summary>
    /// Returns a fresh copy of battleMusicList so the shuffle's removals leave the inspector list
    /// intact.
    /// </summary>
    private List<AudioClip> RedoClipList()
    {
        List<AudioClip> availableBattleClips = new List<AudioClip>();

        foreach (AudioClip clip in battleMusicList)
        {
            availableBattleClips.Add(clip);
        }

        return availableBattleClips;
    }

    /// <summary>
    /// Applies at once to the music source and saves the value. FadeInMusic reads the saved value
    /// as its target, so the next fade-in rises to this level.
    /// </summary>
    public void SetMusicVolume(float newVolume)
    {
        gameMusicSource.volume = newVolume;
        all_GameSettings.GameSettings.SaveMusicVolume(newVolume);
    }

    /// <summary>
    /// Turning music on only enables the source and saves the setting. Playback starts only through
    /// PlayMusic or PlayBattleMusic.
    /// </summary>
    public void TurnMusicOnOff(bool on)
    {
        if (on)
        {
            all_GameSettings.GameSettings.TurnMusicOn();
            gameMusicSource.enabled = true;
        }
        else
        {
            all_GameSettings.GameSettings.TurnMusicOff();
            StopMusic();
            // Disabling silences the source at once and ends PlayBattleMusicIE at its next check.
            // The fade started just before still lowers the volume to 0.
            gameMusicSource.enabled = false;
        }
    }

    /// <summary>
    /// Always fades rather than cutting, and returns before the fade ends. Code that needs silence
    /// first must wait on fadingOut, as FadeInMusic does.
    /// </summary>
    public void StopMusic()
    {
        Debug.Log("<color=#ff0000>STOP MUSIC</color>");
        StartCoroutine(FadeOutMusic());
    }

    /// <summary>
    /// Waits out any fade-out, restarts the clip from volume 0 and raises the volume each frame.
    /// The last step can overshoot, so it finishes by setting the exact saved level.
    /// </summary>
    IEnumerator FadeInMusic()
    {
        while (fadingOut)
        {
            yield return null;
        }
        // Volume goes to 0 before Play so the restart is silent and the ramp starts from nothing.
        gameMusicSource.volume = 0;
        gameMusicSource.Play();
        // The target is the stored 0-1 music volume; 0.8 is reached in about 1.6 s at 0.5 per
        // second.
        while (gameMusicSource.volume < all_GameSettings.GameSettings.GetMusicVolume())
        {
            gameMusicSource.volume += Time.deltaTime * 0.5f;
            yield return null;
        }
        // Clamps the overshoot of the last step: for example, 0.79 plus a 0.02 step ends at 0.8
        // rather than 0.81.
        gameMusicSource.volume = all_GameSettings.GameSettings.GetMusicVolume();
    }

    /// <summary>
    /// Lowers the volume by 0.5 per second, so from 0.6 it takes about 1.2 s. It then stops the
    /// source and resets the volume before clearing fadingOut.
    /// </summary>
    IEnumerator FadeOutMusic()
    {
        // Set first, so a FadeInMusic started meanwhile holds off its Play until this fade has
        // finished.
        fadingOut = true;
        while (gameMusicSource.volume > 0)
        {
            gameMusicSource.volume -= Time.deltaTime * 0.5f;
            yield return null;
        }
        gameMusicSource.Stop();
        gameMusicSource.volume = 0;

        fadingOut = false;
    }

    /// <summary>
    /// Maps each game effect to a clip and sends it through PlaySfx(AudioClip). Most cases use
    /// inspector fields and a few look up sfx01 clips by name. Effects that can fire many times at
    /// once pass through a guard flag first. Values not listed do nothing.
    /// </summary>
    public void PlaySfx(SFX effect, bool loop = false)
    {

        switch (effect)
        {
            case SFX.AttackCard1:
                PlaySfx(Card_Attack_Card_Medium);
                break;
            case SFX.AttackCard2:
                PlaySfx(Card_Attack_Card_Hard);
                break;
            case SFX.AttackPlayer1:
                PlaySfx(Card_Attack_Player_Weak);
                break;
            case SFX.AttackPlayer2:
                PlaySfx(Card_Attack_Player_Strong);
                break;
            case SFX.AttackUp:
                PlaySfx(Card_Attack_Up);
                break;
            case SFX.AttackUp2:
                PlaySfx(Card_Attack_Up2);
                break;
            case SFX.AttackUp3:
                PlaySfx(Card_Attack_Up3);
                break;
            case SFX.Constuct:
                PlaySfx(Construct_Skill);
                break;
            case SFX.Shatter:
                PlaySfx(Shatter_Skill);
                break;
            case SFX.Stun:
                if (!stunInProgress)
                {
                    stunInProgress = true;
                    // Stun skips the shared source and always plays on a new temp source at volume
                    // 0.1, which StopTempSfxSourceIE can later mute by matching the clip.
                    PlayNewSfx(Stun_Skill,false,0.1f);
                    // Invoke takes the method name as a string. If StunDone is renamed without
                    // updating this string, the flag stays set and every later stun sound is
                    // blocked.
                    Invoke("StunDone", 0.01f);
                }
                break;
            case SFX.Juggernaut:
                PlaySfx(Juggernaut_Skill);
                break;
            case SFX.SpearShatterSkill:
                PlaySfx(Spear_Shatter_Skill);
                break;
            case SFX.GranadeStart:
                PlaySfx(Granade_Skill_Start);
                break;
            case SFX.GranadeEnd:
                PlaySfx(Granade_Skill_End);
                break;
            case SFX.PlaceCard1:
                if (!summonInProgress)
                {
                    summonInProgress = true;
                    PlaySfx(Card_Summon);
                    // Same pattern as stun: the flag drops any other summon request in the next
                    // 0.01 s.
                    Invoke("SummonDone", 0.01f);
                }
                break;
            case SFX.PlaceCard2:
                // GetClip returns null before sfx01 is loaded, and that null is passed on as the
                // clip.
                PlaySfx(GetClip("sfx01", "Card_Beam_IN_v2" + audioExtension));
                break;
            case SFX.PlaceSkill:
                PlaySfx(GetClip("sfx01", "SkillBar_btn" + audioExtension));
                break;
            case SFX.UseSkill:
                PlaySfx(GetClip("sfx01", "Regular_SkillSFX" + audioExtension));
                break;
            case SFX.Block:
                PlaySfx(GetClip("sfx01", "BlockAttack" + audioExtension));
                break;
            case SFX.Discard:
                PlaySfx(GetClip("sfx01", "Discard" + audioExtension));
                break;
            case SFX.DrawCard1:
                PlaySfx(Card_Draw1);
                break;
            case SFX.DrawCard2:
                PlaySfx(Card_Draw2);
                break;
            case SFX.DrawCard3:
                PlaySfx(Card_Draw3);
                break;
            case SFX.DrawCard4:
                PlaySfx(Card_Draw3);
                break;
            case SFX.DrawMulligan1:
                PlaySfx(Card_Mulligan1);
                break;
            case SFX.DrawMulligan2:
                PlaySfx(Card_Mulligan2);
                break;
            case SFX.DrawMulligan3:
                PlaySfx(Card_Mulligan3);
                break;
            case SFX.DrawMulligan4:
                PlaySfx(Card_Mulligan4);
                break;
            case SFX.HoldCard:
                // The hold sound loops on a new looping source, and only one such source is
                // created per clip.
                PlaySfx(GetClip("sfx01", "CardHold" + audioExtension),true);
                break;
            case SFX.Destroyed1:
                // The three destroy variants share one flag, so only one destroy sound starts
                // within a 0.01 s window, whichever variant arrives first.
                if (!destroyInProgress)
                {
                    destroyInProgress = true;
                    PlaySfx(Card_Destroyed1);
                    Invoke("DestroyDone", 0.01f);
                }
                break;
            case SFX.Destroyed2:
                if (!destroyInProgress)
                {
                    destroyInProgress = true;
                    PlaySfx(Card_Destroyed2);
                    Invoke("DestroyDone", 0.01f);
                }
                break;
            case SFX.Destroyed3:
                if (!destroyInProgress)
                {
                    destroyInProgress = true;
                    PlaySfx(Card_Destroyed3);
                    Invoke("DestroyDone", 0.01f);
                }
                break;
            case SFX.SuperRare:
                PlaySfx(GetClip("sfx01", "Super_Rare_Battle" + audioExtension));
                break;
            case SFX.DragCard:
                PlaySfx(GetClip("sfx01", "Card_Drag" + audioExtension));
                break;
            case SFX.YamanobeSkill:
                PlaySfx(Yamanobe_Skill);
                break;
            case SFX.DiscardVortex:
                PlaySfx(Discard_Vortex);
                break;
            case SFX.Cardflip:
                PlaySfx(Card_Flip);
                break;
            case SFX.BaroExplosionSkill:
                PlaySfx(Baro_Explosion_Skill);
                break;
            case SFX.FoxSlashSkill:
                PlaySfx(Fox_Slash_Skill);
                break;
            case SFX.PhotonLaserSkill:
                PlaySfx(PhotonLaser_Skill);
                break;
            case SFX.RoboWhaleSkill:
                PlaySfx(RoboWhale_Skill);
                break;
            case SFX.SlugSpitSkillStart:
                PlaySfx(SlugSpit_SkillStart);
                break;
            case SFX.SlugSpitSkillEnd:
                PlaySfx(SlugSpit_SkillEnd);
                break;
            case SFX.DororoDag:
                PlaySfx(DororoDag_Skill);
                break;
            case SFX.ElectricMeshSkill:
                if (!elecMeshInProgress)
                {
                    elecMeshInProgress = true;
                    PlaySfx(ElecMesh_Skill);
                    Invoke("ElecMeshDone", 0.01f);
                }
                break;
            case SFX.MountedRailgunSkill:
                PlaySfx(MountedRail_Skill);
                break;
            case SFX.Cardflipback:
                PlaySfx(Card_Flip_Back);
                break;
            case SFX.FlashSkill:
                PlaySfx(Flash_Skill);
                break;
            case SFX.LandmineSkill:
                PlaySfx(Landmine_Skill);
                break;
            case SFX.UnstableAccelSkill:
                PlaySfx(Unstable_Accel_Skill);
                break;
            case SFX.HyperbaricChamberSkill:
                PlaySfx(HyperbaricChamber_Skill);
                break;
            case SFX.ChiseledHornSkill:
                PlaySfx(ChiseledHorn_Skill);
                break;
            case SFX.CamoSkill:
                PlaySfx(Camo_Init_Skill);
                break;
            case SFX.BrainwasherSkill:
                PlaySfx(Brainwasher_Skill);
                break;
            case SFX.CyborgAssassinSkill:
                PlaySfx(CyborgAssassin_Skill);
                break;
            case SFX.ElectroshockSkill:
                PlaySfx(Electroshock_Skill);
                break;
            case SFX.NailBombSkill:
                PlaySfx(NailBomb_Skill);
                break;
            case SFX.ProtoGaunletSkill:
                PlaySfx(ProtoGaunlet_Skill);
                break;
            case SFX.ReinforcedPlatingSkill:
                PlaySfx(ReinforcedPlating_Skill);
                break;
            case SFX.SmokeandMirrorsSkill:
                PlaySfx(SmokeandMirrors_Skill);
                break;
            case SFX.TemporalGateSkill:
                PlaySfx(TemporalGate_Skill);
                break;
            case SFX.ParallaxEngineSkill:
                PlaySfx(ParallaxEngine_Skill);
                break;
            case SFX.AlphaCompanionSkill:
                PlaySfx(AlphaCompanion_Skill);
                break;
            case SFX.AlsoanBoySkill:
                PlaySfx(AlsoanBoy_Skill);
                break;
            case SFX.BioSerumSkill:
                PlaySfx(BioSerum_Skill);
                break;
            case SFX.ShadowstepSkill:
                PlaySfx(Shadowstep_Skill);
                break;
            case SFX.TriggerSkill:
                PlaySfx(Trigger_Skill);
                break;
            case SFX.CoinSkill:
                PlaySfx(Coin_Skill);
                break;
            case SFX.GrimReaperSkill:
                PlaySfx(GrimReaper_Skill);
                break;
            case SFX.AgentSkill:
                PlaySfx(Agent_Skill);
                break;
            case SFX.CrimsonCrystalShardSkill:
                PlaySfx(CrimsonCrystalShard_Skill);
                break;
            case SFX.DarkConclaveSkill:
                PlaySfx(DarkConclave_Skill);
                break;
            case SFX.DororoSlashSkill:
                PlaySfx(DororoSlash_Skill);
                break;
            case SFX.FeatherFollowerSkill:
                // Guarded by HaloInProgress, which HaloDone clears through the Invoke below.
                if (!HaloInProgress)
                {
                    HaloInProgress = true;
                    PlaySfx(FeatherFollower_Skill);
                    Invoke("HaloDone", 0.01f);
                }
                break;
            case SFX.MisfortuneSkill:
                PlaySfx(Misfortune_Skill);
                break;
            case SFX.MrPutlerSkill:
                PlaySfx(MrPutler_Skill);
                break;
            case SFX.PheonixFeatherSkill:
                PlaySfx(PheonixFeather_Skill);
                break;
            case SFX.QuantumCellSkill:
                PlaySfx(QuantumCell_Skill);
                break;
            case SFX.RoboTankSkill:
                PlaySfx(RoboTank_Skill);
                break;
            case SFX.SalvageRigSkill:
                PlaySfx(SalvageRig_Skill);
                break;
            case SFX.UrajiArrowflySkill:
                PlaySfx(UrajiArrow_fly_Skill);
                break;
            case SFX.UrajiArrowimpactSkill:
                PlaySfx(UrajiArrow_impact__Skill);
                break;
            case SFX.UranHolyCrossSkill:
                PlaySfx(UranHolyCross_Skill);
                break;
            case SFX.WhipOfReaffirmationSkill:
                PlaySfx(WhipOfReaffirmation_Skill);
                break;
            case SFX.PropheticScrollSkill:
                PlaySfx(PropheticScroll_Skill);
                break;
        }
    }
    /// <summary>
    /// Same dispatch for interface sounds, with no guard flags; Login and StartScreen share one
    /// clip. Values not listed do nothing.
    /// </summary>
    public void PlaySfx(UI_SFX effect)
    {
        if (all_GameSettings.GameSettings.debug)
        {
            Debug.Log("PlaySFX: " + effect);
        }
        switch (effect)
        {
            case UI_SFX.AttackBtn:
                PlaySfx(GetClip("sfx01", "Attack_Btn" + audioExtension));
                break;
            case UI_SFX.ButtonTap:
                PlaySfx(btnRegular);
                break;
            case UI_SFX.ButtonCancel:
                PlaySfx(btnCancel);
                break;
            case UI_SFX.ButtonNext:
                PlaySfx(GetClip("sfx01", "NextPrev_Deckbtn" + audioExtension));
                break;
            case UI_SFX.StartScreen:
                PlaySfx(btnStartScreen);
                break;
            case UI_SFX.TextSkip:
                PlaySfx(GetClip("sfx01", "Text_skip" + audioExtension));
                break;
            case UI_SFX.EndTurn:
                PlaySfx(End_Turn);
                break;
            case UI_SFX.Accept:
                PlaySfx(Accept_Button);
                break;
            case UI_SFX.Login:
                PlaySfx(btnStartScreen);
                break;
            case UI_SFX.Message:
                PlaySfx(GetClip("sfx01", "Message" + audioExtension));
                break;
            case UI_SFX.Error:
                PlaySfx(GetClip("sfx01", "Error" + audioExtension));
                break;
            case UI_SFX.EmptyField1:
                PlaySfx(GetClip("sfx01", "EmptyFieldPush" + audioExtension));
                break;
            case UI_SFX.EmptyField2:
                PlaySfx(GetClip("sfx01", "EmptyFieldPush2" + audioExtension));
                break;
            case UI_SFX.QuantaUse:
                PlaySfx(Quanta_Use);
                break;
            case UI_SFX.QuantaRefresh:
                PlaySfx(Quanta_Refresh);
                break;
            case UI_SFX.WinSound:
                PlaySfx(WinSound);
                break;
            case UI_SFX.LoseSound:
                PlaySfx(LoseSound);
                break;
            case UI_SFX.Deck_Selection1:
                PlaySfx(Deck_Selection);
                break;
            case UI_SFX.Deck_Selection2:
                PlaySfx(Deck_Selection2);
                break;
            case UI_SFX.Deck_Selection3:
                PlaySfx(Deck_Selection3);
                break;
            case UI_SFX.GameEntrance:
                PlaySfx(GameScene_Entrance);
                break;
            case UI_SFX.ArrowsSFX:
                PlaySfx(Arrows_SFX);
                break;
            case UI_SFX.TutorialBtn:
                PlaySfx(Tutorial_Btn);
                break;
            case UI_SFX.TutorialCancelBtn:
                PlaySfx(TutorialCancel_Btn);
                break;
            case UI_SFX.YourTurnSound:
                PlaySfx(YourTurn);
                break;
            case UI_SFX.EnemyTurnSound:
                PlaySfx(EnemyTurn);
                break;
        }
    }
    /// <summary>
    /// Plays only while the connection controller's flag checked first is false. One skill uses an
    /// inspector field; the rest look up clips by name in the skillsounds01 bundle, which must be
    /// loaded under exactly that name. Skills not listed play nothing.
    /// </summary>
    public void PlaySkillSound(TezukaProtocol.Common.TezukaEvents.Skills skill)
    {
        if (!all_ConnectionController.Connectioncontroller.animeExpo)
        {
            switch (skill)
            {
                case TezukaProtocol.Common.TezukaEvents.Skills.SpearShatter: PlaySfx(Spear_Shatter_Skill); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.BringUnder: PlaySfx(GetClip("skillsounds01", "xx_Bring_Under" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.CallTheBots: PlaySfx(GetClip("skillsounds01", "xx_Call_The_Bots" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.CarpetBomb: PlaySfx(GetClip("skillsounds01", "xx_Carpet_Bomb" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.ChangeParadigm: PlaySfx(GetClip("skillsounds01", "xx_Change_Paradigm" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.ColdBreeze: PlaySfx(GetClip("skillsounds01", "xx_Cold_Breeze" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.CollectiveConfusion: PlaySfx(GetClip("skillsounds01", "xx_Collective_Confusion" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Corruption: PlaySfx(GetClip("skillsounds01", "xx_Corruption" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.CripplingBlow: PlaySfx(GetClip("skillsounds01", "xx_Crippling_Blow" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.CryogenicStasis: PlaySfx(GetClip("skillsounds01", "xx_Cryogenic_Stasis" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.CybortAssassin: PlaySfx(GetClip("skillsounds01", "xx_Cyborg_Assassin" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.DefenRights: PlaySfx(GetClip("skillsounds01", "xx_Defend_Rights" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.DrawCard: PlaySfx(GetClip("skillsounds01", "xx_Draw_Card" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.DroneStrike: PlaySfx(GetClip("skillsounds01", "xx_Drone_Strike" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.EmergencySupply: PlaySfx(GetClip("skillsounds01", "xx_Emergency_Supply" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.EnergyTransmitter: PlaySfx(GetClip("skillsounds01", "xx_Energy_Transmitter" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.EvilPact: PlaySfx(GetClip("skillsounds01", "xx_Evil_Pact" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.FieldBubble: PlaySfx(GetClip("skillsounds01", "xx_Field_Bubble" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Fulfilment: PlaySfx(GetClip("skillsounds01", "xx_Fulfilment" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.GearBreak: PlaySfx(GetClip("skillsounds01", "xx_Gear_Break" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.HandChange: PlaySfx(GetClip("skillsounds01", "xx_Hand_Change" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.HealingNanobots: PlaySfx(GetClip("skillsounds01", "xx_Healing_Nanobots" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.HealingPond: PlaySfx(GetClip("skillsounds01", "xx_Healing_Pond" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.HighPrecision: PlaySfx(GetClip("skillsounds01", "xx_High_Precision" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.HiNoTorisTouch: PlaySfx(GetClip("skillsounds01", "xx_HiNoToris_Touch" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.InverseThePoles: PlaySfx(GetClip("skillsounds01", "xx_Inverse_The_Poles" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.LightningBold: PlaySfx(GetClip("skillsounds01", "xx_Lightning_Bold" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.LowerAttack: PlaySfx(GetClip("skillsounds01", "xx_Lower_Attack" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.MagmaField: PlaySfx(GetClip("skillsounds01", "xx_Magma_Field" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.MaterialReplacement: PlaySfx(GetClip("skillsounds01", "xx_Material_Replacement" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.MatterTeleportation: PlaySfx(GetClip("skillsounds01", "xx_Matter_Teleportation" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Mindblow: PlaySfx(GetClip("skillsounds01", "xx_Mindblow" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Mortar: PlaySfx(GetClip("skillsounds01", "xx_Mortar" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.OverloadedCannon: PlaySfx(GetClip("skillsounds01", "xx_Overloaded_Cannon" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.PerfectBrainstorm: PlaySfx(GetClip("skillsounds01", "xx_Perfect_Brainstorm" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.PowerBanke: PlaySfx(GetClip("skillsounds01", "xx_Power_Bank" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.PowerOfKnowledge: PlaySfx(GetClip("skillsounds01", "xx_Power_Of_Knowledge" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.PowerSurge: PlaySfx(GetClip("skillsounds01", "xx_Power_Surge" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Recharge: PlaySfx(GetClip("skillsounds01", "xx_Recharge" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Reinforce: PlaySfx(GetClip("skillsounds01", "xx_Reinforce" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.ReversedMechanics: PlaySfx(GetClip("skillsounds01", "xx_Reversed_Mechanics" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.RoboticMinion: PlaySfx(GetClip("skillsounds01", "xx_Robotic_Minion" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.RotateLeft: PlaySfx(GetClip("skillsounds01", "xx_Rotate_Left" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.RotateRight: PlaySfx(GetClip("skillsounds01", "xx_Rotate_Right" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Saber: PlaySfx(GetClip("skillsounds01", "xx_Saber" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.SituationalAwareness: PlaySfx(GetClip("skillsounds01", "xx_Situational_Awareness" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.SmashAndRecycle: PlaySfx(GetClip("skillsounds01", "xx_Smash_And_Recycle" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Sniper: PlaySfx(GetClip("skillsounds01", "xx_Sniper" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.StealthCamouflage: PlaySfx(GetClip("skillsounds01", "xx_Stealth_Camouflage" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.StrikePackage: PlaySfx(GetClip("skillsounds01", "xx_Strike_Package" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.StrikePlatform: PlaySfx(GetClip("skillsounds01", "xx_Strike_Platform" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.StructuralCollapse: PlaySfx(GetClip("skillsounds01", "xx_Structural_Collapse" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.Summon: PlaySfx(GetClip("skillsounds01", "xx_Summon" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.SuperRecovery: PlaySfx(GetClip("skillsounds01", "xx_Super_Recovery" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.SurvivalOfTheFittest: PlaySfx(GetClip("skillsounds01", "xx_Survival_Of_The_Fittest" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.TeslaShield: PlaySfx(GetClip("skillsounds01", "xx_Tesla_Shield" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.TissueRecombinator: PlaySfx(GetClip("skillsounds01", "xx_Tissue_Recombinator" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.UncontrollableUrge: PlaySfx(GetClip("skillsounds01", "xx_Uncontrollable_Urge" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.VenomField: PlaySfx(GetClip("skillsounds01", "xx_Venom_Field" + audioExtension)); break;
                case TezukaProtocol.Common.TezukaEvents.Skills.WeaponGrip: PlaySfx(GetClip("skillsounds01", "xx_Weapon_Grip" + audioExtension)); break;
            }
        }
    }

    /// <summary>
    /// Scans every loaded bundle entry with a matching name and looks up the key there; keys carry
    /// the type suffix, so callers append audioExtension. Returns null when no bundle matches or
    /// the key is missing. With duplicate bundle names the last entry wins, even if it lacks the
    /// clip.
    /// </summary>
    private AudioClip GetClip(string assetBundleName, string clipName)
    {
        AudioClip clip = null;
        for (int i = 0; i < sfxList.Count; i++)
        {
            if (sfxList[i].Key == assetBundleName)
            {
                if (!sfxList[i].Value.TryGetValue(clipName, out clip))
                {
                    Debug.Log("Couldn't find \"" + clipName + "\" in asset bundle \"" + assetBundleName);
                }
            }
        }

        if (all_GameSettings.GameSettings.debug)
            Debug.Log("(GetClip): " + clip);

        return clip;
    }

    /// <summary>
    /// Range(0, 2) yields 0 or 1, a roughly even pick between the guarded summon clip and the
    /// bundle clip.
    /// </summary>
    public void PlayRandomPlaceCardSound()
    {
        int randomPick = UnityEngine.Random.Range(0, 2);

        if (randomPick == 0)
        {
            PlaySfx(SFX.PlaceCard1);
        }
        else
        {
            PlaySfx(SFX.PlaceCard2);
        }
    }

    /// <summary>
    /// 0 picks the first clip, 1 the second, and any other value, including negatives, the third.
    /// </summary>
    public void PlayAttackUpSound(int value)
    {
        if (value == 0)
            PlaySfx(SFX.AttackUp);
        else if (value == 1)
            PlaySfx(SFX.AttackUp2);
        else
            PlaySfx(SFX.AttackUp3);
    }

    /// <summary>
    /// Range(0, 3) yields 0, 1 or 2, each about one time in three.
    /// </summary>
    public void PlayRandomDeckSelectionSound()
    {
        int randomPick = UnityEngine.Random.Range(0, 3);
        Debug.Log("<b><color=#0000ff>REMOVING from current actionType: PLAY DESTROY SOUND!!!!</color></b>");
        if (randomPick == 0)
        {
            PlaySfx(UI_SFX.Deck_Selection1);
        }
        else if (randomPick == 1)
        {
            PlaySfx(UI_SFX.Deck_Selection2);
        }
        else
        {

            PlaySfx(UI_SFX.Deck_Selection3);
        }
    }

    /// <summary>
    /// Every variant passes through the shared destroy guard, so a second call within 0.01 s plays
    /// nothing, whatever the pick.
    /// </summary>
    public void PlayRandomCardDestroySound()
    {
        int randomPick = UnityEngine.Random.Range(0, 3);
        Debug.Log("<b><color=#0000ff>REMOVING from current actionType: PLAY DESTROY SOUND!!!!</color></b>");
        if (randomPick == 0)
        {
            PlaySfx(SFX.Destroyed1);
        }
        else if (randomPick == 1)
        {
            PlaySfx(SFX.Destroyed2);
        }
        else
        {

            PlaySfx(SFX.Destroyed3);
        }
    }

    /// <summary>
    /// Range(0, 4) yields 0 to 3, and each value maps to one draw effect value.
    /// </summary>
    public void PlayRandomCardDrawSound()
    {
        int randomPick = UnityEngine.Random.Range(0, 4);

        if (randomPick == 0)
        {
            PlaySfx(SFX.DrawCard1);
        }
        else if (randomPick == 1)
        {
            PlaySfx(SFX.DrawCard2);
        }
        else if (randomPick == 2)
        {
            PlaySfx(SFX.DrawCard3);
        }
        else
        {
            PlaySfx(SFX.DrawCard4);
        }
    }

    /// <summary>
    /// Same four-way pick as the draw sound, over the mulligan effect values.
    /// </summary>
    public void PlayRandomMulliganReturnSound()
    {
        int randomPick = UnityEngine.Random.Range(0, 4);

        if (randomPick == 0)
        {
            PlaySfx(SFX.DrawMulligan1);
        }
        else if (randomPick == 1)
        {
            PlaySfx(SFX.DrawMulligan2);
        }
        else if (randomPick == 2)
        {
            PlaySfx(SFX.DrawMulligan3);
        }
        else
        {
            PlaySfx(SFX.DrawMulligan4);
        }
    }

    /// <summary>
    /// Two-way pick between the two empty-field clips.
    /// </summary>
    public void PlayRandomEmptyFieldSound()
    {
        int randomPick = UnityEngine.Random.Range(0, 2);

        if (randomPick == 0)
        {
            PlaySfx(UI_SFX.EmptyField1);
        }
        else
        {
            PlaySfx(UI_SFX.EmptyField2);
        }
    }

    /// <summary>
    /// This uses the shared UI source when it is idle. While it is busy, each extra effect gets its
    /// own temporary source, so overlapping effects do not cut each other off. A looping effect
    /// always gets its own source, which RemoveLoopingSoundSource stops. Nothing plays while sound
    /// is off.
    /// </summary>
    public void PlaySfx(AudioClip clip, bool loop = false)
    {

        if (all_GameSettings.GameSettings.IsSoundOn())
        {
            if (!uiSoundSource.isPlaying && !loop)
            {
                // Loop is set on every use, so the shared source never keeps looping.
                uiSoundSource.loop = loop;
                uiSoundSource.clip = clip;
                uiSoundSource.Play();
            }
            else
            {
                if (all_GameSettings.GameSettings.debug)
                    Debug.Log("UI SFX source still in use, make a new temporary one.");
                // PlayNewSfx checks the sound setting again and, for a loop, skips a clip that
                // already has a looping source.
                PlayNewSfx(clip, loop);
            }
        }
    }

    /// <summary>
    /// Plays on a new looping temp source at the given volume, and a value of exactly 1 means the
    /// saved sound volume instead. RemoveLoopingSoundSource is what takes these loops out, and it
    /// matches only the stun and hold clips.
    /// </summary>
    public void PlaySfxwithVolume(AudioClip clip, float volume = 1)
    {
        PlayNewSfx(clip, true, volume);
    }

    /// <summary>
    /// Adds a new AudioSource component to this GameObject on each call. One-shot sources join
    /// tempSfxSource with a cleanup timed to the clip length, and loops join loopingSoundSource.
    /// </summary>
    private void PlayNewSfx(AudioClip sfx, bool loop = false, float volume = 1)
    {
        float delay = 0;
        bool addSound = true;
        // A clip already paired with a looping source is not started again, so one clip has at
        // most one loop at a time.
        if (loop)
        {
            foreach (KeyValuePair<AudioClip, AudioSource> soundClip in loopingSoundSource)
            {
                if (soundClip.Key == sfx)
                {
                    addSound = false;
                }
            }
        }

        // The sound setting is checked here too, so direct callers such as the stun branch and
        // PlaySfxwithVolume respect it.
        if (all_GameSettings.GameSettings.IsSoundOn() && addSound)
        {
            if (sfx != null)
            {
                // A null clip leaves the delay at 0, so its cleanup runs almost at once.
                delay = sfx.length;
            }
            AudioSource tempSource = this.gameObject.AddComponent<AudioSource>();
            tempSource.loop = loop;
            tempSource.clip = sfx;
            // 1 acts as a marker for the saved volume. For example, 0.1 plays at 0.1, but 1 plays
            // at whatever the setting holds.
            if (volume == 1)
                tempSource.volume = all_GameSettings.GameSettings.GetSoundVolume();
            else
                tempSource.volume = volume;
            tempSource.Play();
            if (!loop)
            {
                tempSfxSource.Add(tempSource);
                // The cleanup is not tied to this source. After the delay it destroys every listed
                // source that has stopped, so one coroutine may clear other effects' sources and a
                // later one may find nothing.
                StartCoroutine(RemoveTempSfxSourceIE(delay));
            }
            else
            {
                loopingSoundSource.Add(new KeyValuePair<AudioClip, AudioSource>(sfx, tempSource));
            }
        }
    }

    /// <summary>
    /// After the delay, walks tempSfxSource and destroys each AudioSource that is no longer
    /// playing.
    /// </summary>
    private IEnumerator RemoveTempSfxSourceIE(float delay)
    {
        AudioSource tempSource = new AudioSource();
        yield return new WaitForSeconds(delay);
        for (int index = 0; index < tempSfxSource.Count; index++)
        {
            if (!tempSfxSource[index].isPlaying)
            {
                tempSource = tempSfxSource[index];
                tempSfxSource.Remove(tempSfxSource[index]);
                Destroy(tempSource);
                // After a removal, the next item shifts into the same slot; stepping the index
                // back keeps it from being skipped.
                index--;
            }
        }
    }

    /// <summary>
    /// For the stun value, mutes every temp source playing the stun clip instead of stopping or
    /// removing it.
    /// </summary>
    public void StopTempSfxSourceIE(SFX soundsfx)
    {
        AudioClip soundClip = new AudioClip();
        if (soundsfx == SFX.Stun)
        {
            soundClip = Stun_Skill;
        }

        for (int index = 0; index < tempSfxSource.Count; index++)
        {
            if (tempSfxSource[index].clip == soundClip)
            {
                // A muted source keeps playing, so it stays listed until its clip ends and a
                // cleanup pass destroys it.
                tempSfxSource[index].volume = 0f;
            }
        }
    }

    /// <summary>
    /// For Stun or HoldCard, mutes each looping source of that clip and drops it from
    /// loopingSoundSource. Looping over a ToList copy lets the body remove items from the live
    /// list.
    /// </summary>
    public void RemoveLoopingSoundSource(SFX soundsfx)
    {
        AudioClip soundClip = new AudioClip();
        AudioSource tempSource = new AudioSource();
        if (soundsfx == SFX.Stun)
        {
            soundClip = Stun_Skill;
        }
        else if (soundsfx == SFX.HoldCard)
        {
            soundClip = GetClip("sfx01", "CardHold" + audioExtension);
        }

        foreach (KeyValuePair<AudioClip, AudioSource> soundClips in loopingSoundSource.ToList())
        {
            if (soundClips.Key == soundClip)
            {
                tempSource = soundClips.Value;
                tempSource.volume = 0;
                // Builds an equal pair from the same clip and source, so List.Remove finds the
                // listed entry field by field.
                loopingSoundSource.Remove(new KeyValuePair<AudioClip, AudioSource>(soundClip, soundClips.Value));
            }
        }
        // Only the last matched source is destroyed here. PlayNewSfx keeps at most one looping
        // source per clip, so that source is the match.
        Destroy(tempSource);
    }

    /// <summary>
    /// Only toggles the shared UI source. Temp and looping sources already playing continue, but no
    /// new ones start while sound is off, because PlaySfx and PlayNewSfx check the setting.
    /// </summary>
    public void TurnSoundOnOff(bool on)
    {
        if (on)
        {
            all_GameSettings.GameSettings.TurnSoundOn();
            uiSoundSource.enabled = true;
        }
        else
        {
            all_GameSettings.GameSettings.TurnSoundOff();
            uiSoundSource.enabled = false;
        }
    }
    /// <summary>
    /// Changes the shared source now and saves the value. Sources that PlayNewSfx creates later
    /// read the saved value; ones already playing keep their own volume.
    /// </summary>
    public void SetSoundVolume(float newVolume)
    {
        uiSoundSource.volume = newVolume;
        all_GameSettings.GameSettings.SaveSoundVolume(newVolume);
    }

    /// <summary>
    /// Loads every asset, keeps the AudioClips keyed by ToString() (name plus type suffix) and
    /// appends one sfxList entry for the bundle name. Dictionary.Add throws if two clips in the
    /// bundle produce the same key.
    /// </summary>
    public void LoadSfxFromBundle(AssetBundle bundle, string bundleName)
    {
        UnityEngine.Object[] assets = bundle.LoadAllAssets();
        Dictionary<string, AudioClip> audioclips = new Dictionary<string, AudioClip>();
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i].GetType() == typeof(AudioClip))
            {
                audioclips.Add(assets[i].ToString(), (AudioClip)assets[i]);
            }
        }
        // Loading the same bundle name twice adds a second entry rather than replacing the first,
        // and GetClip then uses the later one.
        sfxList.Add(new KeyValuePair<string, Dictionary<string, AudioClip>>(bundleName, audioclips));
        // Runs whatever bundle is being loaded; until sfx01 is in sfxList, this sets dragCard to
        // null.
        dragCard = GetClip("sfx01","Card_Drag"+audioExtension);
        loopingSfxSource.clip = dragCard;
        loopingSfxSource.volume = all_GameSettings.GameSettings.GetSoundVolume();
        // Unload(false) frees the bundle itself but keeps the clips already loaded, so the
        // dictionary entries stay usable.
        bundle.Unload(false);
    }

    /// <summary>
    /// Same loading path as LoadSfxFromBundle, but stores into musicList and changes no source.
    /// </summary>
    public void LoadMusicFromBundle(AssetBundle bundle, string bundleName)
    {
        UnityEngine.Object[] assets = bundle.LoadAllAssets();
        Dictionary<string, AudioClip> audioclips = new Dictionary<string, AudioClip>();
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i].GetType() == typeof(AudioClip))
            {
                audioclips.Add(assets[i].ToString(), (AudioClip)assets[i]);
            }
        }
        musicList.Add(new KeyValuePair<string, Dictionary<string, AudioClip>>(bundleName, audioclips));
        bundle.Unload(false);
    }

    /// <summary>
    /// Targets of the string Invoke calls in PlaySfx(SFX); each clears its guard 0.01 s after its
    /// effect starts.
    /// </summary>
    private void ElecMeshDone()
    {
        elecMeshInProgress = false;
    }
    private void StunDone()
    {
        stunInProgress = false;
    }

    private void SummonDone()
    {
        summonInProgress = false;
    }

    private void DestroyDone()
    {
        destroyInProgress = false;
    }

    private void HaloDone()
    {
        HaloInProgress = false;
    }

    /// <summary>
    /// Coroutine form of DestroyDone that clears the destroy guard after a chosen delay instead of
    /// the fixed 0.01 s.
    /// </summary>
    private IEnumerator DestroyDoneIE(float delay)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log("<b><color=#0000ff>REMOVING from current actionType: TURNED OFFF!! SOUND</color></b>");
        destroyInProgress = false;
    }
}

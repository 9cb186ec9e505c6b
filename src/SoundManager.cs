/*
 * Loads music and effect clips from Resources and plays them on three assigned audio sources.
 * PlaySound maps each Sounds value to its clip and a default source and starts it now or after a
 * delay, StopSound halts the source a sound belongs to, and TransitionMusic chains both for each
 * game stage, using clip lengths as delays so pieces play back to back. Start must run first, as
 * the clip fields stay null until then.
 */
using UnityEngine;
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// The first seven values default to the bgm source and the rest to sfx; PlaySound and
    /// StopSound each repeat this split, so a new value needs a case in both.
    /// </summary>
    public enum Sounds
    {
        titleTheme,
        characterIntro,
        goodEnd,
        badEnd,
        normalShopping,
        pressureShopping,
        outOfTime,
        buyItem,
        error,
        validate,
        speedUp,
        enterShop,
        leaveShop
    }
    public enum Transitions
    {
        startGame,
        enterShop,
        hurryUp,
        leaveShopSuccessful,
        leaveShopFailure
    }

    AudioClip titleTheme;
    AudioClip characterIntro;
    AudioClip goodEnd;
    AudioClip badEnd;
    AudioClip normalShopping;
    AudioClip pressureShopping;
    AudioClip outOfTime;
    AudioClip buyItem;
    AudioClip error;
    AudioClip validate;
    AudioClip speedUp;
    AudioClip enterShop;
    AudioClip leaveShop;

    /// <summary>
    /// Each holder needs an AudioSource, fetched on every call; a source plays one clip at a time,
    /// so sounds meant to overlap go on different holders.
    /// </summary>
    public GameObject bgmSource;
    public GameObject sfxSource;
    public GameObject transitionSource;

    public Sounds soundToPlay;
    public Transitions transitionToPlay;

    // Start is called before the first frame update
    void Start()
    {
        // Paths are relative to a Resources folder and omit the file extension; a missing asset
        // leaves its field null.
        titleTheme = Resources.Load<AudioClip>("AudioSamples/Title Theme - Find You");
        characterIntro = Resources.Load<AudioClip>("AudioSamples/Character Introduction");
        goodEnd = Resources.Load<AudioClip>("AudioSamples/Good End - Home");
        badEnd = Resources.Load<AudioClip>("AudioSamples/Bad End - Game Over");
        normalShopping = Resources.Load<AudioClip>("AudioSamples/Normal BGM");
        pressureShopping = Resources.Load<AudioClip>("AudioSamples/Pressure BGM");
        outOfTime = Resources.Load<AudioClip>("AudioSamples/Time's Up");
        buyItem = Resources.Load<AudioClip>("AudioSamples/SFX/Buy Item");
        error = Resources.Load<AudioClip>("AudioSamples/SFX/Error");
        validate = Resources.Load<AudioClip>("AudioSamples/SFX/Validate");
        speedUp = Resources.Load<AudioClip>("AudioSamples/SFX/Speed Up");
        enterShop = Resources.Load<AudioClip>("AudioSamples/SFX/Enter Shop");
        leaveShop = Resources.Load<AudioClip>("AudioSamples/SFX/Leave Shop");
    }

    /// <summary>
    /// A passed source overrides the default holder; since the clip is reassigned before playing, a
    /// second call on the same source replaces the first one's clip and timing.
    /// </summary>
    public void PlaySound(Sounds sound, float delay = 0, AudioSource source = null)
    {
        switch (sound)
        {
            case Sounds.titleTheme:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = titleTheme;
                break;
            case Sounds.characterIntro:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = characterIntro;
                break;
            case Sounds.goodEnd:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = goodEnd;
                break;
            case Sounds.badEnd:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = badEnd;
                break;
            case Sounds.normalShopping:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = normalShopping;
                break;
            case Sounds.pressureShopping:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = pressureShopping;
                break;
            case Sounds.outOfTime:
                if (source == null) source = bgmSource.GetComponent<AudioSource>();
                source.clip = outOfTime;
                break;
            case Sounds.buyItem:
                if (source == null) source = sfxSource.GetComponent<AudioSource>();
                source.clip = buyItem;
                break;
            case Sounds.error:
                if (source == null) source = sfxSource.GetComponent<AudioSource>();
                source.clip = error;
                break;
            case Sounds.validate:
                if (source == null) source = sfxSource.GetComponent<AudioSource>();
                source.clip = validate;
                break;
            case Sounds.speedUp:
                if (source == null) source = sfxSource.GetComponent<AudioSource>();
                source.clip = speedUp;
                break;
            case Sounds.enterShop:
                if (source == null) source = sfxSource.GetComponent<AudioSource>();
                source.clip = enterShop;
                break;
            case Sounds.leaveShop:
                if (source == null) source = sfxSource.GetComponent<AudioSource>();
                source.clip = leaveShop;
                break;
            default:
                throw new System.Exception("Attempting to play unknown Sound");
        }
        // Delay is in seconds; zero or negative plays at once.
        if(delay > 0) source.PlayDelayed(delay);
        else source.Play();
    }

    /// <summary>
    /// Stops the whole source, not the clip, so stopping any music value silences whatever the bgm
    /// source holds.
    /// </summary>
    public void StopSound(Sounds sound)
    {
        AudioSource source = null;
        switch (sound)
        {
            case Sounds.titleTheme:
            case Sounds.characterIntro:
            case Sounds.goodEnd:
            case Sounds.badEnd:
            case Sounds.normalShopping:
            case Sounds.pressureShopping:
            case Sounds.outOfTime:
                source = bgmSource.GetComponent<AudioSource>();
                break;
            case Sounds.buyItem:
            case Sounds.error:
            case Sounds.validate:
            case Sounds.speedUp:
            case Sounds.enterShop:
            case Sounds.leaveShop:
                source = sfxSource.GetComponent<AudioSource>();
                break;
            default:
                throw new System.Exception("Attempting to stop unknown Sound");
        }
        source.Stop();
    }

    public void TransitionMusic(Transitions transition)
    {
        AudioSource source = transitionSource.GetComponent<AudioSource>();
        switch (transition)
        {
            // With a 1.5 s validate clip, the intro starts on bgm at 1.5 s.
            case Transitions.startGame:
                PlaySound(Sounds.validate);
                PlaySound(Sounds.characterIntro, delay: validate.length);
                break;
            case Transitions.enterShop:
                // The enter-shop effect goes on the transition source because validate is about to
                // take sfx and would replace it there.
                PlaySound(Sounds.enterShop, delay: validate.length, source: source);
                PlaySound(Sounds.validate);
                StopSound(Sounds.characterIntro);
                // Shopping music starts once validate and then the enter-shop effect have played.
                PlaySound(Sounds.normalShopping, delay: validate.length + enterShop.length);
                break;
            case Transitions.hurryUp:
                // Speed-up plays on sfx, pressure music on the transition source after it, then
                // out-of-time on bgm after both: a 2 s speed-up and a 60 s pressure track start
                // out-of-time at 62 s.
                PlaySound(Sounds.speedUp);
                StopSound(Sounds.normalShopping);
                PlaySound(Sounds.pressureShopping, delay: speedUp.length, source: source);
                PlaySound(Sounds.outOfTime, delay: speedUp.length + pressureShopping.length);
                break;
            case Transitions.leaveShopSuccessful:
                // The transition source may still hold the pressure music and bgm the queued
                // out-of-time clip; both are stopped before the ending is queued on bgm after the
                // leave-shop effect.
                PlaySound(Sounds.leaveShop);
                if (source.isPlaying) source.Stop();
                StopSound(Sounds.pressureShopping);
                PlaySound(Sounds.goodEnd, delay: leaveShop.length);
                break;
            case Transitions.leaveShopFailure:
                PlaySound(Sounds.leaveShop);
                if (source.isPlaying) source.Stop();
                StopSound(Sounds.pressureShopping);
                // Delay is passed by position here; the branch matches the successful one apart
                // from the ending clip.
                PlaySound(Sounds.badEnd, leaveShop.length);
                break;
            default:
                throw new System.Exception("Attempting to transition to unknown State.");
        }
    }

    void Update()
    {
        
    }
}

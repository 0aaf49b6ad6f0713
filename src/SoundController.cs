/*
 * Plays the game's music and sound effects from one object that survives scene changes. Start adds
 * one AudioSource for music, and PlayBackgroundMusic picks its clip from the active scene name.
 * Each one-shot effect gets a short-lived AudioSource of its own. The Music setting gates the
 * background track and the map's sheep and duck calls, and the Sound setting gates the other
 * effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    [Header("Main Scene")]
    public AudioClip intro;
    [Header("Map Scene")]
    public AudioClip mapBackground;
    public AudioClip menuClick;
    public AudioClip achievement;
    public AudioClip popupSlide;
    public AudioClip sheep;
    public AudioClip duck;
    [Header("Level Scene")]
    public AudioClip levelBackground;
    public AudioClip openPath;
    public AudioClip itemAppeared;
    public AudioClip enemyAppeared;
    public AudioClip lockedPath;
    public AudioClip boom;
    public AudioClip plusBooster;
    public AudioClip jumpBooster;
    public AudioClip swapBooster;
    public AudioClip hammerBooster;
    public AudioClip levelSuccess;
    public AudioClip levelFailed;
    public AudioClip activateBooster;

    /// <summary>
    /// Added in Start as the object's first AudioSource, which is why StopAllSounds spares index 0.
    /// </summary>
    AudioSource musicSource;

    //Singleton Pattern
    public static SoundController Instance { get; private set; }

    private void Start()
    {
        Instance = this;
        // Keeps this single music source alive across scene loads, so later calls can swap its
        // clip for the new scene.
        DontDestroyOnLoad(gameObject);
        musicSource = gameObject.AddComponent<AudioSource>();
        PlayBackgroundMusic();
    }

    public void PlayBackgroundMusic()
    {
        if (Game.Instance.Music == true)
        {
            if (SceneManager.GetActiveScene().name == "Main")
            {
                musicSource.clip = intro;
                musicSource.loop = false;
                musicSource.volume = 0.6f;
            }
            else if (SceneManager.GetActiveScene().name == "Map")
            {
                musicSource.clip = mapBackground;
                musicSource.loop = true;
                musicSource.volume = 0.6f;
                // Sheep first plays after 5 seconds and then every 10, and duck after 10 and then
                // every 15.
                InvokeRepeating("PlaySheepSound", 5, 10);
                InvokeRepeating("PlayDuckSound", 10, 15);
            }
            else if (SceneManager.GetActiveScene().name == "Level" || SceneManager.GetActiveScene().name == "Level1" || SceneManager.GetActiveScene().name == "Level2" ||
                     SceneManager.GetActiveScene().name == "Level11" || SceneManager.GetActiveScene().name == "Level21" || SceneManager.GetActiveScene().name == "Level31"
                     || SceneManager.GetActiveScene().name == "Level41")
            {
                // The map's animal calls are cancelled so they don't carry into level scenes. Any
                // scene name not listed here keeps the current clip and settings.
                CancelInvoke("PlaySheepSound");
                CancelInvoke("PlayDuckSound");
                musicSource.clip = levelBackground;
                musicSource.loop = true;
                musicSource.volume = 0.6f;
            }

            // Play is skipped while the source is already playing, so repeated calls don't restart
            // the track.
            if (!musicSource.isPlaying)
            {
                musicSource.Play();
            }
        }
        else
        {
            // Only the track stops. Scheduled sheep and duck calls keep firing but check Music
            // themselves.
            StopBackgroundMusic();
        }
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }

    public void StopAllSounds()
    {
        StopBackgroundMusic();
        AudioSource[] sourceList = gameObject.GetComponents<AudioSource>();
        // Starts at 1 to keep the music source, destroying every effect source still playing.
        for (int i = 1; i < sourceList.Length; i++)
            Destroy(sourceList[i]);
    }

    public void PlaySound(AudioClip clip)
    {
        if (Game.Instance.Sound == true)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>(); //We create a new AudioSource component and add it to Sound Manager.
            source.clip = clip; //Select Audio Clip
            source.Play(); //Playing..
            // The component is removed after the clip's length, so overlapping effects each have
            // their own source and none is left behind.
            Destroy(source, clip.length); //Destroy the component
        }
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        if (Game.Instance.Sound == true)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>(); //We create a new AudioSource component and add it to Sound Manager.
            source.clip = clip; //Select Audio Clip
            source.volume = volume;
            source.Play(); //Playing..
            Destroy(source, clip.length); //Destroy the component
        }
    }

    /// <summary>
    /// Gated by Music rather than Sound, because these are background ambience, played quietly at
    /// 0.2.
    /// </summary>
    public void PlaySheepSound()
    {
        if (Game.Instance.Music == true)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>(); //We create a new AudioSource component and add it to Sound Manager.
            source.clip = sheep; //Select Audio Clip
            source.volume = 0.2f;
            source.Play(); //Playing..
            Destroy(source, sheep.length); //Destroy the component
        }
    }

    public void PlayDuckSound()
    {
        if (Game.Instance.Music == true)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>(); //We create a new AudioSource component and add it to Sound Manager.
            source.clip = duck; //Select Audio Clip
            source.volume = 0.2f;
            source.Play(); //Playing..
            Destroy(source, duck.length); //Destroy the component
        }
    }
}

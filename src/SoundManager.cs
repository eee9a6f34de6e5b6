/*
 * Persistent singleton owning two AudioSources on its own GameObject, one looping background music
 * and one for effect one-shots, and also driving AudioSources passed in by callers. Awake keeps
 * the first instance across scene loads and destroys later copies; Start loads saved volumes from
 * SaveDataManager. Until Start runs both volumes are 0, so earlier play calls are silent.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{



    public static SoundManager instance;
    private AudioSource mAudio;

    private AudioSource mFxAudio;

    
    public AudioClip BGM;

    public AudioClip Click;

    public AudioClip Buy;



    private float BGMVolume;

    private float FXVolume;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            // Both sources are added only on the surviving instance, so destroyed copies never
            // create audio components.
            mAudio = gameObject.AddComponent<AudioSource>();
            mFxAudio = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            Destroy(gameObject);
        }

    }

    // Use this for initialization
    void Start()
    {
        BGMVolume = SaveDataManager.getInstance().GetBGMVolume();
        FXVolume = SaveDataManager.getInstance().GetFXVolume();
    }

    // Update is called once per frame
    void Update()
    {



    }


    public void SetBGMVolume(float _volume)
    {

        BGMVolume = _volume;
        // Applies at once to the music source but is not saved back to SaveDataManager.
        mAudio.volume = BGMVolume;
    }

    public void SetFXVolume(float _volume)
    {
        FXVolume = _volume;
        // Passed-in sources pick the new value up only at their next play call here.
        mFxAudio.volume = FXVolume;
    }

    
    public void PlayBGMSound(AudioClip _clip = null)
    {
        mAudio.loop = true;
        mAudio.playOnAwake = false;
        mAudio.clip = BGM;
        mAudio.volume = BGMVolume;
        // Plays the BGM field clip and does not restart music that is already playing.
        if (!mAudio.isPlaying) mAudio.Play();
    }

    public void StopBGMSound()
    {
        if (mAudio.isPlaying) mAudio.Stop();
    }
    
    public void PlayFXMakeSound(AudioClip _clip)
    {
        mFxAudio.loop = false;
        mFxAudio.playOnAwake = false;
        mFxAudio.volume = FXVolume;
        mFxAudio.PlayOneShot(_clip);
    }
    
    public void PlayFXSound(AudioSource _source, AudioClip _clip)
    {

        _source.loop = false;
        _source.playOnAwake = false;
        _source.clip = _clip;
        _source.volume = FXVolume;
        // Stopping first makes the following check always pass, so each call restarts the clip
        // from the beginning.
        if (_source.isPlaying)
        {
            _source.Stop();
        }
        if (!_source.isPlaying)
        {
            _source.Play();
        }

    }

    public void StopFXSound(AudioSource _source)
    {
        if (_source.isPlaying) _source.Stop();
    }

    public void PlayOneShotFX2DSound(AudioSource _source, AudioClip _clip)
    {
        _source.loop = false;
        _source.playOnAwake = false;
        // spatialBlend 0 plays fully 2D, while the overloads below use 1 for fully 3D positional
        // sound.
        _source.spatialBlend = 0;
        _source.volume = FXVolume;
        _source.PlayOneShot(_clip);

    }

    public void PlayOneShotFXSound(AudioSource _source, AudioClip _clip)
    {
        _source.loop = false;
        _source.playOnAwake = false;
        _source.spatialBlend = 1;
        _source.volume = FXVolume;
        _source.PlayOneShot(_clip);

    }


    public void PlayOneShotFXSound(AudioSource _source, AudioClip _clip , float _volume)
    {
        _source.loop = false;
        _source.playOnAwake = false;
        _source.spatialBlend = 1;
        // This overload ignores FXVolume and uses the given volume instead.
        _source.volume = _volume;
        _source.PlayOneShot(_clip);

    }

    public float GetFXVolume()
    {
        return FXVolume;
    }
}

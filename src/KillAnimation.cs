using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-match announcer: shows the multi-kill picture (1 to 4 kills in a row) or the suicide picture
/// for mShowTime seconds with its voice, and plays the own player's death sound.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class KillAnimation : MonoBehaviour
{
    /// <summary>
    /// The announcer picture; hidden until an announcement plays.
    /// </summary>
    public Image mKillImage;
    /// <summary>
    /// Pictures for 1, 2, 3 and 4 kills in a row, at index count - 1.
    /// </summary>
    public Sprite[] mKillSprites;
    /// <summary>
    /// Voices for 1, 2, 3 and 4 kills in a row, at index count - 1.
    /// </summary>
    public AudioClip[] mKillSounds;
    public Sprite mSuicideSprite;
    public AudioClip mSuicideSound;
    public AudioClip mDeathSound;
    public float mShowTime = 1.5f;

    AudioSource mAudio;
    Coroutine mShowCoroutine;

    void Awake()
    {
        mAudio = GetComponent<AudioSource>();
        mKillImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Announces _killCount kills in a row. Counts past the last picture use the last one.
    /// </summary>
    public void SetPlayKillAnim(int _killCount)
    {
        if (mKillSprites.Length == 0)
            return;

        int index = Mathf.Clamp(_killCount, 1, mKillSprites.Length) - 1;
        ShowImage(mKillSprites[index]);
        if (index < mKillSounds.Length)
        {
            SoundManager.instance.PlayOneShotFX2DSound(mAudio, mKillSounds[index]);
        }
    }

    public void SetSuicideAnim()
    {
        ShowImage(mSuicideSprite);
        SoundManager.instance.PlayOneShotFX2DSound(mAudio, mSuicideSound);
    }

    public void SetDeathSound()
    {
        SoundManager.instance.PlayOneShotFX2DSound(mAudio, mDeathSound);
    }

    /// <summary>
    /// A new announcement replaces the one on screen and starts its own show time.
    /// </summary>
    void ShowImage(Sprite _sprite)
    {
        if (mShowCoroutine != null)
        {
            StopCoroutine(mShowCoroutine);
        }
        mKillImage.sprite = _sprite;
        mKillImage.gameObject.SetActive(true);
        mShowCoroutine = StartCoroutine(HideImage());
    }

    IEnumerator HideImage()
    {
        yield return new WaitForSeconds(mShowTime);
        mKillImage.gameObject.SetActive(false);
        mShowCoroutine = null;
    }
}

/*
 * Plays a white screen flash in three phases driven by Update. Alpha rises at StartSpeed until it
 * passes 1, then holds for Delay seconds with the AudioListener volume at 0, then falls at
 * EndSpeed until it drops below 0. At that point the state resets and the volume returns to 1.
 * StartFlash begins or restarts the flash, and while it plays the sprite follows the camera's x
 * and y.
 */
using UnityEngine;

public class FlashBang : MonoBehaviour
{
    public SpriteRenderer mFlashbang;
    bool isPlaying = false;

    public float StartSpeed = 0;
    public float EndSpeed;

    public float Delay = 0;
    float remainingDelay;
    float fadeInAlpha;
    float fadeOutAlpha;
    public Camera mCamera;
    // Use this for initialization
    void Start ()
    {
        remainingDelay = Delay;
        // fadeInAlpha rises from 0 while the flash fades in, fadeOutAlpha falls from 1 while it
        // fades out.
        fadeInAlpha = 0f;
        fadeOutAlpha = 1f;
        mFlashbang.color = new Color(1, 1, 1, 0);
    }
	
	// Update is called once per frame
	void Update ()
    {
	    // With StartSpeed at 1, fade-in passes alpha 1 after about one second, and the hold phase
	    // starts only once fadeInAlpha exceeds 1.
	    if(isPlaying)
        {
            Color tempColor = mFlashbang.color;

            if (fadeInAlpha <= 1)
            {
                
                fadeInAlpha += Time.deltaTime * StartSpeed;
                tempColor.a = fadeInAlpha;

                mFlashbang.color = tempColor;
            }
            else
            {
                AudioListener.volume = 0;
                remainingDelay -= Time.deltaTime;

                if (remainingDelay <= 0)
                {
                    if (fadeOutAlpha >= 0)
                    {
                        fadeOutAlpha -= Time.deltaTime * EndSpeed;
                        tempColor.a = fadeOutAlpha;

                        mFlashbang.color = tempColor;
                    }
                    else
                    {
                        // Resetting the counters here lets the next StartFlash run the whole
                        // sequence again.
                        isPlaying = false;
                        tempColor.a = 0f;
                        mFlashbang.color = tempColor;
                        remainingDelay = Delay;

                        fadeInAlpha = 0f;
                        fadeOutAlpha = 1f;

                        AudioListener.volume = 1;
                    }
                }
            }
            gameObject.transform.position = new Vector3(mCamera.gameObject.transform.position.x, mCamera.gameObject.transform.position.y, 0f);
        }
	}

    public void StartFlash()
    {
        // A flash that is already playing jumps back to near full alpha (0.9) and restarts the
        // hold, instead of fading in again from 0.
        if(isPlaying)
        {
            remainingDelay = Delay;
            fadeInAlpha = 0.9f;
            fadeOutAlpha = 1f;
        }

        isPlaying = true;
    }
}

/*
 * Switches a marker between an alive icon, mIcons[0], and a death icon, mIcons[1]. After SetDeath,
 * FixedUpdate fades the icon from opaque to clear over one second. The isAlive and isDeath flags
 * make a repeated call to the same setter do nothing.
 */
using UnityEngine;

public class GPSArrowAnim : MonoBehaviour
{
    private bool isDeath;
    private bool isAlive;

    public SpriteRenderer mRenderer;
    public Sprite[] mIcons;
    private float ElapsedTime;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void FixedUpdate()
    {
        if (isDeath)
        {
            if (ElapsedTime > 0)
            {
                ElapsedTime -= Time.deltaTime;

                if (ElapsedTime <= 0)
                {
                    ElapsedTime = 0f;
                }

                // ElapsedTime doubles as alpha: it is 1 at death, 0.5 half a second later, and
                // clamped at 0.
                mRenderer.color = new Color(1, 1, 1, ElapsedTime);
            }
        }
    }

    public void SetAlive()
    {
        if (!isAlive)
        {
            mRenderer.sprite = mIcons[0];
            mRenderer.color = new Color(1, 1, 1, 1);

            isAlive = true;
            isDeath = false;
        }
    }

    public void SetDeath()
    {
        if (!isDeath)
        {
            isDeath = true;
            ElapsedTime = 1f;

            isAlive = false;

            mRenderer.sprite = mIcons[1];
            mRenderer.color = new Color(1, 1, 1, 1);
        }
    }
}

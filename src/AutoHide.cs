using UnityEngine;

/// <summary>
/// Hides its object delay seconds after it is shown, while isHide is set. The wait starts over each
/// time the object is shown.
/// </summary>
public class AutoHide : MonoBehaviour
{
    public bool isHide;
    public float delay;

    float mElapsed;

    void OnEnable()
    {
        mElapsed = 0f;
    }

    void Update()
    {
        if (!isHide)
            return;

        mElapsed += Time.deltaTime;
        if (mElapsed >= delay)
        {
            gameObject.SetActive(false);
        }
    }
}

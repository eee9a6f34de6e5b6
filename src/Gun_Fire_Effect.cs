using UnityEngine;

/// <summary>
/// The muzzle flash. Whoever instantiates it sets delay, the seconds it is shown; it then removes
/// itself. A template left at 0 is kept.
/// </summary>
public class Gun_Fire_Effect : MonoBehaviour
{
    public float delay;

    void Update()
    {
        if (delay <= 0f)
        {
            return;
        }

        delay -= Time.deltaTime;

        if (delay <= 0f)
        {
            Destroy(gameObject);
        }
    }
}

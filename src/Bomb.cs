/*
 * Runs a planted bomb that counts down from bombDelay, beeping faster as time runs out, then
 * explodes. Start turns on TorusGameManager's plant timer and sets RoundToTimer to bombDelay.
 * While isBoom is true, each Update runs CrashTheBomb, which lowers the timer, picks the beep
 * interval, and at zero clears isBoom and starts Boommm. Boommm resets the own player's defuse if
 * one is active, disables the collider and sprite, and shows the particle effect. After two
 * seconds the host sends one score if the own player is on team 1 or 2, and the bomb is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    private AudioSource BeeSoundSource;
    public AudioClip bee;
    public AudioClip boom;
    private bool isPlay;
    private float playDelay;

    public GameObject Particle;

    private BoxCollider2D BombCollider;

    public bool isBoom = true;
    public AudioSource InteractiveSound;
    public AudioClip[] mBombSound;
    public float bombDelay = 35f;

    // Start is called before the first frame update
    void Start()
    {
        BeeSoundSource = this.gameObject.GetComponent<AudioSource>();
        BombCollider = this.gameObject.GetComponent<BoxCollider2D>();

        TorusGameManager.instance.SetPlantTimerOn();
        TorusGameManager.instance.RoundToTimer = bombDelay;
    }

    // Update is called once per frame
    void Update()
    {
        if (isBoom)
        {
            CrashTheBomb();
        }
    }

    private void CrashTheBomb()
    {
        bombDelay -= Time.deltaTime;

        if (!isPlay)
        {
            // An interval is chosen only while no beep is pending. It is 1.5 s with more than 20 s
            // left, 0.75 s up to 20, 0.375 s up to 10 and 0.1875 s up to 5.
            if (bombDelay <= 5)
            {
                playDelay = 0.1875f;
            }
            else if (bombDelay <= 10)
            {
                playDelay = 0.375f;
            }
            else if (bombDelay <= 20)
            {
                playDelay = 45f / 60f;
            }
            else if (20 < bombDelay)
            {
                playDelay = 90f / 60f;
            }
        }

        // When the interval runs out, one beep plays and isPlay clears. The next frame then picks
        // a fresh interval for the time that remains.
        playDelay -= Time.deltaTime;
        if (playDelay <= 0f)
        {
            isPlay = false;
            SoundManager.instance.PlayOneShotFXSound(BeeSoundSource, bee);
        }
        else
        {
            isPlay = true;
        }

        if (bombDelay <= 0)
        {
            isBoom = false;

            StartCoroutine(Boommm());
        }
    }

    IEnumerator Boommm()
    {
        if (TorusGameManager.instance.GetOwnPlayer().isDefuse)
        {
            TorusGameManager.instance.GetOwnPlayer().ResetDefuse();
        }

        BombCollider.enabled = false;

        SoundManager.instance.PlayOneShotFXSound(BeeSoundSource, boom);
        this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        Particle.SetActive(true);

        yield return new WaitForSeconds(2f);

        if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 1)
        {
            if (TorusNetworkManager.instance.mMyHost)
            {
                TorusGameManager.instance.GetOwnPlayer().SendEmitScore(1);
            }
        }
        else if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum == 2)
        {
            if (TorusNetworkManager.instance.mMyHost)
            {
                TorusGameManager.instance.GetOwnPlayer().SendEmitScore(1);
            }
        }

        Destroy(this.gameObject);
    }
}

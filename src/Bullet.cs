/*
 * Flies a reusable projectile in a straight line and retires it by deactivating it, never
 * destroying it. Init aims and places it, and Shoot activates it and restarts a five second
 * lifetime. A hit on a player whose socket id differs from the bullet's ends it early and passes
 * that player's id to ownHitAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [HideInInspector] public System.Action<string> ownHitAction;
    public string m_SocketID;
    public GameObject sprite;
    public float bulletSpeed;
    public float m_Angle;
    Vector2 m_MoveVec;
    IEnumerator m_SelfDestroyCoroutine;

    void Awake()
    {
    }

    public void Init(float angle, float x, float y)
    {
        m_Angle = angle;
        // Headings run clockwise from up (0 gives (0,1), 90 gives (1,0)) while a positive Euler z
        // turns counterclockwise, so the sprite takes the negated angle to face its travel
        // direction.
        sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_Angle));
        transform.position = new Vector2(x, y);
    }

    public void Shoot()
    {
        gameObject.SetActive(true);

        if (m_SelfDestroyCoroutine != null)
        {
            StopCoroutine(m_SelfDestroyCoroutine);
        }

        // Stopping the earlier timer first keeps a reused bullet from being hidden early by a
        // coroutine left over from its previous shot.
        m_SelfDestroyCoroutine = SelfDestroy();
        StartCoroutine(m_SelfDestroyCoroutine);
    }


    void FixedUpdate()
    {
        m_MoveVec = Vector2FromAngle(m_Angle);
        transform.Translate(m_MoveVec * bulletSpeed * Time.deltaTime);
    }


    Vector2 Vector2FromAngle(float angle)
    {
        // convert from degrees to radians
        float radian = angle * Mathf.Deg2Rad;

        // normalize 
        return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian)).normalized;
    }


    IEnumerator SelfDestroy()
    {
        yield return new WaitForSeconds(5.0f);
        gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 9)
        {
            //충돌체 플레이어
            PlayerManager pm = collision.transform.GetComponent<ColliderBridge>().TargetTransform.GetComponent<PlayerManager>();

            //자기 자신일경우 예외처리
            if (pm.m_SocketID != m_SocketID)
            {
                Debug.Log("Bullet Hit");

                if (m_SelfDestroyCoroutine != null)
                {
                    StopCoroutine(m_SelfDestroyCoroutine);
                }

                gameObject.SetActive(false);

                if (ownHitAction != null)
                {
                    Debug.Log("BulletHitAction");
                    ownHitAction(pm.m_SocketID);
                }
            }
        }
    }
}

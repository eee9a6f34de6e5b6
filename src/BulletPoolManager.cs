using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/*
 * 각 플레이어가 사용할 총알의 Pool을 만들어 보관한다. 귀찮으니까 싱글톤으로 만든다.
 */
public class BulletPoolManager : MonoBehaviour
{
    public static BulletPoolManager instance;
    
    public Bullet mBulletPrefab;
    public int mMaxBullet;

    /// <summary>
    /// Keyed by player socket ID. Each entry holds mMaxBullet bullets.
    /// </summary>
    private Dictionary<string, List<Bullet>> mBulletPoolDic;
    /// <summary>
    /// x is the next slot to hand out and y is the pool size, forming a ring index.
    /// </summary>
    private Dictionary<string, Vector2Int> mBulletIndexDic;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        mBulletPoolDic = new Dictionary<string, List<Bullet>>();
        mBulletIndexDic = new Dictionary<string, Vector2Int>();
    }

    /*
     * 총알 Pool을 초기화한다.
     * 이는 한 번의 게임 플레이 마다 한다. 왜냐하면 플레이어가 나갔다가 다시 들어오는 경우를 고려했기 때문.
     * 즉, 플레이어와 함께 재생성하는 개념이다.
     */
    public void ReleaseBulletPool()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        if (mBulletPoolDic != null)
        {
            mBulletPoolDic.Clear();
        }

        if (mBulletIndexDic != null)
        {
            mBulletIndexDic.Clear();
        }
    }
    /// <summary>
    /// Run this once per player after ReleaseBulletPool. A duplicate id makes Dictionary.Add throw.
    /// Release destroys the earlier holders with their bullets and clears the dictionaries.
    /// </summary>
    public void InitBulletPool(string id, System.Action<string> ownHitAction = null)
    {
        //리스트 초기화
        mBulletPoolDic.Add(id,new List<Bullet>());
        //총 관리할 총알 계산 Index
        mBulletIndexDic.Add(id, new Vector2Int(0, mMaxBullet));

        //SocketID 이름으로 게임오브젝트 만들기
        GameObject holder = new GameObject(id);
        holder.transform.SetParent(transform);
        
        //Pool 만들기
        for (int i = 0; i < mMaxBullet; i++)
        {
            Bullet bullet = Instantiate(mBulletPrefab, holder.transform);
            bullet.m_SocketID = id;

            if (ownHitAction != null)
            {
                bullet.ownHitAction = ownHitAction;
            }
            
            mBulletPoolDic[id].Add(bullet);
        }
    }

    /// <summary>
    /// Slots are reused in rotation. With mMaxBullet 3 the order is 0,1,2,0, and so on, so a bullet
    /// still in flight is taken over when the ring wraps.
    /// </summary>
    public Bullet ShootBullet(string id)
    {
        //원형배열 LoopIndex
        var bullet = mBulletPoolDic[id][mBulletIndexDic[id].x];
        var index = mBulletIndexDic[id];
        index.x++;
        if (index.x >= index.y)
        {
            index.x = 0;

        }

        mBulletIndexDic[id] = index;

        return bullet;
    }

    /// <summary>
    /// If count exceeds the pool size, the same Bullet appears more than once in the result.
    /// </summary>
    public Bullet[] ShootBullet(string id, int count)
    {
        Bullet[] bullets = new Bullet[count];
        for (int i = 0; i < count; i++)
        {
            //원형배열 LoopIndex
            bullets[i] = mBulletPoolDic[id][mBulletIndexDic[id].x];
            var index = mBulletIndexDic[id];
            index.x++;
            if (index.x >= index.y)
            {
                index.x = 0;
            }

            mBulletIndexDic[id] = index;
        }
        


        return bullets;
    }
}

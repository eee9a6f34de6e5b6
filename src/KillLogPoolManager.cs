/*
 * Shows kill-feed entries from a fixed pool that is reused in round-robin order. Awake clones the
 * prefab mPoolMax times under the manager's own transform and then destroys the prefab.
 * SetSkillInfo fills the entry at the current index, moves it under the visible parent and
 * advances the index with wraparound, so once every slot is in use the oldest entry is
 * overwritten. Each entry counts down its own timer in FixedUpdate and returns itself to the
 * waiting parent when the timer runs out. EndGame hides every entry at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class KillLogData
{
	public string attacker;
	public string hitter;
	public WEAPONTYPE type;
	public string weaponuuid;
	public int attacker_team;
	public int hitter_team;
}

public class KillLogDataSet : MonoBehaviour
{
	public Text mTextAttacker;
	public Text mTextHitter;
	public Image mImageWeaponType;

	/// <summary>
	/// Seconds left before this entry hides itself. SetData sets it to 5 and DeleteData sets it to
	/// 0.
	/// </summary>
	float mVisibleTime;

	/// <summary>
	/// Both parents come from Init, so Init must run before SetData or DeleteData reparents the
	/// entry.
	/// </summary>
	Transform mWaitParent;
	Transform mVisibleParent;

	// Use this for initialization
	void Start()
	{
	}

	private void FixedUpdate()
	{
		if (gameObject.activeSelf == true)
		{
			// Time.deltaTime read inside FixedUpdate gives the fixed timestep.
			mVisibleTime -= Time.deltaTime;
			if (mVisibleTime <= 0)
			{
				DeleteData();
			}
		}
	}

	public void Init(Transform waitparent, Transform visibleparent)
	{
		mWaitParent = waitparent;
		mVisibleParent = visibleparent;
	}

	public void SetData(KillLogData _data)
	{
		// Team 1 is red and team 2 gets a fixed custom colour. Any other value keeps the colour
		// left over from this pooled entry's previous use.
		if (_data.attacker_team == 1)
		{
			mTextAttacker.color = Color.red;
		}
		else if (_data.attacker_team == 2)
		{
			mTextAttacker.color = new Color(0.5019608f, 0.6784314f, 1);
		}

		if (_data.hitter_team == 1)
		{
			mTextHitter.color = Color.red;
		}
		else if (_data.hitter_team == 2)
		{
			mTextHitter.color = new Color(0.5019608f, 0.6784314f, 1);
		}
		mTextAttacker.text = _data.attacker;
		mTextHitter.text = _data.hitter;
		// Weapon types not listed here keep the previous icon.
		switch (_data.type)
		{
			case WEAPONTYPE.GUN:
				mImageWeaponType.sprite = GunManager.getInstance().GetGun(_data.weaponuuid).mKillLogIcon;
				break;
			case WEAPONTYPE.GRENADE:
				mImageWeaponType.sprite = GrenadeManager.getInstance().GetGrenade(_data.weaponuuid).mKillLogIcon;
				break;
			case WEAPONTYPE.MELEE:
				mImageWeaponType.sprite = MeleeManager.getInstance().GetMelee(_data.weaponuuid).mKillLogIcon;
				break;
		}

		mVisibleTime = 5;
		// The entry is reparented before it is activated, so it appears inside the visible
		// container.
		transform.SetParent(mVisibleParent);
		gameObject.SetActive(true);
	}

	public void DeleteData()
	{
		mVisibleTime = 0;
		gameObject.SetActive(false);
		transform.SetParent(mWaitParent);
	}
}

public class KillLogPoolManager : MonoBehaviour
{
	public static KillLogPoolManager instance;

	public KillLogDataSet mPrefab;
	public List<KillLogDataSet> mKillLogList;

	public int mPoolMax = 10;
	int mCurrentIndex = 0;

	public Transform mVisibleParent;

	void Awake()
	{
		instance = this;

		mCurrentIndex = 0;

		mKillLogList = new List<KillLogDataSet>();

		for (int i = 0; i < mPoolMax; i++)
		{
			// The manager's transform doubles as the waiting parent for hidden entries.
			KillLogDataSet _data = Instantiate(mPrefab, transform);
			_data.Init(transform, mVisibleParent);
			mKillLogList.Add(_data);
		}

		// SetSkillInfo indexes the list directly, so mPoolMax must be at least 1.
		Destroy(mPrefab.gameObject);
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void SetSkillInfo(KillLogData _data)
	{
		// An active slot here means the index has wrapped around. With 10 slots, the 11th kill
		// reuses slot 0 while it is still showing, so it is reset first.
		if (mKillLogList[mCurrentIndex].gameObject.activeSelf == true)
		{
			mKillLogList[mCurrentIndex].DeleteData();
		}

		mKillLogList[mCurrentIndex].SetData(_data);

		++mCurrentIndex;
		if (mCurrentIndex >= mKillLogList.Count)
		{
			mCurrentIndex = 0;
		}
	}

	public void EndGame()
	{
		for (int i = 0; i < mKillLogList.Count; i++)
		{
			mKillLogList[i].DeleteData();
		}
	}
}

/*
 * Manages two pools of name tags, Targets and Targets_Other. Each is a fixed array of TargetNick
 * objects: a tag is in use when active and free when inactive. AddUser and AddOtherUser activate
 * the first inactive tag and bind it to the player; if every tag is active, the player gets no
 * tag. RemoveUser and RemoveOtherUser release each tag bound to that player, and each enable
 * releases every tag. SetNickNameMark shows Obj_Mark for 1 and hides it for 0.
 */
using UnityEngine;

public class IngameNickMark : MonoBehaviour
{
    public GameObject Obj_Mark;
    public TargetNick[] Targets;
    public TargetNick[] Targets_Other;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        ReleaseSetting();
    }

    public void SetNickNameMark(int _check)
    {
        // Any value other than 0 or 1 leaves Obj_Mark unchanged.
        switch (_check)
        {
            case 0:
                {
                    Obj_Mark.SetActive(false);
                }
                break;
            case 1:
                {
                    Obj_Mark.SetActive(true);
                }
                break;
        }
    }

    public void AddUser(PlayerManager _player)
    {
        if (Targets.Length > 0)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                if (!Targets[i].gameObject.activeSelf)
                {
                    Targets[i].gameObject.SetActive(true);
                    Targets[i].SetTarget(_player);
                    break;
                }
            }
        }
    }

    public void RemoveUser(PlayerManager _player)
    {
        if (Targets.Length > 0)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                // The loop scans the whole array without breaking, so a player bound to several
                // tags has all of them released. RemoveTarget also deactivates the tag, which
                // frees it for AddUser.
                if (Targets[i].GetTarget() == _player)
                {
                    Targets[i].RemoveTarget();
                }
            }
        }
    }

    public void AddOtherUser(PlayerManager _player)
    {
        if (Targets_Other.Length > 0)
        {
            for (int i = 0; i < Targets_Other.Length; i++)
            {
                if (!Targets_Other[i].gameObject.activeSelf)
                {
                    Targets_Other[i].gameObject.SetActive(true);
                    Targets_Other[i].SetTarget(_player);
                    break;
                }
            }
        }
    }

    public void RemoveOtherUser(PlayerManager _player)
    {
        if (Targets_Other.Length > 0)
        {
            for (int i = 0; i < Targets_Other.Length; i++)
            {
                if (Targets_Other[i].GetTarget() == _player)
                {
                    Targets_Other[i].RemoveTarget();
                }
            }
        }
    }

    private void ReleaseSetting()
    {
        if (Targets.Length > 0)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                Targets[i].RemoveTarget();
            }
        }

        if (Targets_Other.Length > 0)
        {
            for (int i = 0; i < Targets_Other.Length; i++)
            {
                Targets_Other[i].RemoveTarget();
            }
        }
    }
}

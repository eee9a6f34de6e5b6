using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Name tag that follows a PlayerManager and shows its nickname.
/// </summary>
public class TargetNick : MonoBehaviour
{
    private PlayerManager m_Target;
    public Text mName;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_Target != null)
        {
            // Sits 0.35 units below the target at z 0.
            this.gameObject.transform.position = new Vector3(m_Target.gameObject.transform.position.x, m_Target.gameObject.transform.position.y - 0.35f, 0);

            // Visibility follows isShow only for players on other teams. A teammate's name keeps
            // whatever visibility it already had.
            if (TorusGameManager.instance.GetOwnPlayer().isMyTeamNum != m_Target.isMyTeamNum)
            {
                mName.gameObject.SetActive(m_Target.isShow);
            }        
        }
    }

    public PlayerManager GetTarget()
    {
        return m_Target;
    }    

    public void SetTarget(PlayerManager _player)
    {
        // The nickname is keyed by the player's socket ID in LobbyManager.userdata.
        mName.text = LobbyManager.instance.userdata[_player.m_SocketID].nickname;
        m_Target = _player;
    }

    public void RemoveTarget()
    {
        m_Target = null;
        mName.text = string.Empty;
        this.gameObject.SetActive(false);
    }
}

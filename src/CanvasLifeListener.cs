/*
 * Registers its canvas with CanvasLifeCycle each time the object becomes active and unregisters it
 * when deactivated, and lets that cycle toggle raycast blocking on its CanvasGroup.
 */
using UnityEngine;

/*
 * 가장 상단의 Canvas를 관리하자
 */
[RequireComponent(typeof(CanvasGroup))]
public class CanvasLifeListener : MonoBehaviour
{
    CanvasGroup m_CanvasGroup;

    bool m_isStart = false;
    void Awake()
    {
        Debug.Log("Awake");
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        // m_isStart is still false during the first OnEnable, which Unity runs before Start, so
        // the first registration happens once, here.
        if (!m_isStart)
        {
            CanvasLifeCycle.getInstance().AddCanvas(this);
        }

        m_isStart = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void BlockTouch(bool _blocksRaycasts)
    {
        m_CanvasGroup.blocksRaycasts = _blocksRaycasts;
    }

    void OnEnable()
    {
        if(m_isStart)
        {
            //가장 상단의 Canvas에게 연결해줌
            Debug.Log("Enable Canvas : " + gameObject.name);
            CanvasLifeCycle.getInstance().AddCanvas(this);
        }
    }

    void OnDisable()
    {
        if (m_isStart)
        {
            //가장 상단의 Canvas에게 연결해줌
            Debug.Log("Disable Canvas : " + gameObject.name);
            // Raycasts are restored before removal because this canvas may have been blocked while
            // it sat below another one.
            BlockTouch(true);
            CanvasLifeCycle.getInstance().RemoveCanvas(this);
        }
    }

    public void CloseButton()
    {
        if (m_isStart)
        {
            Debug.Log("Close");
            //현재 Canvas 비활성화
            gameObject.SetActive(false);
        }
    }
}

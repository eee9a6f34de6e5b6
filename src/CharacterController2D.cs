using UnityEngine;

public class CharacterController2D : MonoBehaviour
{
    [SerializeField] public Collider2D mCollider;
    private Vector3 mPosition;
    // Start is called before the first frame update
    void Start()
    {
        mPosition = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// move is applied in parent space. z is reset to 0 so the object stays on the 2D plane.
    /// </summary>
    public void Move(Vector2 move)
    {
        //기존 포지션 대입, 회전성분 제거
        mPosition = transform.localPosition;
        mPosition.x += move.x;
        mPosition.y += move.y;
        mPosition.z = 0;

        transform.localPosition = mPosition;
    }
}

using UnityEngine;

/// <summary>
/// Field-of-view mesh of the watched player: a fan of mRayCount rays cast all around the player,
/// each stopped by the first wall on mWallMask or at MaxSightLength. The object sits on the player
/// and the mesh is rebuilt every frame after the players have moved; the players out of sight are
/// hidden.
/// </summary>
public class SightMeshGen : MonoBehaviour
{
    public static SightMeshGen instance;

    /// <summary>
    /// How far the player sees; set from the own player's gun.
    /// </summary>
    public float MaxSightLength;
    /// <summary>
    /// Layers that block sight.
    /// </summary>
    public LayerMask mWallMask;
    public int mRayCount = 120;
    /// <summary>
    /// The sight mesh, in this object's local space: vertex 0 is the player, vertices 1 to
    /// mRayCount are the ray ends clockwise from up.
    /// </summary>
    public Mesh mSightMesh;

    PlayerManager mTarget;
    Vector3[] mVertices;
    int[] mTriangles;

    void Awake()
    {
        instance = this;
        mSightMesh = new Mesh();
        mSightMesh.MarkDynamic();
    }

    /// <summary>
    /// The sight follows _player from now on (the own player, or the teammate being watched).
    /// </summary>
    public void SetSightMesh(PlayerManager _player)
    {
        mTarget = _player;
        BuildMesh();
    }

    void LateUpdate()
    {
        BuildMesh();
        ShowPlayersInSight();
    }

    /// <summary>
    /// A player of another team than the watched player's shows only while it stands in the sight:
    /// within MaxSightLength, with no wall between; the others always show.
    /// </summary>
    void ShowPlayersInSight()
    {
        if (mTarget == null || TorusGameManager.instance.mPlayerManagerDic == null)
            return;

        Vector2 origin = mTarget.transform.position;
        foreach (PlayerManager player in TorusGameManager.instance.mPlayerManagerDic.Values)
        {
            Vector2 toPlayer = (Vector2)player.transform.position - origin;
            player.Show(player.isMyTeamNum == mTarget.isMyTeamNum
                || (toPlayer.magnitude <= MaxSightLength && !Physics2D.Raycast(origin, toPlayer, toPlayer.magnitude, mWallMask)));
        }
    }

    void BuildMesh()
    {
        if (mTarget == null)
            return;

        if (mVertices == null || mVertices.Length != mRayCount + 1)
        {
            mVertices = new Vector3[mRayCount + 1];
            mTriangles = new int[mRayCount * 3];
        }

        Vector2 origin = mTarget.transform.position;
        transform.position = new Vector3(origin.x, origin.y, transform.position.z);

        mVertices[0] = Vector3.zero;
        for (int i = 0; i < mRayCount; i++)
        {
            // Angles run clockwise from up, as the players' aim angles do.
            float angle = i * 360f / mRayCount * Mathf.Deg2Rad;
            Vector2 dir = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
            RaycastHit2D hit = Physics2D.Raycast(origin, dir, MaxSightLength, mWallMask);
            float length = hit ? hit.distance : MaxSightLength;
            mVertices[i + 1] = dir * length;

            // Clockwise triangles (player, this ray, next ray), the last one closing the circle.
            mTriangles[i * 3] = 0;
            mTriangles[i * 3 + 1] = i + 1;
            mTriangles[i * 3 + 2] = (i + 1) % mRayCount + 1;
        }

        mSightMesh.Clear();
        mSightMesh.vertices = mVertices;
        mSightMesh.triangles = mTriangles;
        mSightMesh.RecalculateBounds();
    }
}

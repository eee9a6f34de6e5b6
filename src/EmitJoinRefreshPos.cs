/// <summary>
/// Serializable container holding two string ids and an x/y position.
/// </summary>
[System.Serializable]
public class EmitJoinRefreshPos
{
   public string targetid;
   public string id;
   public float x;
   public float y;
}

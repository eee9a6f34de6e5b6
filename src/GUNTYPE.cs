/// <summary>
/// The kind of a gun. SR is a sniper rifle: it can zoom and is held with its sub gun while not
/// zoomed. HG is a handgun, which uses the pistol animations. The others share the rifle
/// animations.
/// </summary>
public enum GUNTYPE
{
    AR,
    SR,
    HG,
    SG,
    MG,
    SMG
}

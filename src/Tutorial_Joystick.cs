/// <summary>
/// The tutorial's sticks (move, aim, grenade): the match's virtual joystick, under the name the
/// tutorial's code uses.
/// </summary>
public class Tutorial_Joystick : VirtualJoystickBehaviour
{
}

/// <summary>
/// Lists the triggers an event node can react to: level start and exit, trigger volumes, button
/// presses, player actions, custom events and hits. Values count up from 0 in order, so a member
/// inserted anywhere but the end shifts the number of every later one.
/// </summary>
public enum EventNode_Events
{
    // Script callback
    OnLevelStart,
    OnExitLevel,
    OnTriggerEnter,
    OnTriggerExit,
    OnPressButton,
    OnKickFps,
    OnEnterLadderFps,
    OnJumpBoxFps,
    OnEnterToWaterFps,
    OnFpsDeath,
    OnFpsCrouch,
    OnFpsStand,
    OnFpsJump,
    OnFpsProne,
    CustomEvent,
    OnFpsFire,
    OnFpsThrowGrenade,

    OnFighting,
    OnHitRpgBullet,
    OnHitBullet,
    OnLoadLevel,
}

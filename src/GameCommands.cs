/// <summary>
/// Numbers the commands a scripted flow node can run, split into value kinds and actions. None is 1
/// and Value_int through Value_Infinity take 2 to 9 in order. Every other member's number is set by
/// hand and out of order, so a new member needs a number no other member uses, and renumbering
/// would change what stored values mean. No member is 0, so the default value of an unset field
/// matches no name.
/// </summary>
public enum GameCommands
{
    // --------------------------------------------------------- //
    // Enum value
    // --------------------------------------------------------- //
    None = 1,
    Value_int,
    Value_Text,
    Value_Object,
    Value_vector3,
    Value_Color,
    Value_Boolean,
    Value_Transform,
    Value_Infinity,
    Value_Random = 26,
    Value_float = 52,

    // --------------------------------------------------------- //
    // Enum Action
    // --------------------------------------------------------- //

    State_Prone = 12,
    State_Crouch = 13,
    State_Stand = 14,
    State_dive = 15,

    SetHealth = 16,
    MoveToFast = 21,
    MoveToSlow = 51,
    GetCover = 23,
    SetColor = 25,
    SetEnamyTags = 27,


    //Enums of Action Command Name
    PlayLocalCutscene_Full_body = 32,
    PlayLocalCutscene_Up_body = 41,
    Show_CharacterCustomItem = 39,
    Hide_CharacterCustomItem = 40,
    ConvertToRagdoll = 33,
    Death = 42,
    Follow = 36,
    UnFallow = 37,
    Set_DetectEnamyRange = 38,    

    SetAsUnScaleTime = 43,
    SetAsScaleTime = 44,
    CustomEvent = 45,
    Knife = 46,
    Start = 47,
    RocketFire = 48,
    SetEnamy = 49,
    SetSpeedMode = 50,
    SetActorName = 53,
    Wait = 58,
    Use = 59,
    UnUse = 60,
    Open = 61,
    Close = 62,
    Move = 63,
    HolsterWeapon = 64,
    EquipWeapon = 65,
    DropWeapon = 66,
    HolsterHideWeapon = 67,
    FireTo = 68,
    PatrolState = 69,
    ActiveBulletTimeEffect =70
}

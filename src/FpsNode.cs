using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;


#endif // UNITY_EDITOR

[AddComponentMenu("NodeSystem/FPSNode")]
public class FPSNode : NodeBase {

    public enum Type {
        GunUp, Holster, Death, PlayerState, Crtl_On, Crtl_Off, DiveMask_On, DiveMask_Off, FriendlyFire, CameraLimitView = 10, Knife_On, Knide_OFF, Character, CameraShake,
        Move, Active, DeActive, ReplaceInventory, Grenade_On, Grenade_Off, ShowTouchTut, HideTouchTut, Hud_On, Hud_Off, BulletTime_1Active, BulletTime_DeActive,
        ShowTiltTut, HideTiltTut, StandCrouch_On, StandCrouch_Off
    }

    public Type type;
    public bool fastMode;
    public Vector3 shakePower;
    public float shakeRecoverSpeed = 1f;
    public enum FpsState { Prone =1 , Crouch , Stand};
    public FpsState playerState;
    public string friendlyFire_tags = string.Empty;
    public Vector2 limit;
    public enum InventoryPosition { TheFirst = 1, Second, Third, Custom, PrevWeapon }
    public InventoryPosition inventoryPosition;
    public string weaponName;
    public int currentAmmo;
    public enum CharacterType { CHA = 1, CHB }
    public CharacterType characterType;

    void Start() {
    }


    public override void Process() {
        switch (type) {
            case Type.Crtl_Off:
                InputSystem.SetInputActive(false);
                break;
            case Type.Crtl_On:
                InputSystem.SetInputActive(true);
                FPSPlayer.ActiveCam();
                GameManager.P.difficultyChange = 0f;
                break;
            case Type.CameraShake:
                GameCamera.ShakeB(shakePower, 4, 130f, shakeRecoverSpeed);
                break;
            case Type.ShowTouchTut:
                GAME_HUD.ShowTutorial();
                break;
            case Type.HideTouchTut:
                GAME_HUD.HideTutorial();
                break;
            case Type.ShowTiltTut:
                GAME_HUD.ShowTiltTutorial();
                break;
            case Type.HideTiltTut:
                GAME_HUD.HideTiltTutorial();
                break;
            case Type.StandCrouch_On:
                GAME_HUD.instance.SetStandCrouchStatus(true);
                break;
            case Type.StandCrouch_Off:
                GAME_HUD.instance.SetStandCrouchStatus(false);
                break;
            case Type.PlayerState:
                switch (playerState) {
                    case FpsState.Crouch:
                        FPSPlayer.ToCrouch();
                        break;
                    case FpsState.Stand:
                        FPSPlayer.ToStand();
                        break;
                    case FpsState.Prone:
                        break;
                }
                break;
            case Type.GunUp:
                if (inventoryPosition == InventoryPosition.Custom) {
                    FPSPlayer.GoToCustomWeapon(weaponName, currentAmmo);
                } else if (inventoryPosition == InventoryPosition.PrevWeapon) {
                    FPSPlayer.GoToPrevWeapon();
                }else
                    FPSPlayer.GunUp();

                break;
            case Type.Holster:
                FPSPlayer.Holster();
                break;
            case Type.Move:
                FPSPlayer.instance.transform.SetPositionAndRotation(transform.position, transform.rotation);
				FPSPlayer.instance.currentClip = null;
                break;
            case Type.Death:
                FPSPlayer.Death();
                break;
            case Type.Hud_On:
                GAME_HUD.Show();
                break;
            case Type.Hud_Off:
                GAME_HUD.Hide();
                break;
            case Type.CameraLimitView:
                FPSPlayer.SetYLimit(limit.y, 1f);
                FPSPlayer.SetXLimit(limit.x, 1f);
                break;
            case Type.BulletTime_1Active:
                FPSPlayer.BulletTime_1Active();
                break;

            case Type.BulletTime_DeActive:
                FPSPlayer.BulletTime_DeActive();
                break;
        }
        EndProcess(false);
    }
}

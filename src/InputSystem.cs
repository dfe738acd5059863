/*
 * Reads player input into static values and commands for FPSPlayer. In Mouse mode, Update maps
 * mouse, keyboard and joystick buttons to aim, crouch, fire and reload, and fills the look deltas
 * and LeftRight. In Mobile mode, chosen in Awake on mobile platforms, the look deltas come from
 * SetDeltaAxis. Tilt follows the accelerometer in both modes, and nothing updates while the game
 * is paused.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputSystem : MonoBehaviour
{
    public static float ControlSensitivity = 1f;

    public EventSystem eventSystem;
    public InputSystem.Type type;
    public bool PcInput;

    private bool inputActive;
    public static InputSystem p;
    public static int ControlMode;
    public static float InputDeltaX { get; private set; }

    public static float InputDeltaY { get; private set; }

    public static float LeftRight { get; private set; }

    public static float Tilt { get; private set; }

    private void Awake()
    {
        InputSystem.p = this;
        this.inputActive = true;
        if (Application.isMobilePlatform)
        {
            this.type = InputSystem.Type.Mobile;
        }
    }
    public static EventSystem GetEventSystem()
    {
        return InputSystem.p.eventSystem;
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (GameManager.P.pause)
        {
            return;
        }

        if (this.type == InputSystem.Type.Mouse)
        {
            if (InputSystem.CanWork())
            {
                if (Input.GetKeyDown(KeyCode.Mouse1) || Input.GetKeyDown(KeyCode.Joystick1Button6))
                {
                    FPSPlayer.ToggleAim();
                }

                if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.Joystick1Button0))
                {
                    FPSPlayer.ToggleCrouch();
                }

                if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Joystick1Button7))
                {
                    FPSPlayer.FireDown();
                }
                if (Input.GetKeyUp(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Joystick1Button7))
                {
                    FPSPlayer.FireUp();
                }

                if (Input.GetKeyDown(KeyCode.R) || Input.GetKeyDown(KeyCode.Joystick1Button5))
                {
                    FPSPlayer.Reload();
                }

            }
            // Mouse movement is taken raw and multiplied by 3, joystick look is per second times
            // 600, and mouse Y is inverted. For example, a raw mouse X of 2 at sensitivity 1.5
            // gives 9. When CanWork is false, all three values are zero.
            InputSystem.InputDeltaX = (!InputSystem.CanWork()) ? 0f : (Input.GetAxisRaw("Mouse X") * 3f + Input.GetAxis("Joy_axis_3") * Time.deltaTime * 600f);
            InputSystem.InputDeltaY = (!InputSystem.CanWork()) ? 0f : (-Input.GetAxisRaw("Mouse Y") * 3f + Input.GetAxis("Joy_axis_4") * Time.deltaTime * 600f);
            InputSystem.LeftRight = (!InputSystem.CanWork()) ? 0f : Input.GetAxis("Horizontal");
            InputSystem.InputDeltaX *= ControlSensitivity;
            InputSystem.InputDeltaY *= ControlSensitivity;

        }
        // Smoothed toward the accelerometer's x value at a rate of 20 per second, and toward zero
        // while input is inactive.
        InputSystem.Tilt = Mathf.Lerp(InputSystem.Tilt, (!this.inputActive) ? 0f : Input.acceleration.x, Time.deltaTime * 20f);

    }

    /// <summary>
    /// Applies the same sensitivity scaling as Mouse mode, without the factor of 3.
    /// </summary>
    public static void SetDeltaAxis(Vector2 v)
    {
        InputSystem.InputDeltaX = v.x;
        InputSystem.InputDeltaY = v.y;
        InputSystem.InputDeltaX *= ControlSensitivity;
        InputSystem.InputDeltaY *= ControlSensitivity;
    }

    /// <summary>
    /// Input counts as working only while it is active and no HUD swipe is in progress.
    /// </summary>
    public static bool CanWork()
    {
        return InputSystem.p.inputActive && !HUD_Swipe.IsWorking();
    }

    public static bool isEnable
    {
        get
        {
            return InputSystem.p.inputActive;
        }
    }

    public static bool PcMode()
    {
        // True only inside the editor with PcInput set.
        return InputSystem.p.PcInput && Application.isEditor;
    }

    public static void SetInputActive(bool active)
    {
        if (InputSystem.p)
        {
            InputSystem.p.inputActive = active;
        }
    }

    public enum Type
    {
        Mobile,
        Mouse
    }
}

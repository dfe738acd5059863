/*
 * Tracks one press and release of the mouse or touch, turns the drag into a swipe measured against
 * the screen size, and, while a prompt set up by the static Show is pending, reports the matching
 * direction to the caller's callback as 0 or 1. Show arms the single instance stored in Awake,
 * points the arrow graphics and restarts the linked timer at 7. Update measures each swipe and
 * also watches that timer. A matching swipe goes through Done, while a timer that reaches zero
 * with expiry enabled goes through Exprire, which shows a message and ends the match two seconds
 * later; hasJob lets only one of the two run per prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Swipe : MonoBehaviour
{
    public Color expireDialugeColor;
	public Hud_wave_timer timer;
    public Transform clockTransform;
    Animator animator;
    /// <summary>
    /// In each two-direction value, a swipe in the first named direction reports 0 and one in the
    /// second reports 1; single directions always report 0.
    /// </summary>
    public enum SwipeDirection
    {
        Right, Left, Up, Button,
        LeftOrUp,LeftOrButton, RightOrUp, RightOrButton, RightOrLeft,ButtonOrUp
    }
    public RectTransform aArrow;
    public RectTransform bArrow;

    /// <summary>
    /// Single instance set in Awake; the static members all go through it, and Show also uses
    /// animator, which is only assigned in Start, so Show needs this object to have started.
    /// </summary>
    static HUD_Swipe p;
    System.Action<int> act;
    SwipeDirection dir;
    /// <summary>
    /// True from Show until the first matching swipe or expiry; it is cleared before the callback
    /// runs, so the callback may call Show again for a new prompt.
    /// </summary>
    bool hasJob;
    bool hasExpire;
    bool keyDown = false;
    Vector2 lastTouchPoint;
    float lastTouchTime;

    private void Awake()
    {
        p = this;
    }
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
		if(GameManager.P.pause) return;

        // A swipe runs from the press frame to the first frame the button is no longer held; the
        // move and the elapsed seconds go to OnSwipe.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            keyDown = true;
            lastTouchPoint = Input.mousePosition;
            lastTouchTime = Time.time;
        }
        else if (keyDown && ! Input.GetKey(KeyCode.Mouse0))
        {
            keyDown = false;
            OnSwipe(((Vector2)Input.mousePosition - lastTouchPoint), Time.time - lastTouchTime);
        }

        // The timer's time is only read here; Hud_wave_timer.Tick counts it down.
        if (hasExpire && hasJob && timer.time <= 0)
            Exprire();
    }
    void OnSwipe(Vector2 delta , float t)
    {
        // Dividing by the screen size makes the 0.1 thresholds independent of resolution: on a
        // 1080-pixel-wide screen a 200-pixel move right gives x of about 0.185, past the
        // threshold.
        Vector2 sVector = new Vector2(delta.x / Screen.width, delta.y / Screen.height);

        // A swipe counts only while a prompt is pending, a callback is set and the drag lasted
        // under 0.7 seconds.
        if (hasJob)
            if (act != null)
                if (t < 0.7f)
                {
                    // Horizontal is tested before vertical, so a drag with x past 0.1 is read as
                    // left or right even when its vertical part is larger, and a direction outside
                    // the prompt does nothing and leaves the prompt pending; for example sVector
                    // (0.15, 0.4) with dir Up is ignored.
                    if (sVector.x > 0.1f)
                    {
                        if (dir == SwipeDirection.Right)
                            Done(0);
                        else if (dir == SwipeDirection.RightOrLeft)
                            Done(0);
                        else if (dir == SwipeDirection.RightOrButton)
                            Done(0);
                        else if (dir == SwipeDirection.RightOrUp)
                            Done(0);
                    }
                    else if (sVector.x < -0.1f)
                    {
                        if (dir == SwipeDirection.Left)
                            Done(0);
                        else if (dir == SwipeDirection.LeftOrButton)
                            Done(0);
                        else if (dir == SwipeDirection.RightOrLeft)
                            Done(1);
                        else if (dir == SwipeDirection.LeftOrUp)
                            Done(0);
                    }

                    else if (sVector.y > 0.1f)
                    {
                        if (dir == SwipeDirection.Up)
                            Done(0);
                        else if (dir == SwipeDirection.ButtonOrUp)
                            Done(1);
                        else if (dir == SwipeDirection.RightOrUp)
                            Done(1);
                        else if (dir == SwipeDirection.LeftOrUp)
                            Done(1);
                    }
                    else if (sVector.y < -0.1f)
                    {
                        if (dir == SwipeDirection.Button)
                            Done(0);
                        else if (dir == SwipeDirection.LeftOrButton)
                            Done(1);
                        else if (dir == SwipeDirection.ButtonOrUp)
                            Done(0);
                        else if (dir == SwipeDirection.RightOrButton)
                            Done(1);
                    }
                }
    }

    /// <summary>
    /// The hasJob check and reset make a second call for the same prompt do nothing.
    /// </summary>
    void Done(int state)
    {
        if (hasJob)
        {
            hasJob = false;
            p.animator.Play("Done");
            SoundFxManager.Play(ShareResources.instacnce.swipeAudioFx, 1);
            act(state);
        }
    }
    /// <summary>
    /// Uses the same guard as Done, but the callback is never called; a centered message in
    /// expireDialugeColor is shown instead.
    /// </summary>
    void Exprire()
    {
        if (hasJob)
        {
            hasJob = false;
            p.animator.Play("Done");
            HUD_Dialogue.P.ShowText("عدم پیروی از دستور", true, TextAnchor.MiddleCenter, null, 40, expireDialugeColor, null);
            // AA is invoked by its name string, so renaming it must be matched here.
            Invoke("AA", 2);
        }
    }
    void AA()
    {
        InGameManager.OnEndGame(false);
    }
    void ShowTimer()
    {
    }

    /// <summary>
    /// Up maps to 0, so the arrow art points Up at zero rotation; Left turns it 90 degrees, Right
    /// -90 and Button 180, and two-direction values fall through to 0.
    /// </summary>
    static float DirectionToAngle(SwipeDirection dir)
    {
        if (dir == SwipeDirection.Button)
            return -180;
        else if (dir == SwipeDirection.Left)
            return 90;
        else if (dir == SwipeDirection.Right)
            return -90;
        else if (dir == SwipeDirection.Up)
            return 0;
        else
            return 0;
    }

    /// <summary>
    /// Replaces any pending prompt and its callback. The timer is restarted even when expiry is
    /// off, where it is only hidden. Two-direction values show bArrow as well, with aArrow on the
    /// direction that reports 0 and bArrow on the one that reports 1.
    /// </summary>
    public static void Show(SwipeDirection dir, System.Action<int> onSwipe, bool hasExpire)
    {
        p.hasJob = true;
        p.dir = dir;
        p.act = onSwipe;
        p.animator.Play("Idle");
        p.timer.SetTime(7);
        p.hasExpire = hasExpire;

        p.timer.gameObject.SetActive(hasExpire);

        if (dir == SwipeDirection.Left || dir == SwipeDirection.Right || dir == SwipeDirection.Up || dir == SwipeDirection.Button)
        {
            p.aArrow.gameObject.SetActive(true);
            p.bArrow.gameObject.SetActive(false);
        }
        else
        {
            p.aArrow.gameObject.SetActive(true);
            p.bArrow.gameObject.SetActive(true);
        }
        if (dir == SwipeDirection.Button)
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Button));

        if (dir == SwipeDirection.ButtonOrUp)
        {
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Button));
            p.bArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Up));
        }

        if (dir == SwipeDirection.Left)
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Left));

        if (dir == SwipeDirection.LeftOrButton)
        {
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Left));
            p.bArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Button));
        }
        if (dir == SwipeDirection.LeftOrUp)
        {
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Left));
            p.bArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Up));
        }

        if (dir == SwipeDirection.Right)
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Right));

        if (dir == SwipeDirection.RightOrButton)
        {
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Right));
            p.bArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Button));
        }
        if (dir == SwipeDirection.RightOrLeft)
        {
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Right));
            p.bArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Left));
        }
        if (dir == SwipeDirection.RightOrUp)
        {
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Right));
            p.bArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Up));
        }

        if (dir == SwipeDirection.Up)
            p.aArrow.transform.localEulerAngles = new Vector3(0, 0, DirectionToAngle(SwipeDirection.Up));
    }

    public static void Hide()
    {

    }
    /// <summary>
    /// True while a prompt is waiting for a swipe or expiry.
    /// </summary>
    public static bool IsWorking()
    {
        return p.hasJob;
    }
}

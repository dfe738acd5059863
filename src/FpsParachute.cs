/*
 * Keeps the object on its target with an offset every LateUpdate; Open activates it and fires the
 * Open trigger, Close only fires the Close trigger, and EventHide is the one member that
 * deactivates it.
 */
using UnityEngine;

/// <summary>
/// FPSの傘システム。
/// </summary>
public class FpsParachute : MonoBehaviour
{
    /// <summary>
    /// 追従ターゲット
    /// </summary>
    public Transform target;
    /// <summary>
    /// ターゲットからのオフセット値
    /// </summary>
    public Vector3 offsetPos;
    private void LateUpdate()
    {
        transform.position = target.position;
        // The offset is added in local space after snapping to the target's world position.
        transform.localPosition += offsetPos;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("Open");
    }
    public void Close()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }
    public void EventHide()
    {
        gameObject.SetActive(false);
    }
}

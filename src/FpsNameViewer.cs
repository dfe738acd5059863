/*
 * Every 0.2 seconds, casts a ray from the screen centre of the world camera up to 90 units against
 * the name-viewer mask, ignoring triggers, and passes the hit collider's DamageCollider actor to
 * the HUD, or null when nothing qualifies.
 */
using UnityEngine;

/// <summary>
/// ネームビューワーのレイ判定スクリプト
/// </summary>
public class FpsNameViewer : MonoBehaviour
{
    /// <summary>
    /// Time before which the next ray is skipped; it starts at 0, so the first LateUpdate casts at
    /// once.
    /// </summary>
    float _nameVireweOpimazer;

    private void LateUpdate()
    {
        if(_nameVireweOpimazer < Time.time)
        {
            _nameVireweOpimazer = Time.time + 0.2f;

            Ray testRay = GameCamera.instance.worldCam.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Actor actor = null;
            RaycastHit hit;
            if (Physics.Raycast(testRay, out hit, 90.0f,GameManager.P.nameViewerMask, QueryTriggerInteraction.Ignore))
            {
                DamageCollider damageCollider = hit.collider.GetComponent<DamageCollider>();
                if (damageCollider)
                {
                    if (damageCollider.actor)
                    {
                        actor = damageCollider.actor;
                    }
                }
            }
            // Called on every cast, so a miss also reaches the HUD, as null.
            HUD_NameViewer.SetActor(actor);
        }

    }
}

/*
 * Floating experience label that stays 0.3 units above its target, turns toward the game camera
 * every frame and destroys itself once the target is gone.
 */
using UnityEngine;

public class HUD_Xp : MonoBehaviour
{

    Animator animator;
    public Transform target;
    public TextMesh tMesh;
    public TextMesh sTmesh;
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }
    void Start()
    {
        if (target)
            transform.position = target.position;
    }
    public void SetXp(int i)
    {

        // Both text meshes get the same text; 25 gives "+25 xp".
        sTmesh.text = tMesh.text = "+" + i.ToString() + " xp";

    }
    private void LateUpdate()
    {
        if (!target)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = target.position + new Vector3(0, 0.3f, 0);

        transform.LookAt(GameCamera.instance.transform);
    }
    void End()
    {
        Destroy(gameObject);
    }
}

/*
 * Fire sets the child animator's Shot trigger and rolls it by a random -20 to 20 degrees; nothing
 * happens without an animator.
 */
using UnityEngine;

public class Muzzle : MonoBehaviour
{
    private Animator animator;
    private Transform _transform;
    private float t=0;
    private int c = 0;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
    }


    public void Fire()
    {
        if (animator)
        {
            animator.SetTrigger("Shot");
            animator.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-20f, 20f));
        }
    }
}

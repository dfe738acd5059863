/*
 * Spawns one copy of the assigned prefab on Awake, when one is set.
 */
using UnityEngine;

public class NestedPerfab : MonoBehaviour
{
    public GameObject perfab;
    void Awake()
    {
        if (perfab)
        {
            Instantiate(perfab);
        }
    }

}

/*
 * Rebuilds the task list each time the panel is enabled: old rows are destroyed and one RowTask is
 * instantiated per task group in Task_Data.P, with the group handed to its Slot_Task. Awake
 * exposes the component through the static P.
 */
using UnityEngine;

public class Ctrl_Task : MonoBehaviour
{

    public static Ctrl_Task P;

    [Header("Prefab")]
    public RectTransform Content;
    public GameObject RowTask;

    private void Awake()
    {
        P = this;
    }

    void OnEnable()
    {
        InItData();
    }

    public void InItData()
    {
        foreach (Transform child in Content)
        {
            // Destroy is deferred to the end of the frame, so old rows are still children while
            // the new ones are added.
            Destroy(child.gameObject);
        }
        foreach (Task_Data.Task_Group _tg in Task_Data.P.taskGroup)
        {
            GameObject _clone = Instantiate(RowTask);
            RectTransform _cloneRect = _clone.GetComponent<RectTransform>();
            _clone.transform.SetParent(Content);
            _cloneRect.localPosition = Vector2.zero;
            _cloneRect.localScale = Vector2.one;
            _clone.GetComponent<Slot_Task>().tg = _tg;
        }
    }
}

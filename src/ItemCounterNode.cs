using UnityEngine;

#if UNITY_EDITOR

using UnityEditor;

#endif

[AddComponentMenu("NodeSystem/ItemCounterNode")]
public class ItemCounterNode : NodeBase {
    public enum Type {Add ,Done,Faild,RemoveAll }
    public Type type;
    public Sprite sprite;
    public string key;

    public override void Process() {
        switch (type) {
            case Type.Add:
                HUD_ItemCounter.instance.AddItem(sprite, key);
                break;
            case Type.Done:
                HUD_ItemCounter.instance.Done(key);
                break;
            case Type.Faild:
                HUD_ItemCounter.instance.Faild(key);
                break;
            case Type.RemoveAll:
                HUD_ItemCounter.instance.Clear();
                break;
        }
        EndProcess(false);
    }

}

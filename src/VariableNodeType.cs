/// <summary>
/// Types a blackboard variable can hold: Object is 0, Int 1, Float 2 and Boolean 3. Only Object has
/// a number set by hand and the rest count up from it, so a member added anywhere but the end
/// shifts the numbers already stored.
/// </summary>
public enum VariableNodeType
{
    /// <summary>
    /// Unity 游戏对象（如 GameObject、Component、Transform，ScriptableObject 等）
    /// <para><i>Unity game object (GameObject, Component, Transform, ScriptableObject, etc.)</i></para>
    /// </summary>
    Object = 0,

    /// <summary>
    /// 整数型 (Unity/C#: int)
    /// <para><i>Integer (Unity/C#: int)</i></para>
    /// </summary>
    Int,

    /// <summary>
    /// 单精度浮点 (Unity/C#: float)
    /// <para><i>Single precision float (Unity/C#: float)</i></para>
    /// </summary>
    Float,

    /// <summary>
    /// Bool 布尔型（读取/存储）
    /// <para><i>Boolean (read/store)</i></para>
    /// </summary>
    Boolean,
}

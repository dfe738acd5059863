// Stand-in for Polybrush's z_AttributeLayout (plain): the vertex attribute layout type that the game's
// z_AttributeLayoutContainer holds; nothing reads its fields.
namespace Polybrush
{
    [System.Serializable]
    public class z_AttributeLayout { }
}

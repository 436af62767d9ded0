// Stand-in for Unity's UnityEditor assembly. The game only imports the namespace (AddChildData.cs) and
// uses nothing from it; there is no editor here.
namespace UnityEditor
{
    public static class EditorApplication
    {
    }
}

// Stand-in for the UnityEditor namespace, which Features.cs imports without using a type from it.
namespace UnityEditor
{
	public static class EditorApplication
	{
	}
}

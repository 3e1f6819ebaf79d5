// Stand-in for the Unity engine's UI module: the scripts only name the namespace.
namespace UnityEngine.UI
{
}

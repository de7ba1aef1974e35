// Stand-in for the Unity engine (see README): UI text.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

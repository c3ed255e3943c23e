// Stand-in for the Unity engine: UnityEngine.UI.ILayoutElement and ILayoutIgnorer (the stand-in does no layout, so it asks nothing of them).
namespace UnityEngine.UI
{
    public interface ILayoutElement { }

    public interface ILayoutIgnorer { }
}

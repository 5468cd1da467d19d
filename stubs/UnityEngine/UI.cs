// Unity engine stand-in (Unity can't be had here): the UI Text that the HUD writes to.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

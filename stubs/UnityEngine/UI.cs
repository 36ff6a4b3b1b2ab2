// Stand-in for the Unity engine's UI: Image and Text keep what the game sets, for the host's text
// screen. UnityEngine.EventSystems is named by the game's scripts but nothing of it is used.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        /// <summary>Sizes the image to its sprite.</summary>
        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    // Only here so that the namespace the game's scripts name exists.
    public class EventSystem : Behaviour
    {
    }
}

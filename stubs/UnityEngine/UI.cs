// Stand-in for the game engine's UI package (UnityEngine.UI): Text, Image and Button as plain state;
// a text, sprite or button's interactable that changes is noted for the host's print.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        string current = "";
        public string text { get => current; set { ScreenPrint.Set(this, "text", current, value, "\"" + value + "\""); current = value; } }
    }

    public class Image : Graphic
    {
        Sprite current;
        public float fillAmount = 1f;
        public Sprite sprite { get => current; set { ScreenPrint.Set(this, "sprite", current?.name, value?.name, value?.name); current = value; } }
    }

    public class Button : Behaviour
    {
        bool current = true;
        public bool interactable { get => current; set { ScreenPrint.Set(this, "interactable", current, value, value ? "true" : "false"); current = value; } }
    }
}

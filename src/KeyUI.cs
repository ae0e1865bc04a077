using UnityEngine;
using UnityEngine.UI;

public class KeyUI : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //These methods should be entirely optional for every object

    ///When collected this object will call this method if it exists
    public void keycardCollected(GameObject keyCard, Key.KeyKind _color)
    {
        // Every Image under the keycard gets the same tint, the card itself included.
        Color color = KeyKindToColor(_color);
        Image[] images = keyCard.GetComponentsInChildren<Image>();
        foreach (Image image in images)
        {
            image.color = color;
        }
    }

    private Color KeyKindToColor(Key.KeyKind _kind)
    {
        switch (_kind)
        {
            case Key.KeyKind.Blue:
                return Color.blue;
            case Key.KeyKind.Purple:
                // Channels are 0 to 1, so 140/255 is about 0.55 and 32/255 is about 0.13.
                return new Color(140f / 255f, 32f / 255f, 1f, 1f); //#8c20ff
            case Key.KeyKind.Black:
                return Color.black;
            case Key.KeyKind.White:
                return Color.white;
            case Key.KeyKind.Red:
                return Color.red;
            default:
                Debug.Log("KeyKindToColor in KeyUI.CS needs that KeyKind added to it");
                // Magenta makes an unmapped kind stand out on screen as well as in the log.
                return Color.magenta;
        }
    }
}

// Stand-in for the third-party outline effect, a renderer part: it draws nothing; enabled tells
// whether the outline would be lit.
public class Outline : UnityEngine.MonoBehaviour
{
    public float OutlineWidth;
}

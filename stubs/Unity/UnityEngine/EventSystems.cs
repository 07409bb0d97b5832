// Stand-in for the UnityEngine.EventSystems namespace (Unity UI events): Card.cs and ColliderCard.cs
// import it but use none of its types. A namespace only crosses assemblies with a type in it.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

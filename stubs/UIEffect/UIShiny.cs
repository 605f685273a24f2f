// Stand-in for UIEffect's UIShiny: the shine effect on a UI graphic, here only a component that is enabled or not.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIShiny : MonoBehaviour
    {
    }
}

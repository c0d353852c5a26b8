// Stand-in for the Standard Assets blur image effect: a behaviour that can be enabled and
// disabled, drawing nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour
    {
    }
}

// Stand-in for Unity's UI slider, which cannot run here: the value stays between minValue and maxValue.
namespace UnityEngine.UI;

public class Slider : MonoBehaviour
{
    public float minValue, maxValue = 1;
    float current;
    public float value { get => current; set => current = System.Math.Clamp(value, minValue, maxValue); }
}

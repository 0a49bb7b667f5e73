using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raises the attached slider by regSpeed per second; the slider clamps to its maximum.
/// </summary>
public class HealthCon : MonoBehaviour
{
    Slider HealthBar;
    public float regSpeed = 1;
    // Start is called before the first frame update
    void Start()
    {
        HealthBar = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        HealthBar.value += Time.deltaTime * regSpeed;
    }
}

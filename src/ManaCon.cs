using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Refills mana at regSpeed per second; bossAbilities spends from the same slider.
/// </summary>
public class ManaCon : MonoBehaviour
{
    Slider manaBar;
    public float regSpeed = 1;
    // Start is called before the first frame update
    void Start()
    {
        manaBar = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        manaBar.value += Time.deltaTime * regSpeed;
    }
}

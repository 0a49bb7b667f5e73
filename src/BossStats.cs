using UnityEngine;

/// <summary>
/// Holds a CharAttributes asset for the boss; it has no logic of its own.
/// </summary>
public class BossStats : MonoBehaviour
{
   public CharAttributes charAttribute;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

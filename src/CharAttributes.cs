using UnityEngine;

/// <summary>
/// Data asset for character stats, created from the Player menu.
/// </summary>
[CreateAssetMenu(menuName="Player/Create CharAttributes")]
public class CharAttributes : ScriptableObject
{
    //Character Description
    public string charDescription;
    public Sprite icon;

    //Character Attributes
    //Vitality
    public int health;
    public int mana;

    //Character Level
    public int charLevel;
    public int currExperience;
    public int experienceTillNextLevel;

    //Power
    public int attackDamage;
    public int attackPower;

    //Defence
    public int  armor;
    public int magicReduction;
    
    //Speed
    public int attackSpeed;
    public int cooldownReduction;

    //Attack Range
    public int attackRange;

    //Movement Speed
    public int movementSpeed;
    
    //Animation Clips
    public AnimationClip idleAnim;




}

/*
 * Holds one skill's data as an asset: bossAbilities matches hotkey against input, pays manaCost
 * from its mana bar, spawns skillPrefab and writes the cursor's world point into skillTarget.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Player/Create Skill")]
public class Skills : ScriptableObject
{
    //Skill Description
    public string description;
    public Sprite icon;
    
    //Skill Attributes
    public int damage;
    public int manaCost;
    public KeyCode hotkey;
    //Animation Clips
    public AnimationClip animationClip;
    [HideInInspector]
    public Vector3 skillTarget;
    public GameObject skillPrefab;
}

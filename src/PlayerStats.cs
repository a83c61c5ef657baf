/*
 * Asset holding a player's name and weapon and radar values, created from the Player Stats menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewPlayerStasts", menuName = "Player Stats")]
public class PlayerStats : ScriptableObject
{
    public string playerName;
    public int gunDameg;
    public int missleDameg;
    public int missleNumber;
    public float rpm; 
    public float gunRange;
    public int radarRagne;
}

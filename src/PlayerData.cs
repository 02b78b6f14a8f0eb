/*
 * Fields saved as JSON in PlayerData.savedata: position, current and maximum health, and the game
 * time vector.
 */
using UnityEngine;

public class PlayerData
{
    public Vector3 position;
    public int health;
    public int maxHealth;
    public Vector3 time;

}

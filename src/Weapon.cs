using UnityEngine;

/// <summary>
/// Data structure to store weapon stats. Used primarily to transfer weapon stats from the editor to play.
/// </summary>
public class Weapon {
    /// <summary>
    /// Also becomes the GameObject name and the pickup message.
    /// </summary>
    public string name = string.Empty;      //weapon name
    public int shots = 1;                   //how many are fired per pull
    public int crit = 20;                   //percentile chance to crit
    /// <summary>
    /// Not used for lasers.
    /// </summary>
    public float bullet_force;              //how fast the bullets travel
    public float damage;                    //how much damage they deal
    /// <summary>
    /// WeaponAttuner uses its reciprocal as the fire delay, so it should be above zero.
    /// </summary>
    public float fire_speed;                //how often the gun shoots
    public float reload_speed;              //how  long the gun takes to reload
    public float draw_speed;
    public float accuracy;                  //cone of spread
    public float melee_speed;               //how fast they melee
    public float melee_damage;              //how much damage they deal in melee
    public float sight_speed;               //how fast the sights snap
    /// <summary>
    /// Truncated to int before use; each clip holds twice this, so max ammo is four clips.
    /// </summary>
    public float clip_size;                 //max ammo is 8x the clip size
    public bool automatic;                  //boolean for whether or not it fires when you hold down
    public bool triggerFingers;
    /// <summary>
    /// Only the integer part is used, picking the name colour for 0 to 7.
    /// </summary>
    public float value;                     //how valuable the gun is
    public projectile_type proj;            //projectile type
    public weapon_type type;                //weapon type
    public damage_type damage_type;         //damage type
    public BarrelMods barrel;               //barrel mod
    public ClipMods clip;                   //clip mod
    public StockMods stock;                 //stock mod
    public Extra extra;                     //extra
}

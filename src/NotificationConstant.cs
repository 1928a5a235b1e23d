/*
 * String names of NotificationCenter events, each grouped with the payload keys sent alongside it;
 * EVENT_GAMEOVER matches the literal that GameController.GameOver posts.
 */
using UnityEngine;

public class NotificationConstant
{
    public const string EVENT_SHAKE_SCREEN      = "OnShakeScreen";      // message for camera shake.
    public const string SHAKE_TIME              = "SHAKE_TIME";         // Float -
    public const string SHAKE_STRENGTH          = "SHAKE_STRENGTH";     // Float -
    public const string SHAKE_VIBRATO           = "SHAKE_VIBRATO";      // Int -
    public const string SHAKE_RANDOMNESS        = "SHAKE_RANDOMNESS";   // Float -
    public const string SHAKE_DIRECTION         = "SHAKE_DIRECTION";   // Float -

    /// <summary>
    /// Radar events; ENEMY_DIRECTION keys the direction payload of the show event.
    /// </summary>
    public const string EVENT_SHOW_ENEMY_RADAR = "OnShowEnemyRadar";
    public const string ENEMY_DIRECTION = "ENEMY_DIRECTION";
    
    public const string EVENT_HIDE_ENEMY_RADAR = "OnHideEnemyRadar";

    public const string EVENT_CLOSE_SETTING     = "OnCloseSetting";

    public const string EVENT_BOSS_DEAD         = "OnBossDead";
    public const string EVENT_GAMEOVER          = "OnGameOver";

    /// <summary>
    /// Manual event; the three MANUAL_ITEM keys below go with it.
    /// </summary>
    public const string EVENT_SHOW_MANUAL_ITEM          = "OnShowManualItem";
    public const string MANUAL_ITEM_RANGED              = "MANUAL_ITEM_RANGED";
    public const string MANUAL_ITEM_MELEE               = "MANUAL_ITEM_MELEE";
    public const string MANUAL_ITEM_ENEMY               = "MANUAL_ITEM_ENEMY";
}

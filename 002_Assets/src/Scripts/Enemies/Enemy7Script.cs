/*
 * Enemy that adds nothing to EnemyRamScript's behaviour.
 */
using UnityEngine;

public class Enemy7Script : EnemyRamScript { }

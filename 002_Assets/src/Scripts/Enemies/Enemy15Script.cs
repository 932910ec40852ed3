/*
 * Enemy that adds nothing to EnemyBaseScript's behaviour.
 */
using UnityEngine;

public class Enemy15Script : EnemyBaseScript { }

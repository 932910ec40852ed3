/*
 * Enemy that adds nothing to EnemyBaseScript's behaviour.
 */
using UnityEngine;

public class Enemy20Script : EnemyBaseScript { }

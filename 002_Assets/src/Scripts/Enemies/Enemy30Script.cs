/*
 * Enemy that adds nothing to EnemyBlockerScript's behaviour.
 */
using UnityEngine;

public class Enemy30Script : EnemyBlockerScript { }

/*
 * Carries only a description string for a ship box in the UI.
 */
using UnityEngine;

public class ShipBox : MonoBehaviour
{
    public string Description;
}

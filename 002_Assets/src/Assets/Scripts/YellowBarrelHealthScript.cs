using UnityEngine;

// A red barrel under its own name; LevelInstantiateScript marks some to drop an ammo-strength pickup.
public class YellowBarrelHealthScript : RedBarrelHealth
{
}

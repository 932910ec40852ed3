// Stand-in for the asset-store package 2DxFX: the sprite effect scripts keep their settings; nothing is drawn.
using UnityEngine;

public class _2dxFX_BlackHole : MonoBehaviour
{
	public float _Hole, Distortion;
}

public class _2dxFX_ColorChange : MonoBehaviour
{
	public float _HueShift, _ValueBrightness;
}

public class _2dxFX_DestroyedFX : MonoBehaviour
{
	public float Destroyed;
}

public class _2dxFX_Hologram2 : MonoBehaviour
{
}

public class _2dxFX_Lightning : MonoBehaviour
{
}

public class _2dxFX_PlasmaShield : MonoBehaviour
{
}

public class _2dxFX_Teleportation : MonoBehaviour
{
	public float Teleportation;
}

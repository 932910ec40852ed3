// Stand-in for the asset-store package Camera Filter Pack: the camera filter scripts keep their settings; nothing is drawn.
using UnityEngine;

public class CameraFilterPack_AAA_SuperComputer : MonoBehaviour
{
	public static float ChangeAlphaHexa;
}

public class CameraFilterPack_AAA_SuperHexagon : MonoBehaviour
{
	public static float ChangeAlphaHexa;
}

public class CameraFilterPack_Blur_Bloom : MonoBehaviour
{
	public static float ChangeAmount;
}

// 1 leaves the picture as it is, 0 is black
public class CameraFilterPack_Colors_Brightness : MonoBehaviour
{
	public static float ChangeBrightness = 1f;
}

public class CameraFilterPack_Distortion_ShockWave : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave1 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave2 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave3 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave4 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave5 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave6 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_Distortion_ShockWave7 : MonoBehaviour
{
	public float PosX, PosY;
}

public class CameraFilterPack_FX_Glitch1 : MonoBehaviour
{
}

public class CameraFilterPack_NightVisionFX : MonoBehaviour
{
}

public class CameraFilterPack_Vision_Aura : MonoBehaviour
{
	public static float ChangeValue;
}

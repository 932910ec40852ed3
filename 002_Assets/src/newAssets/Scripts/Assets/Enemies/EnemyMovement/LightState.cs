public enum LightState
{
	LightsOn,
	LightsOff
}

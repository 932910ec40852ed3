/*
 * One tutorial step: its kind, its text, the event it awaits, its setup action, and the
 * indicator's position and size as Vector2 values.
 */
using UnityEngine;

public class TutorialStepData
{
    public TutorialStepType Type;
    public string Text;
    public TutorialEventType Event;
    public TutorialSetupType SetupType;
    public Vector2 IndicatorPos;
    public Vector2 IndicatorSize;
}

/*
 * One tutorial stage: its TutorialStageType and its list of TutorialStepData steps.
 */
using System.Collections.Generic;

public class TutorialStageData
{
    public TutorialStageType Type;
    public List<TutorialStepData> Steps;
}

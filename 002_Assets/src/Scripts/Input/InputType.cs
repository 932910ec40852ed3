public enum InputType
{
    MouseKeyboardNoAim,
    Controller
}

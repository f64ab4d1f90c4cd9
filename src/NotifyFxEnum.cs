/// <summary>
/// The kind of NotifyFX animation: a looping scale pulse or a shake.
/// </summary>
public enum NotifyFxEnum
{
    pulsnitb,
    shake
}

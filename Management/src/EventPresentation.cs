/*
 * Classifies an event code and quit flag once through GetEventColor, then maps that class to a row
 * colour or to a configured sound. This keeps colour and sound consistent for the same event.
 */
using Core.DeviceTypes;
using System.Drawing;
using Telvanor.Configuration;

internal static partial class EventPresentation
{
    public static Color GetColorByEvent(int eventCode, bool isQuit)
    {
        EventColors eventColor = GetEventColor(eventCode, isQuit);

        switch (eventColor)
        {
            case EventColors.ClassA:
                return Color.FromArgb(255, 204, 102);
            case EventColors.ClassB:
                return Color.Red;
            case EventColors.UnVerified:
                return Color.FromArgb(204, 204, 153);
        }
        // Any class without a case here gets a white background.
        return Color.White;
    }

    public static string GetSoundByEvent(int eventCode, bool isQuit)
    {
        var eventColor = GetEventColor(eventCode, isQuit);

        switch (eventColor)
        {
            case EventColors.ClassA:
                return Configuration.Instance.GetParameter(Strings.SoundClassAConst);
            case EventColors.ClassB:
                return Configuration.Instance.GetParameter(Strings.SoundClassBConst);
        }
        // Classes other than ClassA and ClassB play no sound and yield an empty string.
        return string.Empty;
    }
}

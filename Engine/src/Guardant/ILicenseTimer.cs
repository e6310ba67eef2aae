/*
 * Declares a contract with one method that returns an integer timer value.
 */
namespace Engine.Guardant
{
    public interface ILicenseTimer
    {
        int GetTimerLieft();
    }
}


/*
 * Guard state choices with explicit values and localized description keys; None is 0 and carries
 * the UnknownGuard key, so a default value shows that text.
 */
namespace Core.Managment
{
    /// <summary>
    /// Форма для изменения состояния ПКС
    /// </summary>
    public enum GuardEnum
    {
        [LocalizedDescription("UnknownGuard", typeof(Strings))]
        None = 0,            
        [LocalizedDescription("GuardOn", typeof(Strings))]
        GuardOn = 1,
        [LocalizedDescription("GuardOff", typeof(Strings))]
        GuardOff = 2  
    }
}

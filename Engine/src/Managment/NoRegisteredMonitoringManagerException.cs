namespace Engine.Managment
{
/// <summary>
/// Carries only a fixed message, with no inner exception or extra data.
/// </summary>
public sealed class NoRegisteredMonitoringManagerException : System.Exception
{
public NoRegisteredMonitoringManagerException() : base("No monitoring manager is registered")
{
}
}
}

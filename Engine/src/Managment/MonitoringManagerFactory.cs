/*
 * Holds one process-wide monitoring manager set through SetMonitoringManager and hands it out. It
 * also offers a disposable scope that stops monitoring of a segment when created and starts it
 * again on Dispose.
 */
namespace Engine.Managment
{
public sealed class MonitoringManagerFactory
{
private static IMonitoringManager monitoringManager;
public static void SetMonitoringManager(IMonitoringManager monitoringManager)
{
MonitoringManagerFactory.monitoringManager = monitoringManager;
}
public IMonitoringManager GetMonitoringManager()
{
if (monitoringManager == null)
throw new NoRegisteredMonitoringManagerException();
return monitoringManager;
}
/// <summary>
/// Meant for a using block. Monitoring must already be registered, because the scope stops the
/// segment immediately.
/// </summary>
public System.IDisposable GetMonitoringManagerSelfDroppable(System.Guid segmentGuid)
{
return new SelfDroppable(segmentGuid);
}
private sealed class SelfDroppable : System.IDisposable
{
private readonly System.Guid guid;
private readonly bool wasStarted;
public SelfDroppable(System.Guid guid)
{
this.guid = guid;
monitoringManager.StopMonitoring(this.guid);
wasStarted = true;
}
public void Dispose()
{
if (wasStarted) monitoringManager.StartMonitoring(guid);
}
}
}
}

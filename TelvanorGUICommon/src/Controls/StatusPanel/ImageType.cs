/*
 * Three connection states, implicitly numbered 0, 1 and 2.
 */
namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    /// <summary>
    /// ConnectedImages
    /// </summary>
    enum ImageType
    {
        Connect,
        Disconnect,
        ConnectionError
    }
}

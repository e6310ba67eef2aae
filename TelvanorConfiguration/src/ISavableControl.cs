/*
 * Contracts for controls whose state ControlSerializer saves to and restores from XML; the Guid
 * variant also exposes an identifier.
 */
#region

using System;
using System.Xml;
using Core.Logger;
#endregion

namespace Telvanor.Configuration
{
    public interface IGuidSavableControl : ISavableControl
    {
        Guid GetID();
    }

    public interface ISavableControl
    {
        XmlNode SaveConfiguration(XmlDocument mainXmlDocument);
        void LoadConfiguration(XmlNode xmlConfiguration);
    }
}

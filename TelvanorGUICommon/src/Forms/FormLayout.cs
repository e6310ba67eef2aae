/*
 * Bit-flag form layout kinds, each on its own bit, so they can be combined with bitwise OR.
 */
using System;

namespace Telvanor.GUI.Common.Forms
{
    [Flags]
    public enum FormLayout
    {
        None                    = 0,
        Configuration           = 0x1,
        Managment               = 0x2,
        Monitoring              = 0x4,
        ConfigurationVertical   = 0x8,
        SchemasConfigurator     = 0x10,
        SchemasARM              = 0x20,
        Panel                   = 0x40,
        Content                 = 0x80,
        Segments                = 0x100,
        Display                 = 0x200,
        /// <summary>
        /// All is a separate bit, 0x400, not the union of the flags above.
        /// </summary>
        All                     = 0x400

    }
}

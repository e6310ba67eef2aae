namespace Telvanor.GUI.Common.Consts
{
    /// <summary>
    /// Visualization modes. The modes have been assigned a numeric prefix, which determines their type. For example, configuration types start with a "1"
    /// </summary>
    public enum ViewModes
    {
        /// <summary>
        /// create configuration file for system 
        /// </summary>
        SystemConfig                    = 1,

        PartitionsConfig                = 2,
        PartitionGroupsConfig           = 3,
        OutputsConfig                   = 4,
        HWUsersConfig                   = 5,
        AllNodes                        = 6,

        /// <summary>
        /// Detail modes start at 101, configuration modes at 1; each detail value is its
        /// configuration value plus 100, so PartitionsConfig 2 pairs with PartitionsDetail 102.
        /// </summary>
        SystemDetail                    = 101,
        PartitionsDetail                = 102,
        PartitionGroupsDetail           = 103,
        OutputsDetail                   = 104,
        HWUsersDetail                   = 105,
        AllNodesDetaul                  = 106
    }
}

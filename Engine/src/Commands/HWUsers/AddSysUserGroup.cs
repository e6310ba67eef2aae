namespace Engine.Commands.HWUsers
{
    /// <summary>
    /// Comand for sys HW User Group add.
    /// </summary>
    public class AddSysUserGroup : AddUserGroup
    {
        /// <summary>
        /// Returns icon key.
        /// </summary>
        /// <returns>Icon key.</returns>
        public override string GetIconKey()
        {
            // Icon is taken from an embedded resource.
            return "Engine.Images.User.ico";
        }

        /// <summary>
        /// Info key
        /// </summary>
        public override string InfoKey
        {
            get
            {
                // Key that selects the info text for this command.
                return "DevInfo_SYS_USER_GROUP";
            }
        }
    }
}

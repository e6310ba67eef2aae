namespace Engine.Commands.HWUsers
{
    /// <summary>
    /// Comand for HW User Group add.
    /// </summary>
    public class AddUserGroup : AddNode
    {
        public AddUserGroup()
        {
        }

        public AddUserGroup(string key)
            : base(key)
        {
        }

        public AddUserGroup(string key, Core.Common.ApplicationType appType)
            : base(key, appType)
        {
        }

        /// <summary>
        /// Returns icon key.
        /// </summary>
        /// <returns>Icon key.</returns>
        public override string GetIconKey()
        {
            return "Engine.Images.Group.ico";
        }

        /// <summary>
        /// Info key
        /// </summary>
        public override string InfoKey
        {
            get
            {
                // The key is fixed and get-only, so groups are always created with this info key.
                return "DevInfo_USER_GROUP";
            }
        }
    }
}

/*
 * Holds an application user's ID, name, rights, password bytes and a settable Guid, and exposes
 * them through the Core.IApplicationUser getters. Two users are equal when they share the user ID
 * and object.Equals holds for their password arrays; the name, rights and Guid play no part.
 */
#region

using System;

#endregion

namespace Telvanor.Configuration
{
    public class ApplicationUser : Core.IApplicationUser
    {
        private readonly int _userID;
        private readonly string _name;
        private readonly Core.UserRights _userRights;
        private readonly byte[] _password;

        public ApplicationUser(int userID, string name, byte[] password, Core.UserRights userRights)
        {
            _userID = userID;
            _name = name;
            _userRights = userRights;
            _password = password;
        }

        public Guid Guid { get; set; }

        /// <summary>
        ///     Функция проверки эквивалентности двух пользователей.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Only an exact ApplicationUser passes the type check, so an instance of a derived
            // class never equals a plain one.
            return ReferenceEquals(this, obj) || obj.GetType() == typeof (ApplicationUser) && Equals((ApplicationUser) obj);
        }

        int Core.IApplicationUser.GetUserID()
        {
            return _userID;
        }

        string Core.IApplicationUser.GetUserName()
        {
            return _name;
        }

        public Core.UserRights GetUserRights()
        {
            return _userRights;
        }

        public Guid GetUserGuid()
        {
            return Guid;
        }

        public byte[] GetUserPassword()
        {
            return _password;
        }

        #region Equality members

        public bool Equals(ApplicationUser other)
        {
            if (ReferenceEquals(null, other))
                return false;
            // The two-argument Equals here is the static object.Equals, so two null passwords
            // match.
            return ReferenceEquals(this, other) || (other._userID == _userID && Equals(other._password, _password));
        }

        /// <summary>
        ///     Если пользователи эквивалентны, то их контрольные суммы тоже будут одинаковыми.
        /// </summary>
        public override int GetHashCode()
        {
            // Mixes the same two values that Equals compares, so equal users hash alike; for
            // example, ID 5 with a null password gives 5*397 ^ 0 = 1985.
            return _userID*397 ^ (_password != null ? _password.GetHashCode() : 0);
        }

        #endregion
    }
}

/*
 * Registers programmer types per info type and version string, and creates one through its
 * parameterless constructor on request. GetType resolves the version. A version containing
 * "Service." falls back through lower service numbers and then to "stable", while any other
 * version must match exactly.
 */
namespace Core.Programmers
{
    using System;
    using System.Collections.Generic;

    public class ProgrammerCollection
    {
        /// <summary>
        /// Outer key is the info type, and the inner map goes from version string to programmer
        /// type.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Type>> programmers = new Dictionary<Type, Dictionary<string, Type>>();

        #region Public Methods and Operators

        /// <summary>
        /// Registering the same version twice for one info type throws from Dictionary.Add.
        /// </summary>
        public void Add<T, I>(string version)
            where T : BaseCustomInfo
            where I : BaseProgrammer
        {
            Dictionary<string, Type> temp;
            if (!programmers.ContainsKey(typeof(T)))
            {
                temp = new Dictionary<string, Type>();
                temp.Add(version, typeof(I));
                programmers.Add(typeof(T), temp);
            }
            else
            {
                temp = programmers[typeof(T)];
                temp.Add(version, typeof(I));
            }
        }

        public BaseProgrammer GetProgrammer(Type type)
        {
            // Looks up the "stable" entry by exact match, since that string has no "Service."
            // part. Exceptions from construction are not caught here.
            Type pr = GetType(type, "stable");
            return pr?.GetConstructor(new Type[] { }).Invoke(new object[] { }) as BaseProgrammer;
        }

        public BaseProgrammer GetProgrammer(Type type, string version)
        {
            var pr = GetType(type, version);
            // The try covers only construction. A type without a parameterless constructor makes
            // GetConstructor return null, and the resulting Invoke failure becomes a null result.
            try
            {
                return pr?.GetConstructor(new Type[] { }).Invoke(new object[] { }) as BaseProgrammer;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Type GetType(Type type, string version)
        {
            if (!programmers.ContainsKey(type))
            {
                return null;
            }

            var servIndex = version.IndexOf("Service.");
            if (servIndex == -1)
            {
                Dictionary<string, Type> pr = programmers[type];
                return !pr.ContainsKey(version) ? null : pr[version];
            }

            // The 8 added here is the length of "Service.". For example, "X.Service.3" splits into
            // the prefix "X.Service." and the number 3.
            var verPref = version.Substring(0, servIndex + 8);
            var versuf = version.Substring(servIndex + 8);

            // Convert.ToInt32 throws FormatException when the suffix is not a number.
            var s = Convert.ToInt32(versuf);
            var pr2 = programmers[type];
            // Tries "X.Service.3", then 2, 1 and 0. The first registered one wins, and if none is
            // registered the "stable" entry or null is returned.
            for (; s >= 0; s--)
            {
                var addr = string.Format("{0}{1}", verPref, s);
                if (pr2.ContainsKey(addr))
                {
                    return pr2[addr];
                }
            }

            return pr2.ContainsKey("stable") ? pr2["stable"] : null;
        }

        public void Clear()
        {
            programmers.Clear();
        }
        #endregion
    }
}

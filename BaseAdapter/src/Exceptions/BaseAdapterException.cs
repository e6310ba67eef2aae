using System;

namespace BaseAdapter.Exceptions
{
    public class BaseAdapterException : Exception
    {
        /// <summary>
        /// Holds the text returned by Message. Derived types fill it in their constructors, and it
        /// stays null after the parameterless constructor.
        /// </summary>
        protected string message;

        public BaseAdapterException()
        {
        }

        public BaseAdapterException(string msg)
        {
            message = msg;
        }

        public BaseAdapterException(BaseAdapterException e)
        {            
            message = (e.Message);
        }

        public override string Message
        {
            get { return message; }
        }

        /// <summary>
        /// A name containing DynamicInterfaceID@ becomes "RF" plus the text after the first '@', so
        /// "DynamicInterfaceID@3" gives "RF3". Any other name is returned unchanged.
        /// </summary>
        public static string GetName(string name)
        {
            if (name.Contains("DynamicInterfaceID@"))
                return "RF" + name.Substring(name.IndexOf("@") + 1);
            else return name;
        }
    }
}

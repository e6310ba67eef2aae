/*
 * Carries the type, name, key, number and title for one info item and copies them onto an info
 * object or a tree node.
 */
using System;

namespace Core
{
    public class InfoDataInitializer
    {
        private Type type;
        private string name;
        private string key;
        private int number;
        private string title;

        public Type InfoType
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Copies only Name and Number; InfoType, Key and Title are not applied to the info.
        /// </summary>
        public virtual void DataSetter(BaseCustomInfo info)
        {
            info.Name = Name;
            info.Number = Number;
        }

        public virtual void DataSetter(Core.tree.CustomTreeNode node)
        {
            node.CustomName = Name;
            // The node's custom name is set first, then its Info gets the name and number through
            // the other overload, and Title becomes the node's text.
            DataSetter(node.Info);
            node.Text = Title;
        }
    }
}

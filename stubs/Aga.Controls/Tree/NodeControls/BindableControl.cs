// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// A node control that shows a property of the node's model object, named by <see cref="DataPropertyName"/>.
    /// </summary>
    public abstract class BindableControl : NodeControl
    {
        private readonly Dictionary<Type, PropertyInfo> properties = new Dictionary<Type, PropertyInfo>();
        private string dataPropertyName = string.Empty;

        public string DataPropertyName
        {
            get { return dataPropertyName; }
            set
            {
                dataPropertyName = value ?? string.Empty;
                properties.Clear();
                Tree?.Invalidate();
            }
        }

        /// <summary>Typing in the tree jumps to the next node whose value starts with the typed letters.</summary>
        public bool IncrementalSearchEnabled { get; set; }

        /// <summary>The user may change the value (edit the text, click the check box).</summary>
        public bool EditEnabled { get; set; }

        /// <summary>The bound property's value, or null when the object has no such property.</summary>
        internal object GetValue(TreeNodeAdv node)
        {
            PropertyInfo property = FindProperty(node);
            if (property == null || !property.CanRead)
                return null;
            try
            {
                return property.GetValue(node.Tag, null);
            }
            catch (TargetInvocationException)
            {
                // A failing getter leaves this part of the row blank rather than breaking the paint.
                return null;
            }
        }

        /// <summary>Writes the bound property; a read-only or missing property is left as it is.</summary>
        internal void SetValue(TreeNodeAdv node, object value)
        {
            PropertyInfo property = FindProperty(node);
            if (property == null || !property.CanWrite)
                return;
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
                value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
            property.SetValue(node.Tag, value, null);
        }

        private PropertyInfo FindProperty(TreeNodeAdv node)
        {
            if (node == null || node.Tag == null || dataPropertyName.Length == 0)
                return null;
            Type type = node.Tag.GetType();
            PropertyInfo property;
            if (!properties.TryGetValue(type, out property))
            {
                property = FindProperty(type, dataPropertyName);
                properties[type] = property;
            }
            return property;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            // The most derived declaration wins (a derived class may hide a base property of the same name).
            for (; type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }
    }
}

/*
 * Registry mapping a custom-info type and a VisualiserTypeEnum value to a visualiser type; Add
 * fills it, GetVisualiser returns a new instance on every call, and Clear empties it.
 */
using System;
using System.Collections.Generic;

namespace Core.Visualizer
{
    public class VisualiserCollection
    {
        private readonly Dictionary<Type, Dictionary<VisualiserTypeEnum, Type>> visualisers = new Dictionary<Type, Dictionary<VisualiserTypeEnum, Type>>();
        
        public BaseVisualiser GetVisualiser(VisualiserTypeEnum type, Type customInfo)
        {
            Type vim;
            if (visualisers.ContainsKey(customInfo) == false || visualisers[customInfo].ContainsKey(type) == false)
            {
                vim = null;
                // Fallback scans registered types whose immediate base is customInfo; only one
                // level of inheritance is checked, and if several match, the last one enumerated
                // wins.
                foreach (KeyValuePair<Type, Dictionary<VisualiserTypeEnum, Type>> pair in visualisers)
                {
                    if (pair.Key.BaseType == customInfo && pair.Value.ContainsKey(type))
                        vim = pair.Value[type];
                }
                if (vim == null)
                    return null;
            }
            else
                vim = visualisers[customInfo][type];
            // GetConstructor returns null when the registered type has no public parameterless
            // constructor, and the Invoke on it then throws.
            return (BaseVisualiser)vim.GetConstructor(new Type[0]).Invoke(new object[0]);
        }

        public void Add<T, I>(VisualiserTypeEnum type)
            where T : BaseCustomInfo
            where I : BaseVisualiser
        {
            if (visualisers.ContainsKey(typeof(T)) == false)
            {
                Dictionary<VisualiserTypeEnum, Type> newDict = new Dictionary<VisualiserTypeEnum, Type>();
                visualisers.Add(typeof(T), newDict);
            }
            // Dictionary.Add throws ArgumentException if the same type value is registered twice
            // for T.
            visualisers[typeof(T)].Add(type, typeof(I));
        }

        public void Clear()
        {
            visualisers.Clear();
        }
    }
}

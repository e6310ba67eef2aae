/*
 * Holds unit options keyed by string-to-int dictionaries, plus an optional sum; assigning Sum also
 * turns UseSum on, and Clear resets all three.
 */
using System.Collections.Generic;
namespace Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins
{
    public class ReflectionUnit
    {
        public readonly Dictionary<Dictionary<string,int>, UnitOptions> items = new Dictionary<Dictionary<string, int>, UnitOptions>();
        private int sum;
        public bool UseSum = false;

        public int Sum
        {
            get { return sum; }
            set { sum = value; UseSum = true; }
        }

        public void Clear()
        {
            items.Clear();
            sum = 0;
            UseSum = false;
        }
    }
}

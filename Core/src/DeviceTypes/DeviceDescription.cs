/*
 * Holds the display data for one hardware device type and subtype pair, either filled from the
 * device table or built as a fallback when a lookup fails. Name and Description are looked up in
 * the localization table each time they are read, so the stored values are keys rather than final
 * text.
 */
using System;
using Localization;

namespace Core.DeviceTypes
{
    public class DeviceDescription
    {
        private readonly string _name;
        private readonly string _description;

        public DeviceDescription(int type, int subType)
        {
            // The formatted text fills both Group and Key, so a fallback for type 3, subtype 7
            // shows those two numbers in the localized format's placeholders.
            var key = string.Format(LocString.KeyToString("FmtUnknownDevice"), type, subType);
            Type = type;
            SubType = subType;
            Group = key;
            Key = key;
            _name = "UnknownDeviceName";
            _description = key;
            DefaultIcon = "UnknownIcon";
            Unknown = false;
        }

        public DeviceDescription(string key)
        {
            var description = string.Format(LocString.KeyToString("FmtUnknownKeyDevice"), key);
            Type = 255;
            SubType = 255;
            Group = description;
            Key = description;
            _name = "UnknownDeviceName";
            _description = description;
            DefaultIcon = "UnknownIcon";
            // This key-based fallback is the only constructor that sets Unknown to true, and it
            // fixes type and subtype at 255.
            Unknown = true;
        }

        public DeviceDescription(int type, int subType, string group, string key, int exportedKey, string name, string description, string defIcon)
        {
            Type = type;
            SubType = subType;
            Group = group;
            Key = key;
            ExportedKey = exportedKey;
            _name = name;
            _description = description;
            DefaultIcon = defIcon;
            Unknown = false;
        }

        public int Type { get; set; }
        public int SubType { get; set; }
        public string Group { get; set; }
        public string Key { get; set; }
        public int ExportedKey { get; set; }

        public string Name
        {
            get
            {
                return LocString.KeyToString(_name);
            }
        }

        public string Description
        {
            get
            {
                // Only a description whose first character matches the first character of
                // Resources.DirectErrorPrefix is treated as a localization key; any other text is
                // returned as stored.
                if (_description[0] == Resources.DirectErrorPrefix[0])
                {
                    return LocString.KeyToString(_description);
                }
                return _description;
            }
        }

        public string DefaultIcon { get; set; }
        public bool Unknown { get; set; }
    }
}

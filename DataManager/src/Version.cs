using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
namespace DataManager
{
    public class Version
    {
        /// <summary>
        /// Walks the string one dot-separated piece at a time, and the piece's position picks the
        /// field. A piece that fails to parse leaves its field at 0 but still uses up its position,
        /// so "1.x.3" gives 1.0.3.0. Pieces after the fourth are read but ignored.
        /// </summary>
        public Version(string version)
        {
            int start = 0;
            int i = 0;
            bool b = true;

            while (b)
            {
                int end;

                // When no dot is left, end is -1 and the rest of the string becomes the last
                // piece, which ends the loop.
                b = (end = version.IndexOf('.', start)) > -1;

                string s = b ? version.Substring(start, end - start) : version.Substring(start);

                int num;

                if (int.TryParse(s, out num))
                {
                    switch (i)
                    {
                        case 0:
                            MajorVersion = num;
                            break;
                        case 1:
                            MinorVersion = num;
                            break;
                        case 2:
                            BuildNumber = num;
                            break;
                        case 3:
                            Revision = num;
                            break;
                    }
                }

                start = end + 1;
                ++i;
            }
        }

        public Version()
        {
        }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public int BuildNumber { get; set; }

        public int Revision { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, BuildNumber, Revision);
        }

        public static bool operator >(Version ver1, Version ver2)
        {
            return Comparison(ver1, ver2) > 0;
        }
        public static bool operator <(Version ver1, Version ver2)
        {
            return Comparison(ver1, ver2) < 0;
        }
        /// <summary>
        /// Two null operands are equal, and a single null is unequal. This check has to come first
        /// because Comparison reads fields from both operands.
        /// </summary>
        public static bool operator ==(Version ver1, Version ver2)
        {
            if (ReferenceEquals(ver1, ver2))
                return true;
            if (ReferenceEquals(ver1, null) || ReferenceEquals(ver2, null))
                return false;
            return Comparison(ver1, ver2) == 0;
        }
        public static bool operator !=(Version ver1, Version ver2)
        {
            return !(ver1 == ver2);
        }

        public static int Comparison(Version ver1, Version ver2)
        {
            // This block only returns -1. When ver1 is not lower, control falls through to the
            // equality test and then to the block that returns 1.
            if (ver1.MajorVersion <= ver2.MajorVersion)
            {
                if (ver1.MajorVersion < ver2.MajorVersion)
                {
                    return -1;
                }
                else if (ver1.MajorVersion == ver2.MajorVersion)
                {
                    if (ver1.MinorVersion < ver2.MinorVersion)
                    {
                        return -1;
                    }
                    else if (ver1.MinorVersion == ver2.MinorVersion)
                    {
                        if (ver1.BuildNumber < ver2.BuildNumber)
                        {
                            return -1;
                        }
                        else if (ver1.BuildNumber == ver2.BuildNumber)
                        {
                            if (ver1.Revision < ver2.Revision)
                            {
                                return -1;
                            }
                        }
                    }
                }
            }

            if (ver1.MajorVersion == ver2.MajorVersion && ver1.MinorVersion == ver2.MinorVersion && ver1.BuildNumber == ver2.BuildNumber && ver1.Revision == ver2.Revision)
            {
                return 0;
            }

            if (ver1.MajorVersion >= ver2.MajorVersion)
            {
                if (ver1.MajorVersion > ver2.MajorVersion)
                {
                    return 1;
                }
                else if (ver1.MajorVersion == ver2.MajorVersion)
                {
                    if (ver1.MinorVersion > ver2.MinorVersion)
                    {
                        return 1;
                    }
                    else if (ver1.MinorVersion == ver2.MinorVersion)
                    {
                        if (ver1.BuildNumber > ver2.BuildNumber)
                        {
                            return 1;
                        }
                        else if (ver1.BuildNumber == ver2.BuildNumber)
                        {
                            if (ver1.Revision > ver2.Revision)
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        public bool Equals(Version other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.MajorVersion == MajorVersion
                   && other.MinorVersion == MinorVersion
                   && other.BuildNumber == BuildNumber
                   && other.Revision == Revision;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type is required, so an instance of a derived type never equals a Version.
            if (obj.GetType() != typeof(Version))
                return false;
            return Equals((Version)obj);
        }

        /// <summary>
        /// Uses the same four fields as Equals, so equal versions always get equal hashes. Each
        /// step multiplies by 397 before xor-ing in the next part, which makes the order of the
        /// parts matter.
        /// </summary>
        public override int GetHashCode()
        {
            int result = MajorVersion;
            result = (result * 397) ^ MinorVersion;
            result = (result * 397) ^ BuildNumber;
            result = (result * 397) ^ Revision;
            return result;
        }

    }

    class Versions
    {
        readonly List<string> versions = new List<string>();
        /// <summary>
        /// A single stream shared by every Versions instance. It is loaded from the embedded
        /// resource "DataManager.Versions.xml".
        /// </summary>
        static readonly Stream xmlVersionsFile = Assembly.GetExecutingAssembly().GetManifestResourceStream("DataManager.Versions.xml");
        public Versions()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The stream is shared, and an earlier Load leaves it at its end, so each new instance
            // must rewind before reading.
            xmlVersionsFile.Seek(0, SeekOrigin.Begin);
            xmlDoc.Load(xmlVersionsFile);
            ReadVersionsFile(xmlDoc);
        }

        /// <summary>
        /// Reads only when exactly one "Versions" element exists; otherwise the list stays empty.
        /// The direct "Version" children are added in document order, and a child that has no "ver"
        /// attribute throws inside the try and is skipped.
        /// </summary>
        void ReadVersionsFile(XmlDocument xmlDoc)
        {
            XmlNodeList list = xmlDoc.GetElementsByTagName("Versions");

            if (list.Count != 1)
            {
                return;
            }

            foreach (XmlNode node in list[0].ChildNodes)
            {
                if (node.Name != "Version")
                    continue;

                try
                {
                    versions.Add(node.Attributes["ver"].Value);
                }
                catch (System.Exception)
                {
                }

            }
        }

        /// <summary>
        /// Returns the last version listed in the document, or an empty string when nothing was
        /// read.
        /// </summary>
        internal string GetCurrentVersion()
        {
            if (versions.Count > 0)
            {
                return versions[versions.Count - 1];
            }
            return string.Empty;
        }

        public string Convert(string str, string newVer)
        {
            return str;
        }
    }
}

/*
 * Holds images keyed by case-insensitive name and strings keyed by integer id loaded from XML.
 * Image keys are lowercased on entry and on lookup, so "Save" and "save" name the same image, and
 * the SortedDictionary keeps them in key order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace Core.Controls
{
	public class ResourceManager
	{
		private readonly SortedDictionary<string, Image> icons = new SortedDictionary<string, Image>();
		private readonly Dictionary<int, string> resourceFile = new Dictionary<int, string>();

		public ResourceManager()
		{
		}

		public void AddIcons( IDictionary<string, Image> img )
		{
			foreach (var icon in img)
			{
				// Duplicates are logged and skipped here, whereas AddIcon lets Add throw
				// ArgumentException.
				if (icons.ContainsKey(icon.Key.ToLower()))
				{
					Core.Logger.LoggerSingleton.Instance.Logger.Error("Icon had been added {0}", new object[] { icon.Key.ToLower() });
					continue;
				}

				icons.Add(icon.Key.ToLower(), icon.Value);
			}
		}

		private string ToLower(string b)
		{
			return b.ToLower();
		}

		public void AddIcon(string key, Image image)
		{
			icons.Add( ToLower( key ), image );
		}

		public Image GetIcon(string key, int size)
		{
			string key2 = ToLower(key);
			if (icons.ContainsKey(key2))
			{
				// Returns a new bitmap scaled to size by size, which the caller owns;
				// GetIcon(string) instead returns the stored image itself.
				return new Bitmap( icons[key2], size, size );
			}
			return null;
		}

		public Bitmap GetBmp(string key, int size)
		{
			string key2 = ToLower(key);
			if (icons.ContainsKey(key2))
			{
				return new Bitmap( icons[key2], size, size );
			}
			return null;
		}

		public Image GetIcon(string key)
		{
			string key2 = ToLower(key);
			if (icons.ContainsKey(key2))
			{
				return icons[key2];
			}
			return null;
		}

		[Obsolete]
		public ImageList GetImageList()
		{
			ImageList imageList = new ImageList();
			foreach ( var var in icons )
			{
				imageList.Images.Add( var.Key, var.Value );
			}
			return imageList;
		}

		public bool LoadResourceFile(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			// A null resolver stops the loader from fetching any external DTD or entity.
			document.XmlResolver = null;
			document.Load(stream);
			// Old strings are cleared before parsing, so a non-numeric id, a missing attribute or
			// a duplicate id throws midway and leaves a partial table.
			resourceFile.Clear();
			foreach (XmlNode node in document.GetElementsByTagName("string"))
			{
				int key = Convert.ToInt32(node.Attributes["id"].InnerText);
				String str = node.Attributes["value"].InnerText;
				resourceFile.Add(key, str);
			}
			return true;
		}

		public String GetString(int number, object[] parameters)
		{
			// An unknown number throws KeyNotFoundException; e.g. entry "{0} files" with
			// parameters {3} gives "3 files".
			return String.Format(resourceFile[number], parameters);
		}

		public String GetString(int number)
		{
			return resourceFile[number];
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Core.Logger;

namespace Engine
{
	/// <summary>
	/// Загружает картинки, встроенные в ресурсы сборки (*.png, *.ico, *.bmp, *.gif, *.jpg).
	/// Ключ картинки - имя её файла без расширения.
	/// </summary>
	public static class IconsLoader
	{
		/// <summary>
		/// Compared against a lower-cased extension, so entries here must be lower case.
		/// </summary>
		private static readonly string[] ImageExtensions = { ".png", ".ico", ".bmp", ".gif", ".jpg", ".jpeg" };

		public static IDictionary<string, Image> Load(Assembly assembly)
		{
			var icons = new Dictionary<string, Image>();
			if (assembly == null)
				return icons;

			foreach (var resourceName in assembly.GetManifestResourceNames())
			{
				var extension = Path.GetExtension(resourceName).ToLowerInvariant();
				if (Array.IndexOf(ImageExtensions, extension) < 0)
					continue;

				var key = GetKey(resourceName, extension);
				// Resources with the same file name in different folders produce the same key. The
				// first one seen is kept, and the rest are logged and skipped.
				if (icons.ContainsKey(key))
				{
					LoggerSingleton.Instance.Logger.Error("IconsLoader.Load: Duplicate icon found: {0}", new object[] { resourceName });
					continue;
				}

				try
				{
					using (var stream = assembly.GetManifestResourceStream(resourceName))
					{
						if (stream == null)
							continue;
						icons.Add(key, ReadImage(stream, extension));
					}
				}
				catch (Exception e)
				{
					// A resource that fails to load is logged and skipped, and the remaining
					// resources still load.
					LoggerSingleton.Instance.Logger.Error("IconsLoader.Load: can't load icon " + resourceName, e);
				}
			}
			return icons;
		}

		/// <summary>
		/// Имя файла без расширения: последняя часть имени ресурса перед расширением
		/// (имя ресурса - "Пространство.Имён.Папка.имя.png").
		/// </summary>
		private static string GetKey(string resourceName, string extension)
		{
			// For example, "A.B.Icons.save.png" becomes "A.B.Icons.save" and the key "save". A
			// name with no dot is used whole.
			var name = resourceName.Substring(0, resourceName.Length - extension.Length);
			var dot = name.LastIndexOf('.');
			return dot < 0 ? name : name.Substring(dot + 1);
		}

		internal static Image ReadImage(Stream stream, string extension)
		{
			if (extension == ".ico")
			{
				// Converted to a Bitmap so the result no longer depends on the icon or the stream.
				using (var icon = new Icon(stream))
					return icon.ToBitmap();
			}
			// копия, чтобы картинка не зависела от закрытого потока
			using (var image = Image.FromStream(stream))
				return new Bitmap(image);
		}
	}
}

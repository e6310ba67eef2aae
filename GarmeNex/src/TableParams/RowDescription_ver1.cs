/*
 * A description row whose text is stored as Windows-1251 bytes ended by a 0xDA marker. SetMap
 * decodes the text back from the loaded bytes.
 */
namespace GarmeNex.TableParams
{
	using System;
	using Core.Programmers;
	using System.Text;
using Core;

	internal class RowDescription_ver1 : DataMapRow, IRowDescription
	{
		#region interface IRowDescription

		/// <summary>Установка отредактированного компанентом описания группы пользователей</summary>
		/// <param name="descr">Полное описание устройства</param>
		public void SetDescription(string descr)
		{
			Description = descr;
		}
		/// <summary>Получение отредактированного компанентом описания группы пользователей</summary>
		/// <returns>Полное описание устройства</returns>
		public string GetDescription()
		{
			return Description;
		}

		#endregion

		public RowDescription_ver1(DataMap parent) : base(parent) { }
		public override void SetMap(byte[] arr)
		{
			// A row made only of 0xFF and 0x00 bytes counts as unprogrammed: the description is
			// reset to empty and base.SetMap is not called.
			var notProgrammed = true;
			for (int i = 0; i < arr.Length; i++)
			{
				if ((arr[i] != 0xFF) && (arr[i] != 0x00))
				{
					notProgrammed = false;
					break;
				}
			}

			description = "";

			if (!notProgrammed)
			{
				var descrZeroIndex = 16;

				int i;

				// Zero bytes become spaces in arr itself, before base.SetMap sees it, and the text
				// ends at the first 0xDA. For 41 42 00 DA the description is the three characters
				// "AB ". With no marker, the first 16 bytes are taken.
				for (i = 0; i < arr.Length; ++i)
				{
					if (arr[i] == 0)
						arr[i] = 32;
					if ((arr[i] == 0xda))
					{
						descrZeroIndex = i;
						break;
					}
				}
				var descr = new byte[descrZeroIndex];
				for (i = 0; i < descrZeroIndex; i++)
				{
					descr[i] = (byte)arr[i];
				}

				var dEnc = Encoding.GetEncoding(1251);
				var localN = dEnc.GetString(descr);

				description = localN;
				base.SetMap(arr);
			}
		}



		private string description;
		public string Description
		{
			set
			{
				var res = value ?? "";
				// Text is cut to Size characters, and this single-byte code page gives one byte
				// per character. The 0xDA marker follows the text only when the text is shorter
				// than 16 bytes; the remaining bytes stay zero.
				if (res.Length > Size) res = res.Remove(Size);
				description = res;
				var enc = Encoding.GetEncoding(1251);
				var bytes = enc.GetBytes(description);
				var array = new byte[Size];
				Array.Copy(bytes, 0, array, 0, bytes.Length);
				for (var i = 0; i < Size; ++i)
				{
					if (array[i] == 0xA8) // Ё
						array[i] = 0xC5; // Е
					else if (array[i] == 0xB8) // ё
						array[i] = 0xE5; // е
				}

				if ((bytes.Length > 0) && (bytes.Length < 16))
					array[bytes.Length] = 0xDA;

				GetItem(0).SetValue(array);
			}
			get
			{
				return description;
			}
		}
	}
}

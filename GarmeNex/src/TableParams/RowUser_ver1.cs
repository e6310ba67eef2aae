/*
 * User row mapping a six-byte password, user number, group number, number-type flag, enable flag
 * and password type to items 0 to 5. Setters check their input and write through to the row, and
 * SetMap reloads the cached values.
 */
namespace GarmeNex.TableParams
{
	using System;
	using Core.Programmers;

	public class RowUser_ver1 : DataMapRow
	{
		/// <summary>
		/// Пароль
		/// </summary>
		public byte[] Password
		{
			get
			{
				return password;
			}
			set
			{
				// Only arrays of exactly six bytes are accepted; other lengths are ignored. The
				// bytes are copied, so later changes to the caller's array do not reach the row.
				var res = value;
				if (res.Length != 6)
					return;
				password = new byte[6];
				Array.Copy(res, password, 6);
				GetItem(0).SetValue(password);
			}
		}
		/// <summary>
		/// ID
		/// </summary>
		public int UserNumber
		{
			get
			{
				return userNumber;
			}
			set
			{
				var res = value;
				// Accepts 0 through 65536 inclusive. Values outside that range leave the previous
				// number in place.
				if ((res < 0) || (res > 65536)) return;
				userNumber = res;
				GetItem(1).SetValue(userNumber);
			}
		}
		/// <summary>
		/// Тип пароля
		/// </summary>
		public byte PasswordType
		{
			get
			{
				return passwordType;
			}
			set
			{
				passwordType = value;
				GetItem(5).SetValue(passwordType);
			}
		}
		/// <summary>
		/// Номер группы пользователей
		/// </summary>
		public int GroupNumber
		{
			get
			{
				return groupNumber;
			}
			set
			{
				var val = value;
				// Accepts 0 through 512. Out-of-range values are ignored, not clamped.
				if ((val < 0) || (val > 512)) return;
				groupNumber = val;
				GetItem(2).SetValue(groupNumber);
			}
		}
		/// <summary>
		/// Тип номера пользователя
		/// </summary>
		public bool NumberType
		{
			get
			{
				return numberType;
			}
			set
			{
				numberType = value;
				GetItem(3).SetValue(numberType);
			}
		}
		/// <summary>
		/// Включен/Выключен пользователь
		/// </summary>
		public bool IsEnable
		{
			get
			{
				return isEnable;
			}
			set
			{
				isEnable = value;
				GetItem(4).SetValue(isEnable);
			}
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="parent"></param>
		public RowUser_ver1(DataMap parent) : base(parent)
		{ }

		/// <summary>
		/// Загрузка строки
		/// </summary>
		/// <param name="arr"></param>
		public override void SetMap(byte[] arr)
		{
			base.SetMap(arr);
			password = (byte[])GetItem(0);
			userNumber = (int)GetItem(1);
			groupNumber = (int)GetItem(2);
			numberType = (bool)GetItem(3);
			isEnable = (bool)GetItem(4);
			passwordType = (byte)GetItem(5);
		}


		private int groupNumber;
		private int userNumber;
		private bool numberType;
		private byte[] password;
		private bool isEnable;
		private byte passwordType;

	}
}

using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.tree;
using Engine;
using Engine.Commands.HWUsers;
using Localization;

namespace GarmeNex.Commands
{
	/// <summary>
	/// Добавление пользователя в "СФЕРУ R"
	/// </summary>
	internal class AddHWUser : AddUser
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public AddHWUser(string key)
			: base(key)
		{
		}

        /// <summary>
        /// Конструктор
        /// </summary>
        public AddHWUser(string key, Core.Common.ApplicationType appType)
            : base(key, appType)
        {
        }

		/// <summary>
		/// Возвращает ключ информации о группе команд для регистрации
		/// </summary>
		public override string InfoKey
		{
			get 
			{ 
				// This literal is the info key the command group is registered under, so renaming
				// it changes which key identifies this command.
				return "Пользователь БШС-8";
			}
		}
    }
}

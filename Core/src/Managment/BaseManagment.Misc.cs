namespace Core.Managment
{
	public abstract partial class BaseManagment
	{
		/// <summary>
		/// Создаёт управление; до первого события объект отключён
		/// </summary>
		protected BaseManagment()
			: base(ManagmentItemCondition.Disable)
		{
		}

		/// <summary>
		/// Информация узла, которым управляет объект
		/// </summary>
		private BaseCustomInfo info;
	}
}

namespace Core.Common.Notifications
{
    /// <summary>
    /// RemovingNode is 0, the default of an uninitialised field.
    /// </summary>
    public enum NotificationType { RemovingNode, EditNode }

    /// <summary>
    /// Интерфейс для объектов, которым разрешено получать Notification
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// Returns an object that exposes the same add and remove methods as this interface.
        /// </summary>
        INotificationImplementer GetNotificationImplementer();
        /// <summary>
        /// Добавляет объект, наследующего данный интерфейс в список рассылок
        /// </summary>
        /// <param name="notificationType">Тип рассылки</param>
        /// <param name="subscriber">Объект, добавляющийся в список</param>
        void AddNotification(NotificationType notificationType, INotification subscriber);

        /// <summary>
        /// Удаляет объект, наследующего данны интерфейс из списка рассылок
        /// </summary>
        /// <param name="notificationType">Тип рассылки</param>
        /// <param name="subscriber">Объект, удаляемый из списка</param>
        void RemoveNotification(NotificationType notificationType, INotification subscriber);
        
        /// <summary>
        /// Удаляет все объекты, наследующие данный интерфейса из списка рассылок
        /// </summary>
        void RemoveAllNotification();

        /// <summary>
        /// Удаляет из списка все рассылки данного объекта
        /// </summary>
        /// <param name="subscriber">Объект, для которого удаляются все рассылки из списка</param>
        void RemoveAllNotification(INotification subscriber);

        /// <summary>
        /// Производит рассылку
        /// </summary>
        /// <param name="sender">Объект, от которого идет рассылка</param>
        /// <param name="notificationType">Тип рассылки</param>
        void Notification(object sender, NotificationType notificationType);

        /// <summary>
        /// Производит воссановление разсылок
        /// </summary>
        void RestoreNotifications();
    }
}

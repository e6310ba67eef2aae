/*
 * Records which notification types each subscriber has signed up for, using a dictionary from
 * subscriber to its list of types and two separate lists for the EditNode and RemovingNode
 * subscribers. AddNotification and RemoveNotification update the dictionary and the matching type
 * list together, so the three collections stay in step. The two RemoveAllNotification overloads
 * clear either every subscription or all of one subscriber's entries.
 */
using System.Collections.Generic;

namespace Core.Common.Notifications
{
    /// <summary>Базовая реализация объекта посылающего уведомления</summary>
    public class BaseNotificationImplementer : INotificationImplementer
    {
        /// <summary>Словарь подписчиков</summary>
        private readonly Dictionary<INotification, List<NotificationType>> subscribers = new Dictionary<INotification, List<NotificationType>>();

        /// <summary>Коллекция подписанных INodeEditCancelableNotification</summary>
        private readonly List<INotification> notificationsNodeNotificationType = new List<INotification>();

        /// <summary>Коллекция подписанных INodeRemovingCancelableNotification</summary>
        private readonly List<INotification> notificationsNodeRemovingType = new List<INotification>();

        /// <summary>Добавляет подписчика на уведомление</summary>
        /// <param name="notificationType">уведомление</param>
        /// <param name="subscriber">Подписчик</param>
        public void AddNotification(NotificationType notificationType, INotification subscriber)
        {
            // Only EditNode and RemovingNode have their own lists; any other type is recorded only
            // in the dictionary below. The Contains checks keep each subscriber at most once per
            // list.
            switch (notificationType)
            {
                case NotificationType.EditNode:
                    if (!this.notificationsNodeNotificationType.Contains(subscriber))
                    {
                        this.notificationsNodeNotificationType.Add(subscriber);
                    }

                    break;
                case NotificationType.RemovingNode:
                    if (!this.notificationsNodeRemovingType.Contains(subscriber))
                    {
                        this.notificationsNodeRemovingType.Add(subscriber);
                    }

                    break;
            }

            List<NotificationType> allTypeForSubscriber;
            if (!this.subscribers.ContainsKey(subscriber))
            {
                // A new subscriber's list already holds the type, so the Contains check further
                // down skips adding it a second time.
                allTypeForSubscriber = new List<NotificationType> { notificationType };
                this.subscribers.Add(subscriber, allTypeForSubscriber);
            }
            else
            {
                allTypeForSubscriber = this.subscribers[subscriber];
            }

            // For a known subscriber, a repeated type is ignored; adding EditNode twice leaves a
            // single EditNode entry.
            if (!allTypeForSubscriber.Contains(notificationType))
            {
                allTypeForSubscriber.Add(notificationType);
            }
        }

        /// <summary>Удаляет подписчика на уведомление</summary>
        /// <param name="notificationType">уведомление</param>
        /// <param name="subscriber">Подписчик</param>
        public void RemoveNotification(NotificationType notificationType, INotification subscriber)
        {
            // A subscriber absent from the dictionary is never in either type list either, because
            // AddNotification always writes to the dictionary, so returning early skips nothing.
            if (!this.subscribers.ContainsKey(subscriber))
            {
                return;
            }

            switch (notificationType)
            {
                case NotificationType.EditNode:
                    this.notificationsNodeNotificationType.Remove(subscriber);
                    break;
                case NotificationType.RemovingNode:
                    this.notificationsNodeRemovingType.Remove(subscriber);
                    break;
            }

            List<NotificationType> notifType = this.subscribers[subscriber];
            if (notifType.Contains(notificationType))
            {
                notifType.Remove(notificationType);
            }

            // Dropping the subscriber once its last type is removed keeps empty lists out of the
            // dictionary; a subscriber with EditNode and RemovingNode disappears after both are
            // removed.
            if (notifType.Count == 0)
            {
                this.subscribers.Remove(subscriber);
            }
        }

        /// <summary>Удаляет все уведомления всех подписчиков</summary>
        public void RemoveAllNotification()
        {
            this.subscribers.Clear();
            this.notificationsNodeNotificationType.Clear();
            this.notificationsNodeRemovingType.Clear();
        }

        /// <summary>Удаляет всех подписчиков на уведомления</summary>
        /// <param name="subscriber">Подписчик</param>
        public void RemoveAllNotification(INotification subscriber)
        {
            // Each Remove call returns false instead of failing when the item is absent, so this
            // overload is a no-op for an unknown subscriber.
            this.subscribers.Remove(subscriber);
            notificationsNodeNotificationType.Remove(subscriber);
            notificationsNodeRemovingType.Remove(subscriber);
        }
    }
}

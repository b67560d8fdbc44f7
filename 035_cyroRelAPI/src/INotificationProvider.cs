using System;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>
    /// Interface defining the necessary properties and methods to query and create notifications on the hierarchy server.
    /// </summary>
    public interface INotificationProvider
    {
        /// <summary>
        /// Create a notification message in the database to recipients based on their user ID.
        /// </summary>
        /// <param name="message">The message to create in the db.</param>
        /// <returns>The unique id of the created message.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<Guid>> Notification_CreateForRecipientsByIdAsync(NotificationMessage message);
        /// <summary>
        /// Create a reminder  notification message in the database.
        /// </summary>
        /// <param name="reminder">The reminder to create a notification.</param>
        /// <returns>The unique id of the created message.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<Guid>> Notification_CreateForReminderAsync(Reminder reminder);
        /// <summary>
        /// Delete a notification from the database.
        /// </summary>
        /// <param name="notificationMessageGuid">The guid of the notification message to delete.</param>
        /// <returns>A result indicating whether the deletion was successful.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult> Notification_DeleteAsync(Guid notificationMessageGuid);

        /// <summary>
        /// Send Documents as attachment via Notification manager.
        /// </summary>
        /// <param name="senderName">Name of the sender</param>
        /// <param name="senderAddress">Email address of the sender</param>
        /// <param name="recipients">Addresses of the receiver(s), semicolon separated</param>
        /// <param name="title">Email title</param>
        /// <param name="body">Message body</param>
        /// <param name="textItemUris">Uris of the documents to attach.</param>
        /// <param name="sendPdfExtension">Set true, to send documents with pdf extension.</param>
        /// <returns>Returns notification result of the sent document, which could be used for further tracking.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="cyroRel.API.WCF.UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<Guid>> Notification_SendDocumentsAsAttachment(string senderName, string senderAddress, string recipients, string title, string body, string[] textItemUris, bool sendPdfExtension);
    }
}

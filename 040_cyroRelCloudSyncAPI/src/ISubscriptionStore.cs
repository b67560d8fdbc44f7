/*
 * Defines storage for cloud accounts, their O365 subscriptions and their synced items, all keyed
 * by a cloud's integer id. A subscription can be addressed either by its integer Id or by its
 * Graph SubscriptionId string, so delta-link updates and deletes come in both forms.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.CloudSync.API;

public interface ISubscriptionStore
{
    int AddCloud(CloudDto cloud);
    void UpdateCloud(CloudDto cloud);
    void DeleteCloud(int cloudId);
    List<CloudDto> ListClouds();

    int AddSubscription(int cloudId, SubscriptionO365Dto subscription);
    void UpdateSubscription(int cloudId, SubscriptionO365Dto subscriptionId);
    void UpdateDeltaLink(int id, string delta);
    void UpdateDeltaLink(string subscriptionId, string delta);
    void DeleteSubscription(int id);
    void DeleteSubscription(string subscriptionId);

    List<SubscriptionO365Dto> ListSubscription(int cloudId);
    List<SubscriptionO365Dto> ListSubscription(int cloudId, DateTime expired);

    (CloudDto cloud, SubscriptionO365Dto subscription) FindSubscription(string subscriptionId);
    /// <summary>
    /// Returns a list, so one Graph item id may match several stored items within a cloud.
    /// </summary>
    IList<ItemO365Dto> FindItems(int cloudId, string itemId);
    bool HasItems(int cloudId);

    void DeleteItem(int cloudId, string itemId);
    void DeleteItems(int cloudId, IList<ItemO365Dto> dtoItems);
}

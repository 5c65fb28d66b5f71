using System;
using System.Collections;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Represents the settings of a notification subscription.
    /// </summary>
    [Serializable]
    public sealed class NotificationSubscriptionSettings
    {
        /// <summary>
        /// Creates a new instance of NotificationSubscriptionSettings.
        /// </summary>
        public NotificationSubscriptionSettings()
        {
            // Defaults watch every scope with no options and no activities; a subscription gets
            // nothing until activities are added.
            Scope    = NotificationSubscriptionScope.All;
            Options = NotificationSubscriptionOptions.None;
            // 32 bits, one per activity; bit i stands for ActivityType value i + 1.
            ActivityVector = new BitArray(32);
        }
        /// <summary>
        /// Gets or sets the entry whose activities the subscription will monitor for.
        /// </summary>
        public EntryInfo Entry { get; set; }
        /// <summary>
        /// Gets or sets the scope of the subscription.
        /// </summary>
        public NotificationSubscriptionScope Scope { get; set; }
        /// <summary>
        /// Gets or sets the activities that the subscription will be notified for.
        /// </summary>
        [Obsolete("Prefer the ActivityVector property over the Activities property.")]
        public NotificationActivities Activities { get; set; }
        /// <summary>
        /// Gets or sets the subscription's options flag
        /// </summary>
        public NotificationSubscriptionOptions Options { get; set; }
        /// <summary>
        /// Gets a collection of activity binary flags which determines which activities the subscription will be notified for. 
        /// If an activity is set to true, then a notification will be received for that activity, and vice versa. 
        /// Use the ActivityType enumeration for convenient indexing of activities.
        /// </summary>
        public BitArray ActivityVector { get; private set; }
        /// <summary>
        /// Adds an activity to the activity vector which represents the activities that the subscription will be notified for.
        /// </summary>
        /// <param name="activityType">The activity to add to the activity vector.</param>
        public void AddActivity(ActivityType activityType)
        {
            // Shifted down by one because ActivityType values start at 1; for example value 1 sets
            // bit 0. A value of 0 or above 32 throws ArgumentOutOfRangeException.
            ActivityVector.Set((int)activityType - 1, true);
        }
        /// <summary>
        /// Removes an activity from the activity vectory which represents the activities that the subscription will be notified for.
        /// </summary>
        /// <param name="activityType">The activity to remove from the activity vector.</param>
        public void RemoveActivity(ActivityType activityType)
        {
            ActivityVector.Set((int)activityType - 1, false);
        }
        /// <summary>
        /// Removes all activities from the activity vector.
        /// </summary>
        public void RemoveAllActivities()
        {
            ActivityVector.SetAll(false);
        }
        /// <summary>
        /// Determine if an activity is set in the activity vector.
        /// </summary>
        /// <param name="activityType">The activity to check if it is set in the activity vector.</param>
        /// <returns>A boolean value of true if the parameter "activityType" is set in the activity vector, false otherwise.</returns>
        public bool IsActivitySetInVector(ActivityType activityType)
        {
            // Uses the same minus-one mapping as AddActivity; changing one mapping without the
            // others breaks round trips.
            return ActivityVector.Get((int)activityType - 1);
        }
    }
}

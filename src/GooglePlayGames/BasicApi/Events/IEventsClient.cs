namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Events client.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Load events visible to the current player. Corresponds to EventsClient.loadByPlayer()
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(
            DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Load a specific event. Corresponds to EventsClient.load(). If the eventId doesn't
        /// correspond to a valid eventid, the callback will be called with a null value for
        /// the IEvent and a ResponseStatus of Timeout.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(
            DataSource source,
            string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event. Corresponds to EventsClient.increment()
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(
            string eventId,
            uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    using System.Collections.Generic;

    /// <summary>
    /// Events API. Provides access to the events defined for the app.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Asynchronously retrieves all the events which are defined for the app.
        /// </summary>
        /// <param name="source">Where to fetch the data from.</param>
        /// <param name="callback">Called when events are available</param>
        void FetchAllEvents(DataSource source,
            System.Action<ResponseStatus, System.Collections.Generic.List<IEvent>> callback);

        /// <summary>
        /// Asynchronously retrieves an event by its id.
        /// </summary>
        /// <param name="source">Where to fetch the data from.</param>
        /// <param name="eventId">The Id of the event to fetch</param>
        /// <param name="callback">Called when the requested event is available</param>
        void FetchEvent(DataSource source, string eventId,
            System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Asynchronously increments the specified event by the number of steps.
        /// </summary>
        /// <param name="eventId">The id of the event to increment</param>
        /// <param name="stepsToIncrement">Should always be a positive number.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The visibility of the event.
    /// Hidden events are not visible when loading all events.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// If fetchAll is called, the hidden event, would not appear.
        /// However, a fetch of this single event, could be successfully called.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// This event will appear when loading all events.
        /// </summary>
        Revealed = 2
    }
}

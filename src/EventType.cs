namespace UffTool.UffSections
{
    /// <summary>
    /// Type of an application event (4 bits).
    /// </summary>
    public enum EventType
    {
        /// <summary>No event</summary>
        none = 0,
        /// <summary>Event is set</summary>
        set = 1,
        /// <summary>Event is reset</summary>
        reset = 2,
        /// <summary>Event toggles</summary>
        toggle = 3
    }
}

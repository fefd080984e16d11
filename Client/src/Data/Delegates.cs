namespace Client.Data
{
    public delegate void CMediaElementEventHandler(CMediaElementEventsArgs e);

    /// <summary>
    /// Receives the tasks left after the duplicate iTunes check.
    /// </summary>
    public delegate void DuplicateEntriesCallback(GUIConversionTask[] tasks);
}

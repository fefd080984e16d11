namespace CYDANO.Shared.Data.Gui
{
    /// <summary>
    /// Output containers; the names are stored in templates.cydano.
    /// </summary>
    public enum FormatId
    {
        Avi,
        Mp3,
        Iphone,
        Ipad,
        Ipod
    }

    /// <summary>
    /// SameAsSource copies the stream; None and NotSupported leave the video out.
    /// </summary>
    public enum VideoCodecId
    {
        SameAsSource,
        None,
        NotSupported,
        H264,
        Mpeg4
    }

    /// <summary>
    /// SameAsSource copies the stream; None and NotSupported leave the audio out.
    /// </summary>
    public enum AudioCodecId
    {
        SameAsSource,
        None,
        NotSupported,
        Aac,
        Mp3
    }
}

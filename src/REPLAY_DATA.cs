/// <summary>
/// One recorded replay event: the colour pressed and the seconds since the previous press.
/// </summary>
public struct REPLAY_DATA
{
    public REPLAY_EVENT EVENT;
    public string COLOUR_PRESSED;
    public float BREAK_TIME;

    /// <summary>
    /// The replay line "EVENT,colour,time", as ReplayLoader parses it, e.g. "BREAK_EVENT,red,0.5".
    /// Revive and quit events have an empty colour.
    /// </summary>
    public override string ToString()
    {
        return EVENT + "," + COLOUR_PRESSED + "," + BREAK_TIME.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

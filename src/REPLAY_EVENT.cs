/// <summary>
/// The kinds of recorded replay events. The names are written into the replay lines and read back
/// by ReplayLoader.
/// </summary>
public enum REPLAY_EVENT
{
    BREAK_EVENT,
    REVIVE_EVENT,
    QUIT_EVENT
}

/// <summary>
/// Starts the next level through Levels and triggers NextLevel_done; without a Levels object it
/// returns without triggering anything.
/// </summary>
public class NextLevelState : BaseGameState
{
    protected override void OnEnter()
    {
        Levels levels = FindObjectOfType<Levels>();
        if(levels == null)
        {
            return;
        }

        levels.StartNextLevel();

        Trigger("NextLevel_done");
    }
}

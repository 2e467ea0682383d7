/*
 * The difficulty chosen in the pre-level window; it stays chosen for the next levels of the run.
 */
public class LevelDifficultyManager
{
    public static readonly LevelDifficultyManager instance = new LevelDifficultyManager();

    public LevelDifficult currentLevelDifficult = LevelDifficult.Easy;
}

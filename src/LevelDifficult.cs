/// <summary>
/// The three level difficulties; LevelDifficultyManager starts each run on Easy.
/// </summary>
public enum LevelDifficult
{
    Easy,
    Hard,
    Hightmare
}

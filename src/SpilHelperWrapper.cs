/*
 * Counts the player's shop actions for the Spil reports.
 */
public static class SpilHelperWrapper
{
    public static int iterator;

    public static void IncreaseIterator()
    {
        iterator++;
    }
}

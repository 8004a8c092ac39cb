namespace Ice
{
    // The order matters: the AI compares modes with <= and > Beginner.
    public enum DifficultyMode
    {
        Easy,
        Beginner,
        Normal,
        Hard,
        Pro
    }
}

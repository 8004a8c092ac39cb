namespace Ice
{
    public static class SkillType
    {
        // The upgrade button's arrow is turned 90 * value degrees: Health up, Attack left, Speed right (the D-pad direction of each).
        public const int Health = 0;
        public const int Attack = 1;
        public const int Speed = 3;
    }
}

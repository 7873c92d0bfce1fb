namespace belriNo
{
    /// <summary>Named numbers used by the models.</summary>
    internal static class NUMBER_
    {
        public const int MINUS_ONE = -1;
        public const int TWELVE = 12;
    }
}

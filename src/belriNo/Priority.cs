namespace belriNo
{
    /// <summary>
    /// How urgent a request built with CommandBuilder(RequestType, Priority) is to its caller.
    /// </summary>
    public enum Priority
    {
        Urgent,
        Normal
    }
}

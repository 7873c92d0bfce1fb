namespace Lanvibex.OblaNor.AccounsSummary
{
    /// <summary>
    /// One line of an account summary: a title and its value as shown.
    /// </summary>
    public class FXAccountSummaryData
    {
        public string Title { get; private set; }
        public string Value { get; private set; }

        public FXAccountSummaryData(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }
}

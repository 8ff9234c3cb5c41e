namespace RenveRex.Model
{
    /// <summary>
    /// Captions of the data source window's test-connection messages.
    /// </summary>
    public static class Constant
    {
        public const string MESSAGE_TEST_CONNECTION_PASS_CAPTION = "Test connection passed";
        public const string MESSAGE_TEST_CONNECTION_FAIL_CAPTION = "Test connection failed";
    }
}

namespace Ixvetra
{
    /// <summary>
    /// Values shared by the callers of the model's queries.
    /// </summary>
    public static class OrgFields
    {
        /// <summary>
        /// The count that asks a query for every match.
        /// </summary>
        public const int All = int.MaxValue;
    }
}

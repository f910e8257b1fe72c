namespace Braletor.JalneBex.Goujianwu.Services.Annotations
{
    /// <summary>
    /// Specify the condition type
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Values are explicit: 0 to 3.
        /// </summary>
        IS_TRUE = 0,

        IS_FALSE = 1,

        IS_NULL = 2,

        IS_NOT_NULL = 3
    }
}

namespace Braletor.JalneBex.Goujianwu.UI.Properties
{
    /// <summary>
    /// Condition kinds for assertion annotations. The explicit numeric values 0 to 3 should stay
    /// fixed if the values are stored or compared as numbers.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked value is <c>true</c>.
        /// </summary>
        IS_TRUE = 0,
        /// <summary>
        /// Indicates that the marked value is <c>false</c>.
        /// </summary>
        IS_FALSE = 1,
        /// <summary>
        /// Indicates that the marked value is <c>null</c>.
        /// </summary>
        IS_NULL = 2,
        /// <summary>
        /// Indicates that the marked value is not <c>null</c>.
        /// </summary>
        IS_NOT_NULL = 3
    }
}

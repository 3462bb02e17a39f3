namespace Commons.Properties
{
    /// <summary>
    /// Specifies the condition type for an assertion method.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked method asserts if the value is <c>true</c>.
        /// </summary>
        IS_TRUE = 0,
        /// <summary>
        /// Indicates that the marked method asserts if the value is <c>false</c>.
        /// </summary>
        IS_FALSE = 1,
        /// <summary>
        /// Indicates that the marked method asserts if the value is <c>null</c>.
        /// </summary>
        IS_NULL = 2,
        /// <summary>
        /// Indicates that the marked method asserts if the value is not <c>null</c>.
        /// </summary>
        IS_NOT_NULL = 3
    }
}

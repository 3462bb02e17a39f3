namespace Commons
{
    /// <summary>
    /// A builder of TOut that reports its progress through the handlers of <see cref="ProgressHandler"/>.
    /// </summary>
    public abstract class SimpleTrackeableBuilder<TOut> : ProgressHandler
    {
        public abstract TOut Build();
    }
}

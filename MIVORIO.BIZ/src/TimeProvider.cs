/*
 * Lets code read the current UTC time through a replaceable static provider. It defaults to the
 * system clock, can be swapped for another implementation, and can be restored with
 * ResetToDefault. DefaultTimeProvider is a single shared instance that returns DateTime.UtcNow.
 */
using System;

namespace MIVORIO.BIZ
{
  public abstract class TimeProvider
  {
    private static TimeProvider current = DefaultTimeProvider.Instance;

    /// <summary>
    /// Assigning null throws, so Current is never null.
    /// </summary>
    public static TimeProvider Current { get => current; set => current = value ?? throw new ArgumentNullException(nameof(value)); }

    public static void ResetToDefault() => current = DefaultTimeProvider.Instance;

    public abstract DateTime UtcNow { get; }
  }

  public class DefaultTimeProvider : TimeProvider
  {
    private static readonly DefaultTimeProvider instance = new DefaultTimeProvider();

    public override DateTime UtcNow => DateTime.UtcNow;

    public static TimeProvider Instance => instance;
  }
}

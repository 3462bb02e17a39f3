/*
 * Hands out the unique ids of payment files: each read of Id gives a new one (32 hex digits, so it
 * fits the 35 characters of a message id).
 */
namespace Payroll.Iso20022Service.Providers
{
    using System;

    public class IdProvider
    {
        public static IdProvider Current { get; } = new IdProvider();

        public string Id => Guid.NewGuid().ToString("N");
    }
}

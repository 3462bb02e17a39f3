/*
 * User account model that combines IModel audit fields and the ISoftDeleteable Deleted flag with
 * login, name, contact and address data.
 */
using Commons.API.DAL;

namespace Commons.API.Model
{
    public interface IUser : IModel, ISoftDeleteable
    {
        string Login { get; set; }
        string Firstname { get; set; }
        string Lastname { get; set; }
        byte[] PwdSalt { get; set; }
        byte[] PwdHash { get; set; }
        /// <summary>
        /// Account state fields: a failed-login counter, initial-password, deactivated and locked
        /// flags, and an integer Role.
        /// </summary>
        int NrFailedLogins { get; set; }
        bool InitialPasswort { get; set; }
        bool Deactivated { get; set; }
        int Role { get; set; }
        string PrivateEmail { get; set; }
        string CompanyEmail { get; set; }
        string PhoneNumber { get; set; }
        string Address { get; set; }
        string Zip { get; set; }
        string City { get; set; }
        string Country { get; set; }
        bool Locked { get; set; }

    }
}

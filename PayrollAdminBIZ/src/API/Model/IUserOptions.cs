/*
 * Options of one user, who is linked by FKUserId. They hold a language, report favourites kept as
 * one string, and the UseLastClient flag.
 */
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    public interface IUserOptions : IModel
    {
        int Language { get; set; }
        string ReportFavorites { get; set; }
        int FKUserId { get; set; }
        bool UseLastClient { get; set; }
    }
}

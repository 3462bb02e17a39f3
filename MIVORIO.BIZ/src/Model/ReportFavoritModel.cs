/*
 * Carries one favorite record: the integer Id that ModelBase<int> requires, the user key FKUser, a
 * Guid FavoritId, and creation and update audit values whose update parts are nullable.
 */
using System;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
  public class ReportFavoritModel : ModelBase<int>
  {
    public ReportFavoritModel ()
    {
    }

    public override int Id { get; set; }
    public int FKUser { get; set; }
    public Guid FavoritId { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime? UpdatedOn { get; set; }
    public int? CreatedBy { get; set; }
    public int? UpdatedBy { get; set; }

    public override string ToString()
    {
      return $"ReportFavoritModel[key:{Id}, FKUser:'{FKUser}', FavoritId:'{FavoritId}']";
    }
  }
}

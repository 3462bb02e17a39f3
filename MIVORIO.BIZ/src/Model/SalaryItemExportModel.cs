/*
 * Bundles salary items for export with a date and a numeric version; the class only carries data.
 */
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Model
{
   public class SalaryItemExportModel
   {
       #region Properties

       public DateTime Date
       {
           get;
           set;
       }

       public double Version
       {
           get;
           set;
       }

       public List<SalaryItem> SalaryItems
       {
           get;
           set;
       } 
       #endregion
   }
}

/*
 * ePost REST settings extended with the underlying ConfigModel items, a settable IsActive switch
 * and Reload.
 */
using Payroll.EPostService.API;
using System.Collections.Generic;
using MIVORIO.BIZ.Model;
namespace MIVORIO.BIZ.Service
{
	public interface IEPostConfig : IEPostRestConfiguration
	{
		List<ConfigModel> Items { get; }
		bool IsActive { get; set; }

		void Reload();
	}
}

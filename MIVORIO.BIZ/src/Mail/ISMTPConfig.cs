/*
 * Email settings that extend IEmailConfig with a sender name and address, the underlying
 * ConfigModel items and a Reload method.
 */
using Payroll.EmailService.API;
using System.Collections.Generic;
using MIVORIO.BIZ.Model;
namespace MIVORIO.BIZ.Mail
{
	public interface ISMTPConfig : IEmailConfig
	{
		string From { get; set; }
		string FromAddress { get; set; }
		List<ConfigModel> Items { get; }
		void Reload();
	}
}

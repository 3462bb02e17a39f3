/*
 * A StructureMap registry that maps each importer class to itself. If any For/Use call throws, the
 * error is logged at Fatal level and registration stops, and the success message is logged only
 * after all four registrations succeed.
 */
using System;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.ioc
{
	class SageImporter : Registry
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();


		public SageImporter()
		{
			Logger.Debug("Scanning SageImporter");
			try
			{
				For<WLPersonal>().Use<WLPersonal>();
				For<WLLohnarten>().Use<WLLohnarten>();
				For<WLJahr>().Use<WLJahr>();
				For<WinLohn>().Use<WinLohn>();
			}
			catch (Exception ec)
			{
				Logger.Fatal(ec);
				return;
			}
			Logger.Debug("SageImporter successfully scanned");
		}
	}
}

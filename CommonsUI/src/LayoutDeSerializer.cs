/*
 * Saves and restores the layout of a set of WinForms controls with the DevExpress
 * XmlXtraSerializer, using one fixed path under the user's application data folder. The
 * ControlCollection overloads copy the controls into an array and pass it to the array overloads.
 * Those call the private three-argument versions, which wrap each control in an XtraObjectInfo
 * before serializing. Restoring does nothing when no file exists at that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using System.IO;

namespace CommonsUI
{
	public class LayoutDeSerializer
	{
		private const string APP_FOLDER = @"\Obbenix Solutions AG\Payroll";
		private const string FILE_NAME = @"\Layout";

		private readonly string _path =
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + APP_FOLDER;
		private XmlXtraSerializer _serializer;

		public void SaveLayout(Control.ControlCollection controls) 
		{
			var x = new Control[controls.Count];
			controls.CopyTo(x, 0);
			// GetDirectoryName drops the last segment of _path, so this creates the parent folder
			// of _path, not _path itself.
			var fileDir = Path.GetDirectoryName(_path);
			if (fileDir != null && Directory.Exists(fileDir) == false)
			{
				Directory.CreateDirectory(fileDir);
			}

			SaveLayout(x);
		}

		public void SaveLayout(Control[] controls)
		{
			var fileDir = Path.GetDirectoryName(_path);
			if (fileDir != null && Directory.Exists(fileDir) == false)
			{
				Directory.CreateDirectory(fileDir);
			}
			SaveLayout(controls, _path, FILE_NAME);
		}

		public void RestoreLayout(Control[] controls)
		{
			// Before the first save there is no file at _path, so restoring is skipped and the
			// controls keep their current layout.
			if(File.Exists(_path))
				RestoreLayout(controls, _path, FILE_NAME);
		}

		public void RestoreLayout(Control.ControlCollection controls)
		{
			var x = new Control[controls.Count];
			controls.CopyTo(x, 0);
			RestoreLayout(x);
		}

		private XmlXtraSerializer Serializer => _serializer ?? (_serializer = new XmlXtraSerializer());

		private void SaveLayout(Control[] controls, string filePath, string appName)
		{
			var list = GetXtraInfos(controls);
			Serializer.SerializeObjects(list.ToArray(), filePath, appName);
		}

		private List<XtraObjectInfo> GetXtraInfos(IEnumerable<Control> controls)
		{
			// Each control is registered under its Name, and that name is the key its settings are
			// written and read under, so saving and restoring need the same control names.
			return new List<XtraObjectInfo>(controls.Select(ctrl => new XtraObjectInfo(ctrl.Name, ctrl)));
		}

		private void RestoreLayout(Control[] controls, string filePath, string appName)
		{
			var list = GetXtraInfos(controls);
			Serializer.DeserializeObjects(list.ToArray(), filePath, appName);
		}
	}
}

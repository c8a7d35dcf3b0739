/*
 * Stores detected laser and display settings in UcpInfo.ini under the common application data
 * folder, using InfoFile's profile-string calls. Per-model values go under keys suffixed with the
 * model number, written only for model numbers 1 to 1023, and an empty section name falls back to
 * "SETTINGS"; the metric flag always lives in "SETTINGS".
 */
using System;
using System.IO;
using System.Text;
using CommonCS;
using Imported;

namespace Control.ViewModel
{
	// Class for reading and writing UcpInfo.ini which contains
	// detected laser information
	public class UcpInfo
	{
		string Path;
		readonly string SETTINGS = "SETTINGS";

		public UcpInfo()
		{
			Path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			Path += @"\ULSDAT\UcpInfo.ini";
		}

		public void UpdateModel(Model model, string section)
		{
			int n = (int)model;
			if(n > 0 && n < 1024)
			{
				if(section.Length == 0)
					section = SETTINGS;
				InfoFile.WritePrivateProfileString(
					section,
					"ModelType",
					n.ToInvariantString(),
					Path);
			}
		}

		public void UpdateLasers(
			Model model,
			LaserInfo[] laserInfo,
			string section)
		{
			// Fewer than three entries throws even for an out-of-range model; only the first three
			// IDs are written, comma-joined in order.
			if(laserInfo.Length < 3)
				throw new Exception("Invalid number of lasers: " +
					laserInfo.Length.ToInvariantString());

			int n = (int)model;
			if(n > 0 && n < 1024)
			{
				// When all three IDs are LASERID_NULL nothing is written, so a previously saved
				// list stays.
				if(laserInfo[0].ID != LaserId.LASERID_NULL ||
					laserInfo[1].ID != LaserId.LASERID_NULL ||
					laserInfo[2].ID != LaserId.LASERID_NULL)
				{
					if(section.Length == 0)
						section = SETTINGS;
					string key = "LasersOn" + n;
					string val =
						laserInfo[0].ID.ToInvariantString() + "," +
						laserInfo[1].ID.ToInvariantString() + "," +
						laserInfo[2].ID.ToInvariantString();
					InfoFile.WritePrivateProfileString(
						section,
						key,
						val,
						Path);
				}
			}
		}

		public void UpdateSuperSpeed(
			Model model,
			bool superSpeedInstalled,
			string section)
		{
			int n = (int)model;
			if(n > 0 && n < 1024)
			{
				if(section.Length == 0)
					section = SETTINGS;
				string key = "SuperSpeed" + n;
				int val = (superSpeedInstalled ? 1 : 0);
				InfoFile.WritePrivateProfileString(
					section,
					key,
					val.ToInvariantString(),
					Path);
			}
		}

		public string GetLaserSettings(out int modelId, string section)
		{
			// The 255-character buffer is reused for both reads, so the model text is copied out
			// first.
			StringBuilder sb = new StringBuilder(255);
			if(section.Length == 0)
				section = SETTINGS;

			// Retrieve model type
			InfoFile.GetPrivateProfileString(
				section,
				"ModelType",
				"0",
				sb,
				255,
				Path);
			string m = sb.ToString();
			// A ModelType of 12 gives key "LasersOn12"; a missing ModelType gives "LasersOn0",
			// which the update methods never write, so the result is then empty.
			string key = "LasersOn" + m;

			// Retrieve laser IDs
			InfoFile.GetPrivateProfileString(
				section,
				key,
				"",
				sb,
				255,
				Path);

			// Non-numeric model text leaves modelId at 0.
			Int32.TryParse(m, out modelId);
			return sb.ToString();
		}

		public bool GetMetric()
		{
			StringBuilder sb = new StringBuilder(255);
			InfoFile.GetPrivateProfileString(
				SETTINGS,
				"Metric",
				"0",
				sb,
				255,
				Path);
			string s = sb.ToString();
			int n = 0;
			Int32.TryParse(s, out n);
			return (n != 0);
		}

		public void SaveMetric(bool metric)
		{
			int n = (metric ? 1 : 0);
			InfoFile.WritePrivateProfileString(
				SETTINGS,
				"Metric",
				n.ToInvariantString(),
				Path);
		}
	}
}

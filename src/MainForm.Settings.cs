/*
 * Reads file version and tag details through the Windows Shell column API, builds a string from
 * processor IDs via WMI, converts hex colors, and reads values from the GeneralSettings JSON
 * object, writing defaults back. LoadColumnIndexes must run before GetFileDetails, which reads the
 * two shell column indexes it stores in columnIndexes. ReadOrCreateSetting fetches or seeds its
 * value through GetGeneralSettingValueToString.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net.Http;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayNow;
using Shell32;
using static PlayNow.MainForm;

namespace PlayNow
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Scans the first 300 System32 detail column headers. Version takes the first header that
		/// exactly equals a listed name. Tag takes the last header that passes its check. Both
		/// columnIndexes entries must start at -1, and either stays -1 if no header matches.
		/// </summary>
		private void LoadColumnIndexes()
		{
			Folder folder = new ShellClass().NameSpace("C:\\Windows\\System32");
			string[] versionColumnNames = "version,版本".Split(new char[] { ',' });
			string[] tagColumnNames = "tag,标记,标題".Split(new char[] { ',' });
			int j = 0;
			while (j < 300)
			{
				string columnName = folder.GetDetailsOf(null, j);
				if (!string.IsNullOrEmpty(columnName))
				{
					if (Array.IndexOf(versionColumnNames, columnName) > -1 && columnIndexes[0] == -1)
					{
						columnIndexes[0] = j;
					}
					int k = 0;
					while (k < tagColumnNames.Length)
					{
						string tagName = tagColumnNames[k];
						// A header counts if it merely contains a tag name, unless it also
						// contains either excluded text.
						if (columnName.IndexOf(tagName) != -1 && columnName.IndexOf(StringDecoder.DecodeString("ウ\u31E8㋒㏡")) == -1 && columnName.IndexOf("項目") == -1)
						{
							columnIndexes[1] = j;
						}
						k++;
					}
				}
				if (columnIndexes[0] > -1 && columnIndexes[1] > -1)
				{
					break;
				}
				j++;
			}
		}

		/// <summary>
		/// 取EXE文件的檔案版本資訊
		/// </summary>
		private string[] GetFileDetails(string executableFilePath)
		{
			string[] details = new string[]
			{
				string.Empty,
				string.Empty
			};
			// Any failure leaves the empty strings in place.
			try
			{
				string directoryName = Path.GetDirectoryName(executableFilePath);
				string fileName = Path.GetFileName(executableFilePath);
				Folder folder = new ShellClass().NameSpace(directoryName);
				FolderItem folderItem = folder.ParseName(fileName);
				details[0] = folder.GetDetailsOf(folderItem, this.columnIndexes[0]);
				details[1] = folder.GetDetailsOf(folderItem, this.columnIndexes[1]);
			}
			catch (Exception)
			{
			}
			return details;
		}

		private string BuildInstanceKeyPath()
		{
			using ManagementClass processors = new ManagementClass("Win32_Processor");
			using ManagementObjectCollection instances = processors.GetInstances();
			// The result starts and ends with a dot, so processor IDs A and B give ".A.B.", and a
			// null ID adds an empty segment.
			string text = ".";
			using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = instances.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current["UniqueId"];
					string text2 = text;
					object obj2 = obj;
					object obj3 = obj2;
					string text3 = ((obj3 != null) ? obj3.ToString() : null);
					text = text2 + text3 + ".";
				}
			}
			return text;
		}

		/// <summary>
		/// 從16進位制轉成系統色
		/// </summary>
		private static System.Drawing.Color ParseHexColor(string value)
		{
			// Throws on non-hex input. "FF8000" parses to 16744448, giving red 255, green 128 and
			// blue 0, with opaque alpha.
			int rgb = int.Parse(value, NumberStyles.HexNumber);
			return System.Drawing.Color.FromArgb(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255);
		}

		/// <summary>
		/// 取全域設定值（一般而言可以取全部設定）
		/// </summary>
		public string GetGeneralSettingValueToString(string jTokenName, dynamic normal_default_value = null)
		{
			JToken jToken = this.GeneralSettings[jTokenName];
			string result;
			if (jToken == null)
			{
				// A missing key is seeded with the default, so later reads find it.
				if (normal_default_value != null)
				{
					this.GeneralSettings[jTokenName] = (JToken)normal_default_value;
					result = normal_default_value.ToString();
				}
				else
				{
					result = "";
				}
			}
			else
			{
				result = jToken.ToString();
			}
			return result;
		}

		private int ReadOrCreateSetting()
		{
			string jsonSettingName;
			int defaultValue;
			// The key and default depend first on isWasapiActive, then on Mode. Any other case
			// returns 0 and leaves the settings untouched.
			if (this.isWasapiActive)
			{
				jsonSettingName = "USE_NEW_TAB";
				defaultValue = -440;
			}
			else
			{
				if (this.Mode != 1)
				{
					return 0;
				}
				jsonSettingName = "USE_NEW_TAB_IE";
				defaultValue = -230;
			}
			int settingValue;
			// A stored value that is not an integer is overwritten with the default.
			if (!int.TryParse(GetGeneralSettingValueToString(jsonSettingName, defaultValue), out settingValue))
			{
				settingValue = defaultValue;
				GeneralSettings[jsonSettingName] = settingValue;
			}
			return settingValue;
		}
	}
}

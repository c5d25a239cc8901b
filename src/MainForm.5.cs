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
		private void LoadColumnIndexes()
		{
			Folder folder = new ShellClass().NameSpace("C:\\Windows\\System32");
			string[] versionMatches = "version,版本".Split(new char[] { ',' });
			string[] versionMatchesCaseInsensitive = "tag,标记,标題".Split(new char[] { ',' });
			int j = 0;
			while (j < 300)
			{
				string itemText = folder.GetDetailsOf(null, j);
				if (!string.IsNullOrEmpty(itemText))
				{
					if (Array.IndexOf(versionMatches, itemText) > -1 && columnIndexes[0] == -1)
					{
						columnIndexes[0] = j;
					}
					string[] array2 = versionMatchesCaseInsensitive;
					int k = 0;
					while (k < array2.Length)
					{
						string itemNameToMatch = array2[k];
						if (itemText.IndexOf(itemNameToMatch) != -1 && itemText.IndexOf(StringDecoder.DecodeString("ウ\u31E8㋒㏡")) == -1 && itemText.IndexOf("項目") == -1)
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
			string[] array = new string[]
			{
				string.Empty,
				string.Empty
			};
			try
			{
				string directoryName = Path.GetDirectoryName(executableFilePath);
				string fileName = Path.GetFileName(executableFilePath);
				Folder folder = new ShellClass().NameSpace(directoryName);
				FolderItem folderItem = folder.ParseName(fileName);
				array[0] = folder.GetDetailsOf(folderItem, this.columnIndexes[0]);
				array[1] = folder.GetDetailsOf(folderItem, this.columnIndexes[1]);
			}
			catch (Exception)
			{
			}
			return array;
		}

		private string BuildInstanceKeyPath()
		{
			using ManagementClass processors = new ManagementClass("Win32_Processor");
			using ManagementObjectCollection instances = processors.GetInstances();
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
			int num = int.Parse(value, NumberStyles.HexNumber);
			return System.Drawing.Color.FromArgb(num >> 16 & 255, num >> 8 & 255, num & 255);
		}

		/// <summary>
		/// 取全域設定值（一般而言可以取全部設定）
		/// </summary>
		public string GetGeneralSettingValueToString(string jTokenName, dynamic normal_default_value = null)
		{
			JToken jToken = this.GeneralSettings[jTokenName];
			JToken jToken2 = jToken;
			bool flag = jToken2 == null;
			string text;
			if (flag)
			{
				if (normal_default_value != null)
				{
					string text2 = jTokenName;
					this.GeneralSettings[text2] = (JToken)normal_default_value;
					text = normal_default_value.ToString();
				}
				else
				{
					text = "";
				}
			}
			else
			{
				text = jToken.ToString();
			}
			return text;
		}

		private int ReadOrCreateSetting()
		{
			bool isActive = this.isActive;
			string text;
			int num;
			if (isActive)
			{
				text = "USE_NEW_TAB";
				num = -440;
			}
			else
			{
				if (this.Mode != 1)
				{
					return 0;
				}
				text = "USE_NEW_TAB_IE";
				num = -230;
			}
			string jsonSettingName = text;
			int defaultValue = num;
			int num5;
			if (!int.TryParse(GetGeneralSettingValueToString(jsonSettingName, defaultValue), out num5))
			{
				num5 = defaultValue;
				JToken jToken = GeneralSettings;
				jToken[jsonSettingName] = num5;
			}
			return num5;
		}
	}
}

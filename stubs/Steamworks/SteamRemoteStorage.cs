// Stand-in for Steamworks.NET's SteamRemoteStorage: cloud files kept as plain files in
// <persistentDataPath>/SteamCloud (SteamClientStandIn.CloudFolder), read back byte for byte.
using System;
using System.IO;

namespace Steamworks {
	public static class SteamRemoteStorage {
		static string PathOf(string pchFile) {
			if (string.IsNullOrEmpty(pchFile) || pchFile.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				return null;
			return Path.Combine(SteamClientStandIn.CloudFolder, pchFile);
		}

		static string[] Files() {
			string folder = SteamClientStandIn.CloudFolder;
			if (!Directory.Exists(folder))
				return new string[0];
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		/// <summary>
		/// No size or quota check is made here, unlike Steam Cloud, where a write larger than the
		/// per-file limit or past the user's quota returns false.
		/// </summary>
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData) {
			string path = PathOf(pchFile);
			if (path == null || pvData == null || cubData < 0 || cubData > pvData.Length)
				return false;
			Directory.CreateDirectory(SteamClientStandIn.CloudFolder);
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
				fs.Write(pvData, 0, cubData);
			return true;
		}

		public static int GetFileSize(string pchFile) {
			string path = PathOf(pchFile);
			if (path == null || !File.Exists(path))
				return 0;
			return (int)new FileInfo(path).Length;
		}

		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead) {
			string path = PathOf(pchFile);
			if (path == null || pvData == null || !File.Exists(path))
				return 0;
			byte[] bytes = File.ReadAllBytes(path);
			int n = Math.Min(bytes.Length, Math.Min(cubDataToRead, pvData.Length));
			if (n <= 0)
				return 0;
			Array.Copy(bytes, pvData, n);
			return n;
		}

		public static bool FileDelete(string pchFile) {
			string path = PathOf(pchFile);
			if (path == null || !File.Exists(path))
				return false;
			File.Delete(path);
			return true;
		}

		public static int GetFileCount() {
			return Files().Length;
		}

		public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes) {
			string[] files = Files();
			if (iFile < 0 || iFile >= files.Length) {
				pnFileSizeInBytes = 0;
				return "";
			}
			pnFileSizeInBytes = (int)new FileInfo(files[iFile]).Length;
			return Path.GetFileName(files[iFile]);
		}
	}
}

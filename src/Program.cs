/*
 * Reads the version from a build.prop inside the ROM update zip and writes it to
 * ExpectedVersions.json as RomVersion, also using it as AppVersion unless the first argument
 * supplies one.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

class Program {
	static void Main(string[] args) {
		FileInfo RomZip = new(@"./SoldeNiaSoftwareUpdate/Rom/update.zip");
		string RomVersion = String.Empty;
		string AppVersion = String.Empty;
		using (ZipArchive Zip = ZipFile.Open(RomZip.FullName, ZipArchiveMode.Read)) {
			// The first build.prop whose content matches ends the search; if none matches, both
			// versions stay empty in the JSON.
			foreach (var Entry in Zip.Entries) {
				if (Entry.Name == "build.prop") {
					using StreamReader Reader = new(Entry.Open());
					var Content = Reader.ReadToEnd();
					// Group 2 drops the "+" build suffix, so "1.2.3-beta+abc" gives "1.2.3-beta".
					Match M = Regex.Match(Content, $@"rayfin\.rom\.version=((\d+\.\d+(?:\.\d+)?(?:-\w+)?)(?:\+\w+)?)");
					if (M.Success) {
						AppVersion = M.Groups[2].Value;
						RomVersion = M.Groups[2].Value;
						break;
					}
				}
			}
		}
		Console.WriteLine($@"Detected ROM Version: {RomVersion}");
		string FileContent;
		if (args.Length == 0) {
			Console.WriteLine($@"Detected App Version: {AppVersion}");
			FileContent = "{\n    \"AppVersion\": \"" + AppVersion + "\",\n    \"RomVersion\": \"" + RomVersion + "\"\n}";
		}
		else {
			Console.WriteLine($@"Specified App Version: {args[0]}");
			// Backslashes are escaped before quotes so that the backslashes added for quotes are
			// not doubled.
			FileContent = "{\n    \"AppVersion\": \"" + args[0].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\n    \"RomVersion\": \"" + RomVersion + "\"\n}";
		}
		Console.WriteLine($@"Writing Json");
		File.WriteAllText(@"ExpectedVersions.json", FileContent);
	}

}

/*
 * Tests an entry point that reads a ROM version from build.prop inside an update zip and writes
 * ExpectedVersions.json. Run builds that zip in a fresh temporary directory, invokes the program,
 * and returns the JSON text.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.Json;
using Xunit;

public class ProgramTests {
	static string Run(string Prop, params string[] Args) {
		// Changing the process working directory makes the program's relative paths resolve inside
		// this new directory.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Directory.CreateDirectory("SoldeNiaSoftwareUpdate/Rom");
		using (ZipArchive Zip = ZipFile.Open("SoldeNiaSoftwareUpdate/Rom/update.zip", ZipArchiveMode.Create)) {
			Zip.CreateEntry("system/app.txt");
			// The writer is disposed before the archive, so the entry is complete when the zip is
			// written.
			using var Writer = new StreamWriter(Zip.CreateEntry("system/build.prop").Open());
			Writer.Write(Prop);
		}
		Assembly.Load("Program").EntryPoint!.Invoke(null, new object[] { Args });
		return File.ReadAllText("ExpectedVersions.json");
	}

	[Fact]
	public void DetectsBothVersions() {
		// The text after '+' is dropped, and with no argument the app version copies the ROM
		// version.
		Assert.Equal("{\n    \"AppVersion\": \"1.4.2-beta\",\n    \"RomVersion\": \"1.4.2-beta\"\n}", Run("ro.a=1\nrayfin.rom.version=1.4.2-beta+abc\nro.b=2"));
	}

	[Fact]
	public void WritesGivenAppVersionAsJson() {
		JsonElement Json = JsonDocument.Parse(Run("rayfin.rom.version=2.0.1", "a\"b\\c")).RootElement;
		// The quote and backslash must come back unchanged after JSON parsing.
		Assert.Equal("a\"b\\c", Json.GetProperty("AppVersion").GetString());
		Assert.Equal("2.0.1", Json.GetProperty("RomVersion").GetString());
	}

	[Fact]
	public void LeavesVersionsEmptyWithoutVersionLine() {
		Assert.Equal("{\n    \"AppVersion\": \"\",\n    \"RomVersion\": \"\"\n}", Run("ro.a=1"));
	}
}

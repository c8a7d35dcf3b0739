using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;

namespace Beltavel
{
	// A version package is a .7z archive of the files of one version.  Installing it puts those files on the upgrader
	// in a directory at its root named as the package (file name without .7z), which makes it one of the available
	// versions that SetVersion can select.  All of these calls can throw Upgrader.OperationFailedException or
	// Upgrader.UnexpectedResponseException.
	public class Packager
	{
		string PackageFilename;
		string PackageName;
		string UnpackedDirectory;
		List<string> Directories;
		List<string> Files;

		public Packager(string Filename)
		{
			PackageFilename = Filename;
			PackageName = Path.GetFileNameWithoutExtension(Filename);
		}

		// Reports (percent of the package, file being sent, percent of that file)
		public async Task InstallPackage(IProgress<Tuple<double, string, double>> progress)
		{
			Unpack();

			try
			{
				await Upgrader.RemovePackage(PackageName);  // an earlier install of the same version
			}
			catch (Upgrader.OperationFailedException)
			{
			}

			await Upgrader.CreateDirectory(RemotePath(""));
			foreach (var d in Directories)
				await Upgrader.CreateDirectory(RemotePath(d));

			for (int i = 0; i < Files.Count; i++)
			{
				string f = Files[i];
				int FilesDone = i;
				await Upgrader.PutFile(new[] { Path.Combine(UnpackedDirectory, f), RemotePath(f) },
					new Progress<double>(file_progress =>
						progress.Report(Tuple.Create((100.0 * FilesDone + file_progress) / Files.Count, f, file_progress))));
			}
		}

		// Reports (percent of the package, file checked, whether its MD5 on the upgrader matches the package's)
		public async Task VerifyPackage(IProgress<Tuple<double, string, bool>> progress)
		{
			Unpack();

			bool AllPassed = true;
			for (int i = 0; i < Files.Count; i++)
			{
				bool passed = await Upgrader.VerifyFile(new[] { Path.Combine(UnpackedDirectory, Files[i]), RemotePath(Files[i]) });
				AllPassed &= passed;
				progress.Report(Tuple.Create(100.0 * (i + 1) / Files.Count, Files[i], passed));
			}

			if (!AllPassed)
				throw new Upgrader.OperationFailedException(string.Format("Version package {0} failed verification", PackageName));
		}

		string RemotePath(string RelativePath)
		{
			return ("/" + PackageName + "/" + RelativePath.Replace(Path.DirectorySeparatorChar, '/')).TrimEnd('/');
		}

		// Unpacks the package once, to a folder of its own under the temporary folder.
		void Unpack()
		{
			if (UnpackedDirectory != null) return;

			string directory = Path.Combine(Path.GetTempPath(), "PcUpgrader", PackageName);
			try
			{
				if (Directory.Exists(directory)) Directory.Delete(directory, true);
				Directory.CreateDirectory(directory);
				using (var archive = SevenZipArchive.Open(PackageFilename))
					archive.WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
			}
			catch (Exception x)
			{
				throw new Upgrader.OperationFailedException(string.Format("Could not unpack version package {0} because {1}", PackageFilename, x.Message));
			}

			Directories = Directory.GetDirectories(directory, "*", SearchOption.AllDirectories)
				.Select(d => d.Substring(directory.Length + 1)).OrderBy(d => d, StringComparer.Ordinal).ToList();
			Files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
				.Select(f => f.Substring(directory.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToList();
			UnpackedDirectory = directory;
		}
	}
}

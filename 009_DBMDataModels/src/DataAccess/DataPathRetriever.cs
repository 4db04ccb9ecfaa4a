/*
 * Lists one candidate file per immediate subfolder of a base folder and orders them by a number in
 * the folder name. It does not check that the files exist, which is why DataLoader skips missing
 * ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DBMDataModels.DataAccess
{
	internal class DataPathRetriever : FilePathRetriever
	{
		private readonly string _basePath;
		private readonly string _fileName;

		public DataPathRetriever(string basePath, string fileName)
		{
			_fileName = fileName;
			_basePath = basePath;
		}

		public override IEnumerable<FileInfo> GetAll()
		{
			if (!Directory.Exists(_basePath))
			{
				// A missing base folder gives an empty result instead of a directory exception.
				return new FileInfo[0];
			}

			return Directory.GetDirectories(_basePath).Select(path => new FileInfo(Path.Combine(path, _fileName)));
		}

		protected override IEnumerable<FileInfo> Sort(IEnumerable<FileInfo> files)
		{
			// The key is the text after the first underscore, parsed as an int, highest first.
			// Folders "x_12" and "x_3" give 12 then 3. A folder with no underscore or a
			// non-numeric part gets key 0 and sorts after the numbered ones.
			return files.OrderByDescending(info =>
			                               {
			                               	try
			                               	{
			                               		return int.Parse(info.Directory.Name.Split('_')[1]);
			                               	}
			                               	catch
			                               	{
			                               		return 0;
			                               	}
			                               });
		}
	}
}

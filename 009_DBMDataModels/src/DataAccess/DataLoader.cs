/*
 * Turns the file list from a FilePathRetriever into objects by passing each full path to the
 * supplied load function. Files that no longer exist are skipped. Files whose load throws are
 * written to the console and left out, so results can be fewer than the paths listed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DBMDataModels.DataAccess
{
	public class DataLoader<T>
	{
		private readonly FilePathRetriever _filePathRetriever;
		private readonly Func<string, T> _dataLoadFuntion;

		public DataLoader(FilePathRetriever filePathRetriever, Func<string, T> dataLoadFuntion)
		{
			_filePathRetriever = filePathRetriever;
			_dataLoadFuntion = dataLoadFuntion;
		}

		public IEnumerable<T> GetAll()
		{
			return Load(_filePathRetriever.GetAll());
		}

		public IEnumerable<T> GetMostRecent(int count)
		{
			return Load(_filePathRetriever.GetMostRecent(count));
		}

		public int DataCount
		{
			// Counts listed paths, not loaded objects, so it includes files that Load would skip
			// or fail on.
			get { return _filePathRetriever.GetAll().Count(); }
		}

		private IEnumerable<T> Load(IEnumerable<FileInfo> files)
		{
			var data = new List<T>();
			foreach (var file in files)
			{
				try
				{
					if (!File.Exists(file.FullName))
					{
						continue;
					}

					data.Add(_dataLoadFuntion(file.FullName));
				}
				catch(Exception ex)
				{
					Console.WriteLine("Failed to load data file: " + ex.Message);
				}
				
			}

			return data;
		}
	}
}

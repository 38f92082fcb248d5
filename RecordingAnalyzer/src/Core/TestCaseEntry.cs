/*
 * Bundles a test case's output directory, metadata and result file names, and rejects null for any
 * of them.
 */
using System;
using System.Collections.Generic;

namespace RecordingAnalyzer.Core
{
	public class TestCaseEntry
	{
		private readonly String _outDir;
		private readonly Properties _metadata;
		private readonly SortedSet<String> _resultFiles;

		public TestCaseEntry(String outDir, Properties metadata, List<String> resultFiles)
		{
			if (outDir == null)
			{
				throw new ArgumentNullException("outDir cannot be null");
			}
			if (metadata == null)
			{
				throw new ArgumentNullException("metadata cannot be null");
			}
			if (resultFiles == null)
			{
				throw new ArgumentNullException("resultFiles cannot be null");
			}

			_outDir = outDir;
			_metadata = metadata;
			// Copies the list into a set, so duplicate names collapse and the names are sorted by
			// the default culture-aware string comparer.
			_resultFiles = new SortedSet<String>(resultFiles);
		}

		public String OutputDirectory
		{
			get
			{
				return _outDir;
			}
		}
		public Properties Metadata
		{
			get
			{
				return _metadata;
			}
		}
		/// <summary>
		/// Returns the live set, so a change made by one caller is seen by everyone holding this
		/// entry.
		/// </summary>
		public SortedSet<String> ResultFiles
		{
			get
			{
				return _resultFiles;
			}
		}
	}
}

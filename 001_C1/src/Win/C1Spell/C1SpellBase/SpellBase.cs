using System;
using System.IO;
using System.Text;
using System.Collections.Specialized;

namespace C1.Win.C1Spell.C1SpellBase
{
	/// <summary>
	///     File access shared by the main dictionary (IndexedDictionary, read by position) and the
	///     user word lists (FileSpellChecker, one word a line, read whole and appended to).
	/// </summary>
	internal class SpellBase
	{
		private string m_filePath;
		private FileStream m_file;
		private StringCollection m_dictWords;			// words read, or words waiting to be written
		private int m_dictWordIndex;

		public SpellBase(string filePath)
		{
			m_filePath = filePath;
		}

		public void Close()
		{
			if (m_file != null)
			{
				m_file.Close();
				m_file = null;
			}
		}

		//---------------------------------------------------------------------
		//	OpenSpellFile
		//	Opens the file read-only (the main dictionary) or for reading and
		//	writing (a user word list).
		//---------------------------------------------------------------------
		public SpellResult OpenSpellFile(bool readOnly)
		{
			if (!File.Exists(m_filePath))
				return SpellResult.MainDictNotFoundError;

			try
			{
				m_file = new FileStream(m_filePath, FileMode.Open, readOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.ReadWrite);
			}
			catch (Exception)
			{
				return SpellResult.MainDictLoadError;
			}
			return readOnly ? SpellResult.SpellModeReadOnly : SpellResult.SpellModeReadWrite;
		}

		//---------------------------------------------------------------------
		//	OpenSpellFileForWrite
		//	Opens the file as OpenSpellFile does, placed at its end for adding.
		//---------------------------------------------------------------------
		public SpellResult OpenSpellFileForWrite(bool readOnly)
		{
			SpellResult result = OpenSpellFile(readOnly);
			if (m_file != null)
				m_file.Seek(0, SeekOrigin.End);
			return result;
		}

		//---------------------------------------------------------------------
		//	ReadSpellFile
		//	Reads up to count bytes from position into a buffer of count bytes;
		//	read gives how many came, the rest of the buffer stays zero.
		//---------------------------------------------------------------------
		public byte[] ReadSpellFile(long position, int count, out long read)
		{
			byte[] buffer = new byte[count];
			m_file.Seek(position, SeekOrigin.Begin);
			read = m_file.Read(buffer, 0, count);
			return buffer;
		}

		// Two bytes at position, low byte first.
		public short GetNumFromFile(long position)
		{
			long read;
			byte[] buffer = ReadSpellFile(position, 2, out read);
			return BitConverter.ToInt16(buffer, 0);
		}

		public long GetFileSizeEx()
		{
			return m_file.Length;
		}

		public void SeekSpellFile(long position)
		{
			m_file.Seek(position, SeekOrigin.Begin);
		}

		//---------------------------------------------------------------------
		//	ReadDictWordsAnsi
		//	Reads every line of the file, in the ANSI code page, into the word
		//	cache that ReadDictNextWord walks.
		//---------------------------------------------------------------------
		public void ReadDictWordsAnsi()
		{
			m_dictWords = new StringCollection();
			m_file.Seek(0, SeekOrigin.Begin);
			StreamReader reader = new StreamReader(m_file, Encoding.Default);	// not closed: Close closes the file
			string line;
			while ((line = reader.ReadLine()) != null)
				m_dictWords.Add(line);
			ResetDictWords();
		}

		public void ResetDictWords()
		{
			m_dictWordIndex = -1;
		}

		public bool ReadDictNextWord()
		{
			m_dictWordIndex++;
			return m_dictWordIndex < m_dictWords.Count;
		}

		public string ReadDictLastWord()
		{
			return m_dictWords[m_dictWordIndex];
		}

		public void ReadDictWordsEnd()
		{
			m_dictWords = null;
		}

		public void WriteBeginDictWords()
		{
			m_dictWords = new StringCollection();
		}

		public void WriteDictWord(string word)
		{
			m_dictWords.Add(word);
		}

		//---------------------------------------------------------------------
		//	WriteDictWordsEnd
		//	Writes the cached words, one a line, at the file's current position.
		//---------------------------------------------------------------------
		public void WriteDictWordsEnd()
		{
			StringBuilder lines = new StringBuilder();
			foreach (string word in m_dictWords)
				lines.Append(word).Append(Environment.NewLine);
			byte[] bytes = Encoding.Default.GetBytes(lines.ToString());
			m_file.Write(bytes, 0, bytes.Length);
			m_file.Flush();
			m_dictWords = null;
		}
	}
}

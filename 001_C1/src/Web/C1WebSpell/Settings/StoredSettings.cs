/*
 * Keeps spell-check options, an ignore-all word list and a list of custom dictionaries in memory,
 * and persists them either under a current-user registry key or in an XML file. The abstract base
 * holds the values and the list helpers. Root is the registry subkey path for RegistrySettings and
 * the file path for XmlSettings. Callers set Root, call Load to replace the in-memory values with
 * stored ones, then call Save to rewrite the store. Both subclasses use the same protected key
 * strings, as registry subkey and value names and as XML element names, and an empty Root makes
 * both skip reading and writing the values.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using Microsoft.Win32;

namespace C1.Web.C1WebSpell.Settings
{
	/// <summary>
	/// Base for both stores: it holds the option values and the two lists, and its Load and Save do
	/// nothing until a subclass overrides them.
	/// </summary>
	internal abstract class StoredSettings : SettingsBase
	{
		#region FIELDS
		/// <summary>
		/// Stored as an int in both stores and restored by a cast; it reads back as 0 when absent.
		/// </summary>
		private CheckMode cObject;
		private bool bHasSuggestion;
		private bool bIgnoreMixedCase;
		private bool bIgnoreWithNumbers;
		private bool bIgnoreUpperCase;
		private string sRoot;
		private string sMainDictionary;
		/// <summary>
		/// Ignore-all words in insertion order, kept free of duplicates by AddWord; both stores
		/// write them in this order.
		/// </summary>
		private StringCollection ignoreAll;
		/// <summary>
		/// Custom dictionaries, each a name or path plus an active flag; AddCustomDictionary keeps
		/// the names unique.
		/// </summary>
		private DictionaryItemCollection customDictionaryCollection;

		/// <summary>
		/// These names serve as registry subkey and value names and as XML element names, so
		/// renaming one stops data written earlier from being read back.
		/// </summary>
		protected readonly string HasSuggestionKey		= "HasSuggestion"; 
		protected readonly string IgnoreUpperCaseKey	= "IgnoreUpperCase"; 
		protected readonly string IgnoreMixedCaseKey	= "IgnoreMixedCase"; 
		protected readonly string IgnoreNumbersKey		= "IgnoreNumbers";
		protected readonly string MainDictionaryKey		= "MainDictionary"; 
		protected readonly string CheckObjectKey		= "CheckObject"; 
		protected readonly string OptionsKey			= "Options";
		protected readonly string AttributesKey			= "Attributes"; 
		protected readonly string CustomDictionariesKey	= "CustomDictionaries"; 
		#endregion

		#region PROPERTIES (Public)

		public CheckMode CheckObject 
		{
			get 
			{
				return this.cObject;
			} 
			set 
			{
				this.cObject = value;
			}
		}

		public bool HasSuggestion 
		{
			get
			{
				return this.bHasSuggestion;
			}
			set 
			{
				this.bHasSuggestion = value;
			}
		}

		public bool IgnoreMixedCase 
		{
			get 
			{
				return this.bIgnoreMixedCase;
			} 
			set 
			{
				this.bIgnoreMixedCase = value;
			} 
		}

		public bool IgnoreWithNumbers 
		{
			get 
			{
				return this.bIgnoreWithNumbers;
			} 
			set 
			{
				this.bIgnoreWithNumbers = value;
			} 
		}

		public bool IgnoreUpperCase 
		{
			get 
			{
				return this.bIgnoreUpperCase;
			} 
			set 
			{
				this.bIgnoreUpperCase = value;
			} 
		}

		public string MainDictionary 
		{
			get 
			{
				return this.sMainDictionary;
			} 
			set 
			{
				this.sMainDictionary = value;
			}
		}

		public string Root 
		{
			get 
			{
				return this.sRoot;
			}
			set 
			{
				this.sRoot = value;
			}
		}

		#endregion

		#region CONSTRUCTOR

		public StoredSettings()
		{
			// cObject is not set here, so it starts at the enum's zero value, the same value both
			// loaders use when it is absent.
			this.bHasSuggestion		= false;
			this.bIgnoreMixedCase	= false; 
			this.bIgnoreWithNumbers	= false;
			this.bIgnoreUpperCase	= false; 
			this.sRoot				= String.Empty;
			this.sMainDictionary	= String.Empty;
			this.ignoreAll = new StringCollection();
			this.customDictionaryCollection = new DictionaryItemCollection();
		}
			
		#endregion
	
		#region COLLECTION_METHODS 

		/// <summary>
		/// Adds only when no exact, case-sensitive match exists and returns false for a duplicate,
		/// so "Word" and "word" are both kept.
		/// </summary>
		public bool AddWord(string sProhibit)
		{
			if(  ignoreAll.IndexOf(sProhibit) == -1 ) 
			{
				ignoreAll.Add(sProhibit);
				return true;
			} 
			else
				return false;
		}
		public string GetWord(int index)
		{
			// An index at or past the end returns an empty string instead of throwing.
			return (index<ignoreAll.Count)?ignoreAll[index]:String.Empty;
		} 
		public int IndexOfWord(string value)
		{
			return ignoreAll.IndexOf(value);
		}
		public void RemoveWord(string value)
		{
			ignoreAll.Remove(value);
		}

		public void RemoveWordAt(int index) 
		{
			// Indices outside the list are ignored.
			if(index >= 0 && index < ignoreAll.Count) 
			{
				ignoreAll.RemoveAt(index);
			}
		}

		public void ClearWords() 
		{
			ignoreAll.Clear();
		}

		public int WordCount() 
		{
			return ignoreAll.Count;
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes made by the caller alter these settings.
		/// </summary>
		public StringCollection GetIgnoreAllCollection()
		{
			return ignoreAll;
		}

		/// <summary>
		/// Adds only when IndexOf finds no entry for the name; otherwise it returns false and
		/// leaves the list unchanged.
		/// </summary>
		public bool AddCustomDictionary(string sName, bool bActive )
		{
			if(  customDictionaryCollection.IndexOf(sName) == -1 ) 
			{
				customDictionaryCollection.TryAdd(sName, bActive);
				return true;
			} 
			else
				return false;
		}
		public DictionaryItem GetCustomDictionary(int index)
		{
			// Returns null past the end; the loops in Save stay within CustomDictionaryCount, so
			// they never get that null.
			return index < customDictionaryCollection.Count ? customDictionaryCollection[index] : null;
		} 

		/// <summary>
		/// Overwrites the path and active flag of an entry in place, so the index must already
		/// exist.
		/// </summary>
		public void SetCustomDictionary(int index, string sPath, bool bActive)
		{
			customDictionaryCollection[index].ItemText = sPath;
			customDictionaryCollection[index].IsChecked = bActive;
		}
		public string GetCustomDictionaryPath(int index)
		{
			// Returns an empty string when the index is past the end.
			DictionaryItem item = index < customDictionaryCollection.Count ? customDictionaryCollection[index] : null;
			return (item != null) ? item.ItemText : String.Empty;
		}

		public void ClearCustomDictionaries()
		{
			customDictionaryCollection.Clear();
		}

		public void RemoveCustomDictionaryAt(int index)
		{
			if(index < customDictionaryCollection.Count) 
			{
				customDictionaryCollection.RemoveAt(index);
			}
		}

		public void RemoveCustomDictionary(string pName)
		{
			int index = customDictionaryCollection.IndexOf(pName);
			if(index != -1)
			{
				customDictionaryCollection.RemoveAt(index);
			}
		}
		public int CustomDictionaryCount() 
		{
			return customDictionaryCollection.Count;
		}

		/// <summary>
		/// Linear exact-match search; RegistrySettings.Save uses it to skip value names already in
		/// a subkey.
		/// </summary>
		protected bool ContainsWord(string[] sectionValues , string sValue)
		{
			bool bAproaching = false;
			foreach(string sTemp in sectionValues)
			{
				if(sTemp == sValue)
				{
					bAproaching = true;
					break;
				}
			}
			return bAproaching;
		}
		#endregion

		#region Public Virtual Methods

		/// <summary>
		/// Both of these do nothing here, and each store overrides both.
		/// </summary>
		public virtual void Load()
		{			
		}

		public virtual void Save()
		{
		}		

		#endregion
	}

	/// <summary>
	/// Realizes saving settings in system registry
	/// </summary>
	internal class RegistrySettings : StoredSettings
	{
		#region CONSTRUCTOR

		/// <param name="sRoot"></param>
		public RegistrySettings(string sRoot)
		{
			Root = sRoot;
		}

		public RegistrySettings()
		{
		}

		#endregion

		#region Private
		/// <summary>
		/// Ensures that Options, Attributes and CustomDictionaries exist under HKCU\Root, so Load
		/// and Save can open them without null checks, and returns Root opened for writing; it
		/// returns null for an empty Root. For example, Root "Software\Spell" creates
		/// "Software\Spell\Options" and its two siblings.
		/// </summary>
		private	RegistryKey CreateBasePath()
		{
			if(Root != String.Empty)
			{
				Registry.CurrentUser.CreateSubKey(Root + "\\" + OptionsKey);
				Registry.CurrentUser.CreateSubKey(Root + "\\" + AttributesKey);
				Registry.CurrentUser.CreateSubKey(Root + "\\" + CustomDictionariesKey);
				return	Registry.CurrentUser.OpenSubKey(Root, true);
			}
			else 
			{
				return null;
			}
		}
		#endregion

		#region 'Method public override'

		public override void Load()
		{
			RegistryKey key = CreateBasePath();
	
			if(key != null ) 
			{
				RegistryKey subKey = key.OpenSubKey(OptionsKey);
				
				// Save writes bools through SetValue, which stores non-integer values as strings
				// such as "True", hence the string cast and bool.Parse; a missing value reads as
				// false.
				object obj = subKey.GetValue(HasSuggestionKey);
				this.HasSuggestion = (obj == null) ? false : bool.Parse((string) obj);

				obj = subKey.GetValue(IgnoreMixedCaseKey);
				this.IgnoreMixedCase = (obj == null) ? false : bool.Parse((string) obj);
			
				obj = subKey.GetValue(IgnoreNumbersKey);
				this.IgnoreWithNumbers = (obj == null) ? false : bool.Parse((string) obj);
			
				obj = subKey.GetValue(IgnoreUpperCaseKey);
				this.IgnoreUpperCase = (obj == null) ? false : bool.Parse((string) obj);
			
				obj = subKey.GetValue(MainDictionaryKey);
				this.MainDictionary = (obj == null) ? String.Empty : (string) obj;
			
				// Save stores CheckObject as an int, which the registry keeps as a DWORD, so it is
				// cast back directly; when it is absent the value is 0.
				obj = subKey.GetValue(CheckObjectKey);
				this.CheckObject = (CheckMode) ( (obj == null)?0:(int)obj ) ;

				subKey = key.OpenSubKey(AttributesKey);
				// Ignore-all words are the value names of the Attributes subkey, and their data is
				// empty. Clearing first makes the stored list replace the in-memory one.
				ClearWords();
				string[] valueTemp = subKey.GetValueNames();
				for(int i=0; i<valueTemp.Length;i++)
				{
					AddWord(valueTemp[i]);
				}

				subKey = key.OpenSubKey(CustomDictionariesKey);
				ClearCustomDictionaries();
				valueTemp = subKey.GetValueNames();
				for(int i=0; i<valueTemp.Length;i++)
				{
					// Each value name is a dictionary path, and its string data is the active
					// flag.
					AddCustomDictionary(valueTemp[i], bool.Parse((string) subKey.GetValue(valueTemp[i])));
				}
			}
		}

		public override void Save()
		{
			// The whole tree, if saved before, is removed first so words and dictionaries dropped in
			// memory do not survive in the registry; an empty Root makes this call and the rewrite
			// below depend on CreateBasePath returning null.
			Registry.CurrentUser.DeleteSubKeyTree(Root, false);

			RegistryKey key = CreateBasePath();
			key = CreateBasePath();

			if(key != null ) 
			{
				// Subkeys are opened with true (writable), since SetValue fails on a key opened
				// read-only.
				RegistryKey subKey = key.OpenSubKey(OptionsKey, true);
				subKey.SetValue(HasSuggestionKey ,this.HasSuggestion);
				subKey.SetValue(IgnoreMixedCaseKey , this.IgnoreMixedCase);
				subKey.SetValue(IgnoreNumbersKey , this.IgnoreWithNumbers);
				subKey.SetValue(IgnoreUpperCaseKey , this.IgnoreUpperCase);
				subKey.SetValue(MainDictionaryKey , this.MainDictionary);
				subKey.SetValue(CheckObjectKey , (int) this.CheckObject);
				
				subKey = key.OpenSubKey(AttributesKey , true );

				// Only words not already present as value names are written, each with empty data,
				// because Load reads only the names.
				string[] valueTemp = subKey.GetValueNames();
				for(int i=0; i<WordCount(); i++)
				{
					if(!ContainsWord(valueTemp, GetWord(i)))
					{
						subKey.SetValue(GetWord(i), String.Empty);
					}
				}

				subKey = key.OpenSubKey(CustomDictionariesKey , true );

				valueTemp = subKey.GetValueNames();
				for(int i=0; i<CustomDictionaryCount(); i++)
				{
					DictionaryItem item = GetCustomDictionary(i);
					if(!ContainsWord(valueTemp, item.ItemText))
					{
						// The path becomes the value name and the active flag its data, stored as
						// a string.
						subKey.SetValue(item.ItemText, item.IsChecked);
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Realizes saving settings in XML file
	/// </summary>
	internal class XmlSettings : StoredSettings
	{
		#region Private Fields
		/// <summary>
		/// Element names for the root and for the two children of each custom dictionary entry.
		/// </summary>
		private readonly string SettingsRoot	= "Settings";
		private readonly string ItemPath		= "Path"; 
		private readonly string ItemActive		= "Active"; 
		#endregion

		#region CONSTRUCTOR

		public XmlSettings() 
		{

		}

		public XmlSettings(string sRoot) 
		{
			Root = sRoot;
		}
		#endregion

		#region Method public override
		public override void Load()
		{
			if(File.Exists(Root))
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities that the file
				// references.
				xmlDoc.XmlResolver = null;

				try 
				{
					xmlDoc.Load(Root);
				}
				catch(Exception e)
				{
					// A load failure is shown to the user and, as a missing file, leaves all current
					// values unchanged.
					MessageBox.Show(e.Message);
					return;
				}

				// Paths are relative to the document, so "Settings/Options/HasSuggestion" finds
				// the element Save writes; a missing element falls back to false, an empty string
				// or 0.
				XmlNode xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + OptionsKey + "/" + HasSuggestionKey);
				this.HasSuggestion =  (xmlTemp == null) ? false : bool.Parse(xmlTemp.InnerText);

				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + OptionsKey + "/" + IgnoreMixedCaseKey);
				this.IgnoreMixedCase = (xmlTemp == null) ? false : bool.Parse(xmlTemp.InnerText);
			
				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + OptionsKey + "/" + IgnoreNumbersKey);
				this.IgnoreWithNumbers = (xmlTemp == null) ? false : bool.Parse(xmlTemp.InnerText);
				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + OptionsKey + "/" + IgnoreUpperCaseKey);
				this.IgnoreUpperCase = (xmlTemp == null) ? false : bool.Parse(xmlTemp.InnerText);
			
				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + OptionsKey + "/" + MainDictionaryKey);
				this.MainDictionary = (xmlTemp == null) ? String.Empty : xmlTemp.InnerText;
			
				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + OptionsKey + "/" + CheckObjectKey);
				this.CheckObject = (xmlTemp == null) ? 
					0 : 
					(CheckMode)int.Parse(xmlTemp.InnerText);

				ClearWords();
				// Every child of Attributes is read in document order, whatever its element name.
				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + AttributesKey).FirstChild; 
				while(xmlTemp != null)
				{
					AddWord((string)xmlTemp.InnerText);
					xmlTemp = xmlTemp.NextSibling; 
				}

				ClearCustomDictionaries();

				xmlTemp = xmlDoc.SelectSingleNode(SettingsRoot + "/" + CustomDictionariesKey).FirstChild; 
				while(xmlTemp != null)
				{
					// Entries are read by position: the first child is the path and its next
					// sibling is the active flag, matching the Path-then-Active order Save writes.
					XmlNode xmlTemp2 = xmlTemp.FirstChild; 
					AddCustomDictionary(
						xmlTemp2.InnerText, 
						bool.Parse(xmlTemp2.NextSibling.InnerText));
					xmlTemp = xmlTemp.NextSibling; 
				}
			}
		}
	
		public override void Save()
		{
			if(Root != String.Empty)
			{
				// XmlTextWriter creates or overwrites the file at Root, so each Save replaces the
				// whole document.
				XmlTextWriter xmlWriter = new XmlTextWriter(Root, Encoding.UTF8);
				
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteStartDocument(true);
				xmlWriter.WriteStartElement(SettingsRoot);

				xmlWriter.WriteStartElement(OptionsKey);
				
				// XmlConvert writes lowercase "true" and "false", which bool.Parse in Load
				// accepts.
				xmlWriter.WriteElementString(HasSuggestionKey,  XmlConvert.ToString(this.HasSuggestion) );
				xmlWriter.WriteElementString(IgnoreMixedCaseKey ,  XmlConvert.ToString(this.IgnoreMixedCase) );
				xmlWriter.WriteElementString(IgnoreNumbersKey , XmlConvert.ToString(this.IgnoreWithNumbers) );
				xmlWriter.WriteElementString(IgnoreUpperCaseKey,  XmlConvert.ToString(this.IgnoreUpperCase) );
				xmlWriter.WriteElementString(MainDictionaryKey,  this.MainDictionary );
				xmlWriter.WriteElementString(CheckObjectKey , XmlConvert.ToString((int) this.CheckObject) );
		
				xmlWriter.WriteEndElement();
				
				xmlWriter.WriteStartElement(AttributesKey);
				for(int index=0 ;index < WordCount(); index++)
				{
					// Elements are numbered by position, so two words give Attributes0 and
					// Attributes1; Load ignores these names.
					xmlWriter.WriteElementString(AttributesKey + index.ToString(), GetWord(index));
				}
				xmlWriter.WriteEndElement();

				xmlWriter.WriteStartElement(CustomDictionariesKey);
			
				for(int index=0 ;index < CustomDictionaryCount(); index++)
				{
					DictionaryItem item = GetCustomDictionary(index);
					// Each dictionary becomes CustomDictionaries<n> holding Path and then Active,
					// for example CustomDictionaries0/Path and CustomDictionaries0/Active.
					xmlWriter.WriteStartElement(CustomDictionariesKey + index.ToString());
					
					xmlWriter.WriteElementString(ItemPath, item.ItemText);
					xmlWriter.WriteElementString(ItemActive, XmlConvert.ToString(item.IsChecked));
					
					xmlWriter.WriteEndElement();
				}

				// Closes CustomDictionaries and then the Settings root.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				
				xmlWriter.Close();
			}
			
		}
		#endregion
	}
}

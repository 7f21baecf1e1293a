using System;

namespace C1.Web.C1WebSpell.Settings
{
  /// <summary>
  ///  Summary:
  ///     Init the custom dictionary files's name and the its check status.
  /// </summary>
  internal class DictionaryItem
  {
    /// <summary>
    /// Items start unchecked with an empty file name when built with no arguments.
    /// </summary>
    private bool m_check = false;
    private string m_filename= string.Empty;

    public DictionaryItem()
    {
    }

    public DictionaryItem(string item,bool check)
    {
      this.m_check = check;
      this.m_filename = item;
    }

    public string ItemText
    {
      get { return m_filename;    }
      set { m_filename = value;   }
    }

    public bool IsChecked
    {
      get { return m_check;}
      set { m_check = value;}
    }
  }

  //Summary:
  // Set up the strong type collection of DictionaryItem items
  internal class DictionaryItemCollection : System.Collections.CollectionBase
  {
    public DictionaryItemCollection()
    {
    }

    // Summary:
    //        Add a new item into the collection.
    public bool TryAdd(string item, bool check)
    {
      // Duplicates are detected by exact, case-sensitive path text.
      if (IndexOf(item) == -1)
      {
        DictionaryItem file = new DictionaryItem(item,check);
        List.Add(file);
        return true;
      }
      else
        return false;
    }

    [System.Runtime.CompilerServices.IndexerName("item")]
    public DictionaryItem this [int index]
    {
      get 
      {
        // An index at or past Count yields null instead of throwing; a negative index is passed
        // through to List.
        if (index< List.Count)    
          return (DictionaryItem) List[index];
        else
          return null;
      }
      set 
      {
        // Writes past the end are ignored silently.
        if (index< List.Count)       
          List[index]= value;
      }
    }

    //Summary:
    //  return the index of the customFile.
    public int IndexOf(string file_path)
    {
      // Linear search; returns the first match or -1.
      for(int i=0;i <List.Count;i++)
      {
        if (this[i].ItemText == file_path)
            return i;
      }  
      return -1;
    }

    //Summary:
    //    Delete the customFile at the index.
    public void RemoveItem(string filename)
    {
      int index;
      index = IndexOf(filename);
      // A name not in the collection is ignored.
      if (index != -1)
        List.RemoveAt(index);
    }
  }
} 

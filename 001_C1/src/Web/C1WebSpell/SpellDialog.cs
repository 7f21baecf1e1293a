/*
 * Shows one misspelled word held by a SpellEngine, lists suggestions from the engine's lookup
 * buffer, and writes the user's choice back to that engine before closing. SetCheckState must run
 * before the form loads, because OnLoad and the handlers that act on the word read m_wsChecker.
 * OnLoad fills the custom-dictionary combo, builds either the suggestion list or a single
 * placeholder item, localizes captions from the engine's Lang, and preselects the first real
 * suggestion. Each action button records its outcome on the engine (replacement, skip, ignored
 * word, added word) and closes the form, while _bClosingByButton and _bCancelAll note how it was
 * closed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Web.C1WebSpell
{
	internal partial class SpellDialog : System.Windows.Forms.Form 
	{
		/// <summary>
		/// Used without a suffix for English; CSTR_NoSuggestion is the placeholder GetNoSugMessage
		/// returns for English and for any language the switch does not list.
		/// </summary>
		private const string CSTR_NoSuggestion	= "(No Suggestion)";
		private const string CSTR_CantFindWord	= "Changed Word Not Found";
		private const string CSTR_UseUnfindWord	= "The changed word was not found in the Main or Custom dictionaries.\nDo you want to use it anyway?";

		/// <summary>
		/// English captions applied by SetLabels; the designer also uses several of them as initial
		/// control text.
		/// </summary>
		private const string CSTR_Not_In_Dic_EN		= "Not in Dictionary:";
		private const string CSTR_Suggestions_EN	= "Suggestions:";
		private const string CSTR_Add_Words_EN		= "Add Words To:";
		private const string CSTR_Ignore_EN			= "&Ignore";
		private const string CSTR_Ignore_All_EN		= "I&gnore All";
		private const string CSTR_Add_EN			= "&Add";
		private const string CSTR_Change_EN			= "&Change";
		private const string CSTR_Change_All_EN		= "C&hange All";
		private const string CSTR_Cancel_EN			= "Ca&ncel";
		private const string CSTR_Options_EN		= "&Options...";
		private const string CSTR_Help_EN			= "Hel&p";
		private const string CSTR_Spell_Check_EN	= "Spelling Check";

		/// <summary>
		/// Window title for Spanish; SetLabels sets it only when Lang is SpanishDialog.
		/// </summary>
		private const string CSTR_Spell_Check_ES	= "Ortografia";
		
		private const string CSTR_Not_In_Dic_ES		= "No en Diccionario:";
		private const string CSTR_Suggestions_ES	= "Sugerencias:";
		private const string CSTR_Add_Words_ES		= "Escribir a:";
		private const string CSTR_Ignore_ES			= "&Ignorar";
		private const string CSTR_Ignore_All_ES		= "I&gnorar todo";
		private const string CSTR_Add_ES			= "&Aсadir";
		private const string CSTR_Change_ES			= "&Cambiar";
		private const string CSTR_Change_All_ES		= "Cam&biar todo";
		private const string CSTR_Cancel_ES			= "Ca&ncelar";
		private const string CSTR_Options_ES		= "&Opciones...";
		private const string CSTR_Help_ES			= "A&yuda";
		
		private const string CSTR_NoSuggestion_ES	= "(Sin Sugerencias)";
		private const string CSTR_CantFindWord_ES	= "Cambio de Palabra No Encontrado";
		private const string CSTR_UseUnfindWord_ES	= "La palabra remplazada no fue encontrada en el diccionario principal ni en el del usuario.\nїQuiere usarla de todos modos?";

		/// <summary>
		/// German keeps two not-in-dictionary strings: SetLabels uses the one without a colon as
		/// the window title and the colon form for the word label.
		/// </summary>
		private const string CSTR_Not_In_Dic_DE 	= "Nicht im Wцrterbuch";
		private const string CSTR_Not_In_Dic_DE2	= "Nicht im Wцrterbuch:";
		private const string CSTR_Suggestions_DE	= "Vorschlдge:";
		private const string CSTR_Add_Words_DE		= "Speichern unter:";
		private const string CSTR_Ignore_DE			= "Ni&cht дndern";
		private const string CSTR_Ignore_All_DE		= "Ni&e дndern";
		private const string CSTR_Add_DE			= "&Hinzufьgen";
		private const string CSTR_Change_DE			= "Дn&dern";
		private const string CSTR_Change_All_DE		= "&Immer дn&dern";
		private const string CSTR_Cancel_DE			= "Abbrechen";
		private const string CSTR_Options_DE		= "&Optionen...";
		private const string CSTR_Help_DE			= "He&lfen";
		
		private const string CSTR_NoSuggestion_DE	= "(Keine Vorschlдge)";
		private const string CSTR_CantFindWord_DE	= "Geдndertes Wort nicht gefunden";
		private const string CSTR_UseUnfindWord_DE	= "Das geдnderte Wort wurde weder im Hauptwцrterbuch noch um Benutzerwцrterbuch gefunden. \nMцchten Sie es dennoch verwenden?";

		/// <summary>
		/// French follows the German pattern: the plain string becomes the title, the colon form
		/// labels the word box.
		/// </summary>
		private const string CSTR_Not_In_Dic_FR		= "Absent du dictionnaire";
		private const string CSTR_Not_In_Dic_FR2	= "Absent du &dictionnaire:";
		private const string CSTR_Suggestions_FR	= "Suggestions:";
		private const string CSTR_Add_Words_FR		= "Enregistrer sous:";
		private const string CSTR_Ignore_FR			= "&Ignorer";
		private const string CSTR_Ignore_All_FR		= "Ignorer &tout";
		private const string CSTR_Add_FR			= "&Ajouter";
		private const string CSTR_Change_FR			= "&Remplacer";
		private const string CSTR_Change_All_FR		= "&Remplacer tout";
		private const string CSTR_Cancel_FR			= "Annuler";
		private const string CSTR_Options_FR		= "&Options...";
		private const string CSTR_Help_FR			= "Ai&de";
		
		private const string CSTR_NoSuggestion_FR	= "(Pas de Suggestion)";
		private const string CSTR_CantFindWord_FR	= "Absent du dictionnaire";
		private const string CSTR_UseUnfindWord_FR	= "Le mot n'a pas ete trouve dans les dictionnaires.\nVoulez vous neanmoins l'utiliser?";

		private const string CSTR_Not_In_Dic_NL		= "Niet in het woordenboek:";
		private const string CSTR_Suggestions_NL	= "Suggesties:";
		private const string CSTR_Add_Words_NL		= "Woorden toevoegen aan:";
		private const string CSTR_Ignore_NL			= "Negeren";
		private const string CSTR_Ignore_All_NL		= "Alles negeren";
		private const string CSTR_Add_NL			= "Toevoegen";
		private const string CSTR_Change_NL			= "Veranderen";
		private const string CSTR_Change_All_NL		= "Alles veranderen";
		private const string CSTR_Cancel_NL			= "Annuleren";
		private const string CSTR_Options_NL		= "Opties...";
		private const string CSTR_Help_NL			= "Help";
		private const string CSTR_Spell_Check_NL	= "Controleren spelling";
		
		private const string CSTR_NoSuggestion_NL	= "(Geen suggestie)";
		private const string CSTR_CantFindWord_NL	= "Gewijzigd woord is niet gevonden";
		private const string CSTR_UseUnfindWord_NL	= "Het gewijzigde woord is niet gevonden in het hoofd of gebruikers.\nWilt U het alsnog gebruiken??";

		/// <summary>
		/// Supplies the bad word, suggestions, dictionaries, language and saved dialog state; null
		/// until SetCheckState is called.
		/// </summary>
		private SpellEngine m_wsChecker;
		/// <summary>
		/// Starts true; SetLabels replaces the window title only while it is true.
		/// </summary>
		private bool m_firstTime;
		
		private System.Windows.Forms.Button  m_ignoreButton;
		private System.Windows.Forms.Button  m_ignoreAllButton;
		private System.Windows.Forms.Button  m_addButton;
		private System.Windows.Forms.Button  m_changeButton;
		internal System.Windows.Forms.ListBox  suggestionsList;
		internal System.Windows.Forms.CheckBox  suggestCheckBox;
		private System.Windows.Forms.ComboBox  m_addWordComb;
		private System.Windows.Forms.Button  m_optionsButton;
		private System.Windows.Forms.Button  m_cancelButton;
		private System.Windows.Forms.Button  m_changeAllButton;
		private System.Windows.Forms.Button  m_helpButton;
		private System.Windows.Forms.Label  m_label1;
		private System.Windows.Forms.Label  m_label2;
		private System.Windows.Forms.Label  m_label3;
		internal System.Windows.Forms.TextBox  wordTextBox;

		private System.Windows.Forms.Button  m_cancelAllBtn;


		/// <summary>
		/// Starts true and is cleared by Change, Change All, Ignore, Ignore All and Add before they
		/// close; Cancel and Cancel All leave it true.
		/// </summary>
		private bool _bClosingByButton = true;
		/// <summary>
		/// Set only by the Cancel All button.
		/// </summary>
		private bool _bCancelAll = false;
		/// <summary>
		/// Whether the engine's lookup buffer already holds suggestions; seeded from HasSuggestion
		/// in OnLoad so that checking the box later calls CheckWord at most once.
		/// </summary>
		bool _hasSug = false;

		public SpellDialog(): base()
		{
			InitializeComponent();

			// Keeps the text selection visible while focus is elsewhere; choosing a suggestion
			// sets it back to true.
			wordTextBox.HideSelection = false;

			m_firstTime = true; 
			m_wsChecker = null;
		}


		/// <summary>
		/// Must be called before the form is shown, since OnLoad dereferences the engine without a
		/// null check.
		/// </summary>
		public void SetCheckState(SpellEngine pChecker)
		{
			m_wsChecker = pChecker;
		}

		public void ReleaseResources()
		{
			Dispose();
		}

		#region Designer Methods
		/// <summary>
		/// Several captions set here are English literals that SetLabels overwrites; the Cancel
		/// button's DialogResult plus CancelButton lets Esc close the form, and the Help button
		/// gets no Click handler and is hidden in OnLoad.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.m_ignoreButton = new System.Windows.Forms.Button();
			this.m_ignoreAllButton = new System.Windows.Forms.Button();
			this.m_addButton = new System.Windows.Forms.Button();
			this.m_changeButton = new System.Windows.Forms.Button();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_changeAllButton = new System.Windows.Forms.Button();
			this.suggestionsList = new System.Windows.Forms.ListBox();
			this.suggestCheckBox = new System.Windows.Forms.CheckBox();
			this.m_addWordComb = new System.Windows.Forms.ComboBox();
			this.m_optionsButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_label1 = new System.Windows.Forms.Label();
			this.m_label2 = new System.Windows.Forms.Label();
			this.m_label3 = new System.Windows.Forms.Label();
			this.wordTextBox = new System.Windows.Forms.TextBox();
			this.m_cancelAllBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_changeButton
			// 
			this.m_changeButton.Location = new System.Drawing.Point(264, 120);
			this.m_changeButton.Name = "m_changeButton";
			this.m_changeButton.Size = new System.Drawing.Size(112, 22);
			this.m_changeButton.TabIndex = 7;
			this.m_changeButton.Text = CSTR_Change_EN;
			this.m_changeButton.Click += new System.EventHandler(this.OnChangeButtonClick);
			// 
			// m_addButton
			// 
			this.m_addButton.Location = new System.Drawing.Point(264, 79);
			this.m_addButton.Name = "m_addButton";
			this.m_addButton.Size = new System.Drawing.Size(112, 22);
			this.m_addButton.TabIndex = 7;
			this.m_addButton.Text = CSTR_Add_EN;
			this.m_addButton.Click += new System.EventHandler(this.OnAddButtonClick);
			// 
			// m_helpButton
			// 
			this.m_helpButton.Location = new System.Drawing.Point(8, 256);
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.Size = new System.Drawing.Size(112, 22);
			this.m_helpButton.TabIndex = 7;
			this.m_helpButton.Text = CSTR_Help_EN;
			// 
			// m_changeAllButton
			// 
			this.m_changeAllButton.Location = new System.Drawing.Point(264, 148);
			this.m_changeAllButton.Name = "m_changeAllButton";
			this.m_changeAllButton.Size = new System.Drawing.Size(112, 22);
			this.m_changeAllButton.TabIndex = 7;
			this.m_changeAllButton.Text = CSTR_Change_All_EN;
			this.m_changeAllButton.Click += new System.EventHandler(this.OnChangeAllButtonClick);
			// 
			// suggestionsList
			// 
			this.suggestionsList.Location = new System.Drawing.Point(8, 72);
			this.suggestionsList.Name = "m_sugListBox";
			this.suggestionsList.Size = new System.Drawing.Size(240, 121);
			this.suggestionsList.TabIndex = 4;
			this.suggestionsList.DoubleClick += new System.EventHandler(this.OnDoubleClick);
			this.suggestionsList.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
			// 
			// suggestCheckBox
			// 
			this.suggestCheckBox.Location = new System.Drawing.Point(235, 56);
			this.suggestCheckBox.Name = "m_sugCheckBox";
			this.suggestCheckBox.Size = new System.Drawing.Size(16, 16);
			this.suggestCheckBox.TabIndex = 3;
			this.suggestCheckBox.Text = "checkBox1";
			this.suggestCheckBox.Click += new System.EventHandler(this.OnSuggCheckBoxClick);
			// 
			// m_addWordComb
			// 
			this.m_addWordComb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_addWordComb.DropDownWidth = 240;
			this.m_addWordComb.Location = new System.Drawing.Point(8, 224);
			this.m_addWordComb.MaxDropDownItems = 5;
			this.m_addWordComb.Name = "m_addWordComb";
			this.m_addWordComb.Size = new System.Drawing.Size(240, 21);
			this.m_addWordComb.TabIndex = 6;
			this.m_addWordComb.SelectedIndexChanged += new System.EventHandler(this.OnAddWordIndexChanged);
			// 
			// m_optionsButton
			// 
			this.m_optionsButton.Location = new System.Drawing.Point(136, 256);
			this.m_optionsButton.Name = "m_optionsButton";
			this.m_optionsButton.Size = new System.Drawing.Size(112, 22);
			this.m_optionsButton.TabIndex = 7;
			this.m_optionsButton.Text = "&Options...";
			this.m_optionsButton.Click += new System.EventHandler(this.OnOptionsButtonClick);
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Location = new System.Drawing.Point(264, 224);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.Size = new System.Drawing.Size(112, 22);
			this.m_cancelButton.TabIndex = 7;
			this.m_cancelButton.Text = CSTR_Cancel_EN;
			this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// m_ignoreAllButton
			// 
			this.m_ignoreAllButton.Location = new System.Drawing.Point(264, 52);
			this.m_ignoreAllButton.Name = "m_ignoreAllButton";
			this.m_ignoreAllButton.Size = new System.Drawing.Size(112, 22);
			this.m_ignoreAllButton.TabIndex = 7;
			this.m_ignoreAllButton.Text = CSTR_Ignore_All_EN;
			this.m_ignoreAllButton.Click += new System.EventHandler(this.OnIgnoreAllButtonClick);
			// 
			// m_ignoreButton
			// 
			this.m_ignoreButton.Location = new System.Drawing.Point(264, 24);
			this.m_ignoreButton.Name = "m_ignoreButton";
			this.m_ignoreButton.Size = new System.Drawing.Size(112, 22);
			this.m_ignoreButton.TabIndex = 7;
			this.m_ignoreButton.Text = CSTR_Ignore_EN;
			this.m_ignoreButton.Click += new System.EventHandler(this.OnIgnoreButtonClick);
			// 
			// m_label1
			// 
			this.m_label1.Location = new System.Drawing.Point(8, 8);
			this.m_label1.Name = "m_label1";
			this.m_label1.Size = new System.Drawing.Size(176, 16);
			this.m_label1.TabIndex = 0;
			this.m_label1.Text = CSTR_Not_In_Dic_EN;
			// 
			// m_label2
			// 
			this.m_label2.Location = new System.Drawing.Point(8, 56);
			this.m_label2.Name = "m_label2";
			this.m_label2.Size = new System.Drawing.Size(160, 16);
			this.m_label2.TabIndex = 2;
			this.m_label2.Text = "Suggestions:";
			// 
			// m_label3
			// 
			this.m_label3.Location = new System.Drawing.Point(8, 208);
			this.m_label3.Name = "m_label3";
			this.m_label3.Size = new System.Drawing.Size(128, 16);
			this.m_label3.TabIndex = 5;
			this.m_label3.Text = CSTR_Add_Words_EN;
			// 
			// wordTextBox
			// 
			this.wordTextBox.Location = new System.Drawing.Point(8, 24);
			this.wordTextBox.Name = "m_wordTextBox";
			this.wordTextBox.Size = new System.Drawing.Size(240, 20);
			this.wordTextBox.TabIndex = 1;
			this.wordTextBox.Text = "textBox1";
			this.wordTextBox.TextChanged += new System.EventHandler(this.OnTXTChanged);
			// 
			// m_cancelAllBtn
			// 
			this.m_cancelAllBtn.Location = new System.Drawing.Point(264, 256);
			this.m_cancelAllBtn.Name = "cancelAllBtn";
			this.m_cancelAllBtn.Size = new System.Drawing.Size(112, 22);
			this.m_cancelAllBtn.TabIndex = 8;
			this.m_cancelAllBtn.Text = "Cancel All";
			this.m_cancelAllBtn.Click += new System.EventHandler(this.OnCancelAllClick);
			// 
			// SpellDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_cancelButton;
			this.ClientSize = new System.Drawing.Size(386, 290);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.m_cancelAllBtn,
			this.m_helpButton,
			this.m_optionsButton,
			this.m_cancelButton,
			this.m_changeAllButton,
			this.m_changeButton,
			this.m_addButton,
			this.m_ignoreAllButton,
			this.m_ignoreButton,
			this.m_addWordComb,
			this.m_label3,
			this.suggestionsList,
			this.suggestCheckBox,
			this.m_label2,
			this.wordTextBox,
			this.m_label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SpellDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Form1";
			this.TopMost = true;
			this.Closing += new CancelEventHandler(this.OnClosing);
			this.Load += new EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
		#endregion
	
		/// <summary>
		/// Lists only checked custom dictionaries, so a combo index is not the dictionary's
		/// position among all of them; for example 3 custom dictionaries with 2 checked give 2
		/// items. Both controls are enabled when any exist and disabled again below if none are
		/// checked.
		/// </summary>
		private void FillComboWithDics () 
		{
			m_addWordComb.Items.Clear();

			int nLen = m_wsChecker.m_dicts.CustomDictionaryCount();

			if (nLen > 0)
			{
				m_addWordComb.Enabled = true;
				m_addButton.Enabled = true;
				for(int i = 0; i < nLen; i++ )
				{
					Settings.DictionaryItem di = m_wsChecker.m_dicts.GetCustomDictionary(i);
					if (di.IsChecked) 
					{
						string szName = di.ItemText;
						m_addWordComb.Items.Add(szName);
					}
				}
			}
			
			// Restores the saved index when it fits, else picks 0; setting SelectedIndex raises
			// OnAddWordIndexChanged, which stores the chosen index back, so a saved 4 with 2 items
			// becomes 0.
			if (m_addWordComb.Items.Count == 0)
			{
				m_addWordComb.Enabled = false;
				m_addButton.Enabled = false;
			}
			else if (m_wsChecker.m_nComboAddWordDicIndex != -1 &&
					 m_wsChecker.m_nComboAddWordDicIndex < m_addWordComb.Items.Count)
				m_addWordComb.SelectedIndex = m_wsChecker.m_nComboAddWordDicIndex;
			else
				m_addWordComb.SelectedIndex = 0;

		}

		/// <summary>
		/// Order matters: the combo and list are filled before SetLabels, which for the five listed
		/// languages replaces the WordDialogTitle caption set just below.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			FillComboWithDics();

			this.Text = m_wsChecker.WordDialogTitle;
			m_helpButton.Visible = false;
			_hasSug = m_wsChecker.m_dicts.HasSuggestion;
			suggestCheckBox.Checked = _hasSug;

			// A saved position of (0,0) means none was stored, so the CenterParent start position
			// stays in effect.
			if (m_wsChecker.m_DlgPos != new Point(0,0)) 
			{
				Location = m_wsChecker.m_DlgPos;
			}

			if (suggestCheckBox.Checked)
				FillSugList();
			else
				FillOneItemList();

			SetLabels();
			// Selecting index 0 fires OnSelectedIndexChanged, which copies the suggestion into the
			// word box; the following lines put the bad word back and reset the Change buttons to
			// bEnable.
			bool bEnable = EnableWord();

			//selects the first sugestion (like spellcheck in Word)
			if (bEnable)
				suggestionsList.SelectedIndex = 0;

			wordTextBox.Text = m_wsChecker.m_szCurBadWord;
			m_changeAllButton.Enabled = m_changeButton.Enabled = bEnable;
		}


		/// <summary>
		/// True only when the list holds at least one real suggestion: ["(No Suggestion)"] alone
		/// gives false, ["the","then"] gives true. The comparison uses the placeholder for the
		/// current Lang.
		/// </summary>
		private bool EnableWord() 
		{
			return ((suggestionsList.Items.Count > 0) &&
				    !((suggestionsList.Items.Count == 1) &&
					((suggestionsList.Items[0] as string) == GetNoSugMessage())));
		}

		#region List of sugestions
		/// <summary>
		/// Sorted makes the list alphabetical whatever the buffer order; an empty buffer falls back
		/// to the single placeholder item.
		/// </summary>
		private void FillSugList()
		{
			suggestionsList.Sorted = true;
			suggestionsList.Items.Clear();
			if (m_wsChecker.lookupBuffer.Count == 0)
			{
				FillOneItemList();
				return;
			}

			System.Collections.Specialized.StringEnumerator  myEnumerator;
			string        	szWord;
			myEnumerator = m_wsChecker.lookupBuffer.GetEnumerator();

			while (myEnumerator.MoveNext())
			{
				szWord = myEnumerator.Current;
				suggestionsList.Items.Add(szWord);
			}
		}
		
		private void FillOneItemList()
		{
			suggestionsList.Items.Clear();
			suggestionsList.Items.Add(GetNoSugMessage());
		}

		/// <summary>
		/// The default label shares the English branch, so unknown Lang values get the English
		/// placeholder.
		/// </summary>
		private string GetNoSugMessage()
		{
			string item = "";
			switch (m_wsChecker.Lang)
			{
				default:
				case C1.Win.C1Spell.BadWordDialogEnum.EnglishDialog:
					item = CSTR_NoSuggestion;
					break;
				case C1.Win.C1Spell.BadWordDialogEnum.SpanishDialog:
					item = CSTR_NoSuggestion_ES;
					break;
				case C1.Win.C1Spell.BadWordDialogEnum.FrenchDialog:
					item = CSTR_NoSuggestion_FR;
					break;
				case C1.Win.C1Spell.BadWordDialogEnum.GermanDialog:
					item = CSTR_NoSuggestion_DE;
					break;
				case C1.Win.C1Spell.BadWordDialogEnum.DutchDialog:
					item = CSTR_NoSuggestion_NL;
					break;
			}
			return item;
		}

		/// <summary>
		/// Lang values outside the five cases leave the designer's English captions and the
		/// WordDialogTitle caption in place.
		/// </summary>
		private void SetLabels()
		{
			switch (m_wsChecker.Lang)
			{
				case C1.Win.C1Spell.BadWordDialogEnum.EnglishDialog:
					m_label1.Text = CSTR_Not_In_Dic_EN;
					m_label2.Text = CSTR_Suggestions_EN;
					m_label3.Text = CSTR_Add_Words_EN;
					m_ignoreButton.Text = CSTR_Ignore_EN;
					m_ignoreAllButton.Text = CSTR_Ignore_All_EN;
					m_addButton.Text = CSTR_Add_EN;
					m_changeButton.Text = CSTR_Change_EN;
					m_changeAllButton.Text = CSTR_Change_All_EN;
					m_cancelButton.Text = CSTR_Cancel_EN;
					m_optionsButton.Text = CSTR_Options_EN;
					m_helpButton.Text = CSTR_Help_EN;
					if (m_firstTime)
					{
						this.Text = CSTR_Spell_Check_EN;
						m_firstTime = true;
					}
					break;

				case C1.Win.C1Spell.BadWordDialogEnum.SpanishDialog:
					m_label1.Text = CSTR_Not_In_Dic_ES;
					m_label2.Text = CSTR_Suggestions_ES;
					m_label3.Text = CSTR_Add_Words_ES;
					m_ignoreButton.Text = CSTR_Ignore_ES;
					m_ignoreAllButton.Text = CSTR_Ignore_All_ES;
					m_addButton.Text = CSTR_Add_ES;
					m_changeButton.Text = CSTR_Change_ES;
					m_changeAllButton.Text = CSTR_Change_All_ES;
					m_cancelButton.Text = CSTR_Cancel_ES;
					m_optionsButton.Text = CSTR_Options_ES;
					m_helpButton.Text = CSTR_Help_ES;
					if (m_firstTime)
					{
						this.Text = CSTR_Spell_Check_ES;
						m_firstTime = true;
					}
					break;
					
				// German and French use their not-in-dictionary text as the window title instead
				// of a spell-check caption.
				case C1.Win.C1Spell.BadWordDialogEnum.GermanDialog:
					m_label1.Text = CSTR_Not_In_Dic_DE2;
					m_label2.Text = CSTR_Suggestions_DE;
					m_label3.Text = CSTR_Add_Words_DE;
					m_ignoreButton.Text = CSTR_Ignore_DE;
					m_ignoreAllButton.Text = CSTR_Ignore_All_DE;
					m_addButton.Text = CSTR_Add_DE;
					m_changeButton.Text = CSTR_Change_DE;
					m_changeAllButton.Text = CSTR_Change_All_DE;
					m_cancelButton.Text = CSTR_Cancel_DE;
					m_optionsButton.Text = CSTR_Options_DE;
					m_helpButton.Text = CSTR_Help_DE;
					if (m_firstTime)
					{
						this.Text = CSTR_Not_In_Dic_DE;
						m_firstTime = true;
					}
					break;

				case C1.Win.C1Spell.BadWordDialogEnum.FrenchDialog:
					m_label1.Text = CSTR_Not_In_Dic_FR2;
					m_label2.Text = CSTR_Suggestions_FR;
					m_label3.Text = CSTR_Add_Words_FR;
					m_ignoreButton.Text = CSTR_Ignore_FR;
					m_ignoreAllButton.Text = CSTR_Ignore_All_FR;
					m_addButton.Text = CSTR_Add_FR;
					m_changeButton.Text = CSTR_Change_FR;
					m_changeAllButton.Text = CSTR_Change_All_FR;
					m_cancelButton.Text = CSTR_Cancel_FR;
					m_optionsButton.Text = CSTR_Options_FR;
					m_helpButton.Text = CSTR_Help_FR;
					if (m_firstTime)
					{
						this.Text = CSTR_Not_In_Dic_FR;
						m_firstTime = true;
					}
					break;

				case C1.Win.C1Spell.BadWordDialogEnum.DutchDialog:
					m_label1.Text = CSTR_Not_In_Dic_NL;
					m_label2.Text = CSTR_Suggestions_NL;
					m_label3.Text = CSTR_Add_Words_NL;
					m_ignoreButton.Text = CSTR_Ignore_NL;
					m_ignoreAllButton.Text = CSTR_Ignore_All_NL;
					m_addButton.Text = CSTR_Add_NL;
					m_changeButton.Text = CSTR_Change_NL;
					m_changeAllButton.Text = CSTR_Change_All_NL;
					m_cancelButton.Text = CSTR_Cancel_NL;
					m_optionsButton.Text = CSTR_Options_NL;
					m_helpButton.Text = CSTR_Help_NL;
					if (m_firstTime)
					{
						this.Text = CSTR_Spell_Check_NL;
						m_firstTime = true;
					}
					break;
			}
		}
		#endregion

		#region buttons
		/// <summary>
		/// Returns the word box text unless it still equals the bad word and a real suggestion is
		/// selected, in which case the suggestion wins: bad word "teh", box "teh", selection "the"
		/// gives "the"; box edited to "tea" gives "tea"; only the placeholder gives the box text.
		/// </summary>
		private string AnalyzeSelText() 
		{
			string szValue = wordTextBox.Text;
			string szNewItem = string.Empty;

			if (suggestionsList.Items.Count > 0)
			{
				if (!EnableWord())
					szNewItem = string.Empty;
				else
					szNewItem =  suggestionsList.SelectedItem as string;
			}

			if (szValue == m_wsChecker.m_szCurBadWord &&
				szNewItem.Length > 0)
				szValue = szNewItem;

			return szValue;
		}
		
		/// <summary>
		/// The flag is cleared before Close so the closing path sees a button-driven close.
		/// </summary>
		private void OnChangeButtonClick(object sender, System.EventArgs e)
		{
			_bClosingByButton = false;
			m_wsChecker.ReplaceCurrentWord(AnalyzeSelText ());
			Close();
		}

		/// <summary>
		/// Records the bad word and its replacement in the engine's Replacements, keyed by the bad
		/// word, then replaces the current occurrence.
		/// </summary>
		private void OnChangeAllButtonClick(object sender, System.EventArgs e)
		{
			string szNewWord = AnalyzeSelText();
			m_wsChecker.Replacements.Add(m_wsChecker.m_szCurBadWord, szNewWord);
			m_wsChecker.ReplaceCurrentWord(szNewWord);
			_bClosingByButton = false;
			Close();
		}

		/// <summary>
		/// Leaves the word unchanged and tells the engine to move past it.
		/// </summary>
		private void OnIgnoreButtonClick(object sender, System.EventArgs e)
		{
			m_wsChecker.SkipCurrentWord = true;
			_bClosingByButton = false;
			Close();
		}

		/// <summary>
		/// Adds the bad word to the engine's customWords through AddIfMissing, so a word already
		/// present is not added again.
		/// </summary>
		private void OnIgnoreAllButtonClick(object sender, System.EventArgs e)
		{
			C1.Win.C1Spell.C1SpellBase.SpellUtils.AddIfMissing(
									m_wsChecker.customWords,
									m_wsChecker.m_szCurBadWord,
									true);
			_bClosingByButton = false;
			Close();
		}

		/// <summary>
		/// Only closes; the button's DialogResult is Cancel and _bClosingByButton stays true.
		/// </summary>
		private void OnCancelButtonClick(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// With no dictionary chosen the word goes to AddWord with -1; otherwise the combo index is
		/// mapped to a slot in UserDictionaryPaths by counting non-null entries.
		/// </summary>
		private void OnAddButtonClick(object sender, System.EventArgs e)
		{
			if (m_addWordComb.Text.Trim() == "")
			{
				m_wsChecker.AddWord(wordTextBox.Text.Trim(), - 1);
			}
			else
			{
				int n			= m_addWordComb.SelectedIndex;
				int posIndex	= -1;

				// Example: paths [A, null, B] and combo index 1: i=0 makes posIndex 0, i=1 is null
				// and keeps 0, i=2 makes posIndex 1 and sets n to 2. If no slot matches, n keeps
				// the combo index.
				for(int i = 0; i < m_wsChecker.Engine.UserDictionaryPaths.Length; i++) //count of all dics
				{
					if (m_wsChecker.Engine.UserDictionaryPaths[i] != null) 
						posIndex++;

					if ( n == posIndex ) 
					{
						n = i;
						break;
					}
				}

				// Saves the mapped slot index, not the combo index, as the remembered choice.
				m_wsChecker.m_nComboAddWordDicIndex = n;

				m_wsChecker.AddWord(wordTextBox.Text.Trim(), n );
			}
			_bClosingByButton = false;
			Close();
		}

		/// <summary>
		/// Dictionaries are reloaded whatever the dialog returns; only OK tells ApplySettings to
		/// reload and drops the remembered dictionary so the refilled combo falls back to its first
		/// item.
		/// </summary>
		private void OnOptionsButtonClick(object sender, System.EventArgs e)
		{
			OptionsForm dlg = new OptionsForm ( m_wsChecker.m_dicts );

			bool bReloadDics = ( dlg.ShowDialog(this) == DialogResult.OK);
			m_wsChecker.m_dicts.Load();

			m_wsChecker.ApplySettings( bReloadDics );

			if ( bReloadDics )
				m_wsChecker.m_nComboAddWordDicIndex = -1;

			FillComboWithDics();
		}

		/// <summary>
		/// Leaves _bClosingByButton true and marks the whole session as cancelled.
		/// </summary>
		private void OnCancelAllClick(object sender, System.EventArgs e)
		{
			_bCancelAll = true;
			Close();
		}
		#endregion

		#region events Handler

		/// <summary>
		/// Any non-empty word, typed or copied from a suggestion, enables both Change buttons.
		/// </summary>
		private void OnTXTChanged(object sender, System.EventArgs e)
		{
			bool bEnableChange = wordTextBox.Text.Length > 0;
			m_changeAllButton.Enabled = bEnableChange;
			m_changeButton.Enabled = bEnableChange;
		}

		/// <summary>
		/// The placeholder item is ignored; a real suggestion replaces the word box text and
		/// enables changing.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (suggestionsList.SelectedIndex >= 0)
			{
				if (!EnableWord())
					return;

				m_changeAllButton.Enabled = m_changeButton.Enabled = true;
				wordTextBox.HideSelection = true;
				wordTextBox.Text = suggestionsList.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// Same as selecting a suggestion, then commits it at once through the Change handler.
		/// </summary>
		private void OnDoubleClick(object sender, System.EventArgs e)
		{
			if (suggestionsList.SelectedIndex >= 0)
			{
				if (!EnableWord())
					return;

				m_changeAllButton.Enabled = m_changeButton.Enabled = true;
				wordTextBox.HideSelection = true;
				wordTextBox.Text = suggestionsList.SelectedItem.ToString();
				OnChangeButtonClick(m_changeButton, e);
			}
		}

		/// <summary>
		/// Stores the checkbox state in both the dictionary settings and the engine so later words
		/// use it too.
		/// </summary>
		private void OnSuggCheckBoxClick(object sender, System.EventArgs e)
		{
			m_wsChecker.m_dicts.HasSuggestion = suggestCheckBox.Checked;
			m_wsChecker.Engine.SuggestionsEnabled = suggestCheckBox.Checked;

			if (suggestCheckBox.Checked == false)
			{
				FillOneItemList();

				// With no suggestions shown, changing is allowed only if the user has edited the
				// word away from the bad word.
				bool bEnableChange = (wordTextBox.Text != m_wsChecker.m_szCurBadWord);

				m_changeAllButton.Enabled = bEnableChange;
				m_changeButton.Enabled = bEnableChange;
				return;
			}

			if (!_hasSug)
			{
				// Computes suggestions for the current word only the first time they are
				// requested.
				m_wsChecker.CheckWord(m_wsChecker.m_szCurBadWord); //fills the Array
				_hasSug = true;
			}

			FillSugList();

			if (suggestionsList.Items.Count > 0 && EnableWord()) 
			{
				// Selecting index 0 would overwrite the word box, so the typed text is saved and
				// put back.
				string s = wordTextBox.Text;
				suggestionsList.SelectedIndex = 0;
				wordTextBox.Text = s;
			}
		}

		/// <summary>
		/// Remembers the chosen combo index on the engine so the next dialog can preselect it.
		/// </summary>
		private void OnAddWordIndexChanged(object sender, System.EventArgs e)
		{
			m_wsChecker.m_nComboAddWordDicIndex = m_addWordComb.SelectedIndex;
		}
		#endregion
	}
}

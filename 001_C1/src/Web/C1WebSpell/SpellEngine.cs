/*
 * Spell-checks text in an editor document reached through EnvDTE, one word at a time, and opens a
 * modal SpellDialog for each word it rejects. The dictionary settings are applied or validated
 * first, and SetDocument must supply the editor document before any word is selected or replaced.
 * The document is then turned into WordPositionList fragments and passed to CheckText:
 * ParseHtmlWithSettings yields the text and chosen attribute values of HTML, and
 * ExtractStringConstants yields the string literals of constants in code. CheckText splits each
 * fragment into words and hands each one to CheckWord; the dialog receives this engine, and the
 * loop then honours IsCancelled, FinishedChecking and whether SkipCurrentWord was set.
 * Replacements change both the editor and a private copy of the text, and their summed length
 * change keeps later offsets in step.
 */
namespace C1.Web.C1WebSpell {
    using System;
    
    
    /// <summary>
    /// LicenseManager.Validate in the constructor looks up the provider named by this attribute; if
    /// validation fails the constructor throws and no engine is built.
    /// </summary>
    [System.ComponentModel.LicenseProviderAttribute(typeof(C1.Win.ProviderInfo))]
    internal class SpellEngine : C1.Win.IAssemblyProvider {
        
        private const string CustomFileOpenError = "Could not open the custom file.";
        
        private const string NoCustomDictionaryError = "There is no custom dictionary.";
        
        /// <summary>
        /// Holds the main and user dictionaries; ApplySettings configures it, ValidateDictionaries
        /// starts it and ReleaseResources closes it.
        /// </summary>
        private C1.Win.C1Spell.C1SpellBase.SpellChecker spellChecker;
        
        /// <summary>
        /// Working copy of the document text as CheckText received it. ReplaceCurrentWord edits it
        /// so that SelectCurrentWord counts line breaks over the same text the editor now shows.
        /// </summary>
        private string text;
        
        /// <summary>
        /// Index inside the current fragment's Word where the next word search starts. Fragment
        /// text itself is never edited, so replacements do not move it.
        /// </summary>
        private int wordStart;
        
        /// <summary>
        /// Absolute index of the current word in text: the fragment's Position plus wordStart plus
        /// positionShift.
        /// </summary>
        private int wordOffset;
        
        private string currentWord;
        
        /// <summary>
        /// Set once SkipCurrentWord has been assigned for the current word, so that CheckText does
        /// not advance a second time.
        /// </summary>
        private bool wordSkipped;
        
        /// <summary>
        /// Running sum of (replacement length minus replaced length) for this run. Fragment
        /// positions come from the unedited text, so this value is added to move them into the
        /// edited text. Example: after colour becomes color it is -1, and a word at fragment
        /// position 40 is selected at 39.
        /// </summary>
        private int positionShift;
        
        private int lengthShift;
        
        /// <summary>
        /// Characters that split fragment text into words; anything not listed, such as
        /// apostrophes, hyphens, underscores and digits, stays inside a word.
        /// </summary>
        private char[] wordDelimiters;
        
        private C1.Web.C1WebSpell.Settings.SettingsBase settings;
        
        /// <summary>
        /// Checked by both loops of CheckText before each word; CheckText clears it when it starts.
        /// </summary>
        private bool isCancelled;
        
        /// <summary>
        /// Copied into CheckText's out parameter after each dialog; CheckText does not reset it.
        /// </summary>
        private bool finishedChecking;
        
        /// <summary>
        /// Word-to-replacement pairs. CheckWord looks up each word by String1, ignoring case, and
        /// writes String2 into the document without opening the dialog.
        /// </summary>
        private C1.Win.C1Spell.StringPairCollection replacements;
        
        /// <summary>
        /// Cleared at the start of each CheckWord and handed to the checker along with the word, so
        /// it only ever relates to the latest word checked.
        /// </summary>
        internal System.Collections.Specialized.StringCollection lookupBuffer;
        
        /// <summary>
        /// Words accepted for the life of this engine in addition to the dictionaries, compared
        /// ignoring case; AddWord appends to it.
        /// </summary>
        internal System.Collections.Specialized.StringCollection customWords;
        
        internal SpellDialog wordDialog;
        
        internal string dictionaryPath;
        
        internal System.Drawing.Font dialogFont;
        
        internal int dialogWidth;
        
        internal int dialogHeight;
        
        internal EnvDTE.TextDocument document;
        
        internal C1.Win.C1Spell.BadWordDialogEnum Lang;
        
        internal System.Drawing.Point m_DlgPos;
        
        private System.ComponentModel.License license;
        
        private System.Reflection.Assembly assembly;
        
        internal int m_nComboAddWordDicIndex = -1;
        
        internal string WordDialogTitle = "Spelling Check";
        
        /// <summary>
        /// The licence is asked of the type's licence provider first; the words to ignore, the
        /// replacements and the suggestion buffer start empty.
        /// </summary>
        internal SpellEngine(C1.Web.C1WebSpell.Settings.SettingsBase settings) {
            this.license = System.ComponentModel.LicenseManager.Validate(typeof(SpellEngine), this);
            this.settings = settings;
            this.spellChecker = new C1.Win.C1Spell.C1SpellBase.SpellChecker();
            this.lookupBuffer = new System.Collections.Specialized.StringCollection();
            this.customWords = new System.Collections.Specialized.StringCollection();
            this.replacements = new C1.Win.C1Spell.StringPairCollection();
            this.wordDelimiters = " \t\r\n.,;:!?\"()[]{}<>/\\|=+*&%$#@^~`".ToCharArray();
        }
        
        internal C1.Win.C1Spell.StringPairCollection Replacements {
            get {
                return this.replacements;
            }
        }
        
        internal C1.Web.C1WebSpell.Settings.SettingsBase m_dicts {
            get {
                return this.settings;
            }
        }
        
        internal bool IsCancelled {
            get {
                return this.isCancelled;
            }
            set {
                this.isCancelled = value;
            }
        }
        
        internal bool FinishedChecking {
            get {
                return this.finishedChecking;
            }
            set {
                this.finishedChecking = value;
            }
        }
        
        internal string m_szCurBadWord {
            get {
                return this.currentWord;
            }
        }
        
        internal C1.Win.C1Spell.C1SpellBase.SpellChecker Engine {
            get {
                return this.spellChecker;
            }
        }
        
        #region ' Helper Methods '
        internal void SetDocument(EnvDTE.TextDocument textDocument) {
            document = textDocument;
        }
        
        internal int PositionShift {
            get {
                return this.positionShift;
            }
            set {
                this.positionShift = value;
            }
        }
        
        internal int LengthShift {
            get {
                return this.lengthShift;
            }
            set {
                this.lengthShift = value;
            }
        }
        
        /// <summary>
        /// Copies the settings into the checker. With no custom dictionaries the user paths are
        /// cleared whatever loadUserDictionaries says. With some, the paths and word lists change
        /// only when loadUserDictionaries is true.
        /// </summary>
        internal void ApplySettings(bool loadUserDictionaries) {
            this.spellChecker.MainDictionaryPath = this.settings.MainDictionary;
            this.spellChecker.SuggestionsEnabled = this.settings.HasSuggestion;
            this.spellChecker.IgnoreMixedCase = this.settings.IgnoreMixedCase;
            this.spellChecker.IgnoreWithNumbers = this.settings.IgnoreWithNumbers;
            this.spellChecker.IgnoreUpperCase = this.settings.IgnoreUpperCase;
            int count = this.settings.CustomDictionaryCount();
            if ((count == 0)) {
                this.spellChecker.UserDictionaryPaths = null;
                return;
            }
            if (loadUserDictionaries) {
                // Slot i matches custom dictionary i of the settings; an unchecked dictionary
                // leaves its slot null instead of shifting later ones down.
                this.spellChecker.UserDictionaryPaths = new string[count];
                for (int i = 0; (i < count); i = (i + 1)) {
                    if (this.settings.GetCustomDictionary(i).IsChecked) {
                        this.spellChecker.UserDictionaryPaths[i] = this.settings.GetCustomDictionary(i).ItemText;
                    }
                }
                spellChecker.LoadUserWordLists();
            }
        }
        
        /// <summary>
        /// Returns true only when the checker initializes with no error. Every failure returns
        /// false, but only three error kinds show a message box.
        /// </summary>
        internal bool ValidateDictionaries() {
            // An empty main dictionary path is replaced by a file in the system directory and
            // written back to the settings, so later calls keep that default.
            if ((this.settings.MainDictionary == string.Empty)) {
                this.settings.MainDictionary = (System.Environment.SystemDirectory + "\\C1SP_AE.dct");
            }
            ApplySettings(true);
            C1.Win.C1Spell.ErrorTypeEnum result = spellChecker.Initialize();
            if ((result != C1.Win.C1Spell.ErrorTypeEnum.NoErrors)) {
                C1.Win.C1Spell.ErrorTypeEnum error = result;
                switch (error) {
                    case C1.Win.C1Spell.ErrorTypeEnum.CanNotFindMainDict:
                        System.Windows.Forms.MessageBox.Show(("Can not find the main dictionary file with the path: " + this.settings.MainDictionary));
                        break;
                    case C1.Win.C1Spell.ErrorTypeEnum.CanNotOpenMainDict:
                        System.Windows.Forms.MessageBox.Show(("Can not open the main dictionary file: " + this.settings.MainDictionary));
                        break;
                    case C1.Win.C1Spell.ErrorTypeEnum.WrongDictVersion:
                        System.Windows.Forms.MessageBox.Show(("Wrong dictionary version: " + this.settings.MainDictionary));
                        break;
                }
                return false;
            }
            return true;
        }
        
        internal bool SkipCurrentWord {
            set {
                // Setting true moves wordStart past the current word and marks it as skipped, so
                // CheckText's own advance is not repeated. Setting false only clears the mark and
                // leaves the position alone.
                this.wordSkipped = value;
                if (value) {
                    this.wordStart = (wordStart + this.currentWord.Length);
                }
            }
        }
        
        /// <summary>
        /// Scans the inside of one tag, the text between '&lt;' and '&gt;'. For each '=' outside
        /// quotes it reads the attribute name before it and the value after it, and adds the value
        /// to words when the name is in attributeNames (ignoring case) and the value is not blank.
        /// offset is the index of tagText[0] in the whole HTML, so recorded positions are absolute.
        /// A missing name, nothing after '=', or an unclosed quote stops the scan for the rest of
        /// the tag. Example: img alt="A cat" at offset 11 adds A cat at 11 + 9 = 20.
        /// </summary>
        private void ExtractAttributeValues(string tagText, int offset, WordPositionList words, System.Collections.Specialized.StringCollection attributeNames) {
            int equalsPos = 0;
            int length = tagText.Length;
            int end = 0;
            int start = 0;
            for (
            ; (equalsPos < length); 
            equalsPos = end) {
                string source = tagText;
                int from = equalsPos;
                char separator = '=';
                char[] quotes = new char[2];
                quotes[0] = '\"';
                quotes[1] = '\'';
                // An '=' inside a quoted value is passed over.
                equalsPos = C1.Win.C1Spell.C1SpellBase.SpellUtils.IndexOfOutsideQuotes(source, from, separator, quotes);
                if ((equalsPos == -1)) {
                    return;
                }
                // Walks back over whitespace to the last character of the name; an '=' with
                // nothing before it ends the scan.
                end = (equalsPos - 1);
                for (
                ; (((end >= 0) 
                            && C1.Win.C1Spell.C1SpellBase.SpellUtils.IsWhitespace(tagText[end]))); 
                end = (end - 1)) {
                }
                if ((end == -1)) {
                    return;
                }
                // Then walks back to the whitespace before the name, so in img alt= the tag name
                // is left out and only alt is taken.
                start = (end - 1);
                for (
                ; (((start >= 0) 
                            && (C1.Win.C1Spell.C1SpellBase.SpellUtils.IsWhitespace(tagText[start]) == false))); 
                start = (start - 1)) {
                }
                start = ((start == -1) 
                            ? 0 
                            : (start + 1));
                string name = tagText.Substring(start, ((end - start) + 1));
                start = (equalsPos + 1);
                for (
                ; (((start < length) 
                            && C1.Win.C1Spell.C1SpellBase.SpellUtils.IsWhitespace(tagText[start]))); 
                start = (start + 1)) {
                }
                if ((start == length)) {
                    return;
                }
                // A quoted value runs through its closing quote; an unquoted one runs to the next
                // whitespace.
                if (((tagText[start] == '\"') 
                            || (tagText[start] == '\''))) {
                    end = ((tagText[start] == '\"') 
                                ? tagText.IndexOf('\"', start + 1) 
                                : tagText.IndexOf('\'', start + 1));
                    if ((end == -1)) {
                        return;
                    }
                    end = (end + 1);
                }
                else {
                    end = (start + 1);
                    for (
                    ; (((end < length) 
                                && (C1.Win.C1Spell.C1SpellBase.SpellUtils.IsWhitespace(tagText[end]) == false))); 
                    end = (end + 1)) {
                    }
                }
                string value = tagText.Substring(start, (end - start));
                // Strips matching surrounding quotes and moves start onto the first character
                // inside them, so the recorded position is that of the value text itself.
                if ((value[0] == value[(value.Length - 1)])) {
                    if (((value[0] == '\"') 
                                || (value[0] == '\''))) {
                        value = value.Substring(1, (value.Length - 2));
                        start = (start + 1);
                    }
                }
                // Only listed attributes with non-blank values become fragments. The next pass
                // resumes at end, just past this value.
                if ((C1.Win.C1Spell.C1SpellBase.SpellUtils.ContainsIgnoreCase(attributeNames, name, true) 
                            && (value.Trim() != string.Empty))) {
                    words.AddWord(value, (offset + start));
                }
            }
        }
        
        /// <summary>
        /// Splits HTML into fragments. Each run of text between tags is added at its first
        /// non-whitespace index, with trailing whitespace trimmed, and the inside of each tag goes
        /// to ExtractAttributeValues. A '&lt;' or '&gt;' inside quotes does not count as a tag
        /// border. Blank input returns an empty list.
        /// </summary>
        private WordPositionList ParseHtml(string html, System.Collections.Specialized.StringCollection attributeNames) {
            WordPositionList result = new WordPositionList();
            int tagStart = 0;
            string part = string.Empty;
            int length = html.Length;
            int pairIndex;
            char[] whitespace = new char[4];
            whitespace[0] = ' ';
            whitespace[1] = '\n';
            whitespace[2] = '\r';
            whitespace[3] = '\t';
            char[] quotes;
            int next;
            int lessPos;
            char[] quoteChars = new char[2];
            quoteChars[0] = '\"';
            quoteChars[1] = '\'';
            quotes = quoteChars;
            if ((html.Trim() != string.Empty)) {
                for (
                ; (tagStart <= length); 
                tagStart = next) {
                    next = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(html, tagStart, whitespace, null, out pairIndex);
                    if ((next == -1)) {
                        break;
                    }
                    // With no further '<', the rest of the input is taken as text and tagStart
                    // becomes the length; the search for '>' then fails and the loop ends.
                    lessPos = C1.Win.C1Spell.C1SpellBase.SpellUtils.IndexOfOutsideQuotes(html, next, '<', quotes);
                    tagStart = ((lessPos == -1) 
                                ? html.Length 
                                : lessPos);
                    part = html.Substring(next, (tagStart - next));
                    if ((part.Trim() != string.Empty)) {
                        result.AddWord(part.TrimEnd(new char[0]), next);
                    }
                    next = C1.Win.C1Spell.C1SpellBase.SpellUtils.IndexOfOutsideQuotes(html, tagStart, '>', quotes);
                    if ((next == -1)) {
                        break;
                    }
                    next = (next + 1);
                    part = html.Substring(tagStart, (next - tagStart));
                    // Only tags with something between the brackets are scanned; their inside
                    // starts at tagStart + 1.
                    if ((part.Length > 2)) {
                        ExtractAttributeValues(part.Substring(1, (part.Length - 2)), (tagStart + 1), result, attributeNames);
                    }
                    // After an opening script tag, everything up to and including the next '<'
                    // followed by /SCRIPT (any case) and its '>' is skipped, so script text never
                    // becomes a fragment. Input that ends inside a script stops parsing.
                    if ((((html.Length - tagStart) >= 7) 
                                && (html.Substring(tagStart, 7).ToUpper() == "<SCRIPT"))) {
                        for (
                        ; ((next = C1.Win.C1Spell.C1SpellBase.SpellUtils.IndexOfOutsideQuotes(html, next, '<', quotes)) != -1); 
                        ) {
                            next = (next + 1);
                            if ((((html.Length - next) >= 7) 
                                        && (html.Substring(next, 7).ToUpper() == "/SCRIPT"))) {
                                break;
                            }
                        }
                        if ((next == -1)) {
                            break;
                        }
                        next = C1.Win.C1Spell.C1SpellBase.SpellUtils.IndexOfOutsideQuotes(html, (next + 7), '>', quotes);
                        if ((next == -1)) {
                            break;
                        }
                        next = (next + 1);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// The settings' word list supplies the attribute names whose values are checked. For
        /// example, a list holding alt and title makes the values of alt="..." and title="..." into
        /// fragments.
        /// </summary>
        internal WordPositionList ParseHtmlWithSettings(string html) {
            System.Collections.Specialized.StringCollection attributeNames = new System.Collections.Specialized.StringCollection();
            for (int i = 0; (i < this.settings.WordCount()); i = (i + 1)) {
                attributeNames.Add(this.settings.GetWord(i));
            }
            return ParseHtml(html, attributeNames);
        }
        
        /// <summary>
        /// Finds constant declarations, of the form const string Name = "..." in C# or, when
        /// language is "vb", Const Name [As String] = "...". It adds the text between the quotes at
        /// the index just after the opening quote. Declarations that do not fit the pattern are
        /// passed over, and empty literals are not added. Example: in const string Msg = "Hi"; the
        /// keyword is at 0 and Hi is added at 20.
        /// </summary>
        internal WordPositionList ExtractStringConstants(string code, string language) {
            WordPositionList result = new WordPositionList();
            int pairIndex;
            char[] whitespace = new char[4];
            whitespace[0] = ' ';
            whitespace[1] = '\n';
            whitespace[2] = '\r';
            whitespace[3] = '\t';
            string keyword = "const ";
            int found = 0;
            int position = 0;
            bool isVb = (language == "vb");
            for (
            ; ((found = SpellUtils.IndexOfFrom(code, keyword, position, (isVb == false))) != -1); 
            ) {
                // Lands on the space that ends the keyword; whitespace is then skipped to the next
                // token.
                position = (found + (keyword.Length - 1));
                position = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(code, position, whitespace, null, out pairIndex);
                if ((position == -1)) {
                    continue;
                }
                // For C#, only constants typed string go on, and the scan then moves to the name.
                if ((isVb == false)) {
                    if ((code.Substring(position, 6) != "string")) {
                        continue;
                    }
                    position = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(code, (position + 6), whitespace, null, out pairIndex);
                    if ((position == -1)) {
                        continue;
                    }
                }
                // Steps over the constant's name.
                for (
                ; SpellUtils.IsWordChar(code[position]); 
                position = (position + 1)) {
                }
                position = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(code, position, whitespace, null, out pairIndex);
                // For VB an optional As clause is stepped over, along with String when it follows.
                // Any other type leaves the scan on the type name, so no '=' is found and nothing
                // is added.
                if ((isVb 
                            && ((position != -1) 
                            && ((code[position] != '=') 
                            && (System.String.Compare("as", code.Substring(position, 2), true) == 0))))) {
                    position = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(code, (position + 2), whitespace, null, out pairIndex);
                    if (((position != -1) 
                                && (System.String.Compare("string", code.Substring(position, 6), true) == 0))) {
                        position = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(code, (position + 6), whitespace, null, out pairIndex);
                    }
                }
                if (((position != -1) 
                            && (code[position] == '='))) {
                    position = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(code, (position + 1), whitespace, null, out pairIndex);
                    if (((position != -1) 
                                && (code[position] == '\"'))) {
                        // The literal ends at the next double quote, and scanning resumes after
                        // it.
                        found = code.IndexOf('\"', position + 1);
                        if ((found != -1)) {
                            string literal = code.Substring(position, ((found - position) 
                                            + 1));
                            if ((literal.Length > 2)) {
                                result.AddWord(literal.Substring(1, (literal.Length - 2)), (position + 1));
                            }
                            position = (found + 1);
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Cuts each fragment's Word into words with wordDelimiters and checks them one at a time.
        /// A rejected word is selected in the editor and a modal SpellDialog is opened with this
        /// engine. finished receives FinishedChecking after each dialog and stays false if no
        /// dialog opens. Cancelling stops both loops before the next word.
        /// </summary>
        internal void CheckText(WordPositionList fragments, string documentText, out bool finished) {
            finished = false;
            // Each run starts with fresh text, offset shift and cancel flag; replacements from an
            // earlier run do not carry over.
            this.text = documentText;
            this.positionShift = 0;
            this.isCancelled = false;
            this.wordOffset = 0;
            for (int i = 0; ((i < fragments.Count) 
                        && (this.isCancelled == false)); i = (i + 1)) {
                int length = fragments[i].Word.Length;
                this.wordStart = 0;
                this.currentWord = string.Empty;
                for (
                ; ((this.wordStart < length) 
                            && (this.isCancelled == false)); 
                ) {
                    this.wordSkipped = false;
                    int pairIndex;
                    this.wordStart = C1.Win.C1Spell.C1SpellBase.SpellUtils.SkipDelimiters(fragments[i].Word, this.wordStart, this.wordDelimiters, null, out pairIndex);
                    if ((this.wordStart == -1)) {
                        break;
                    }
                    int wordEnd = C1.Win.C1Spell.C1SpellBase.SpellUtils.FindTokenEnd(fragments[i].Word, this.wordStart, this.wordDelimiters, null, -1);
                    this.currentWord = fragments[i].Word.Substring(this.wordStart, (wordEnd - this.wordStart));
                    // Fragment positions index the text as it was passed in; adding positionShift
                    // accounts for replacements made earlier in this run.
                    this.wordOffset = (fragments[i].Position + (this.wordStart + this.positionShift));
                    // CheckWord may itself replace the word from the replacement list using
                    // wordOffset and currentWord, which is why both are set before it is called.
                    if ((CheckWord(this.currentWord) == false)) {
                        SelectCurrentWord();
                        SpellDialog dialog = new SpellDialog();
                        dialog.SetCheckState(this);
                        dialog.ShowDialog();
                        finished = FinishedChecking;
                    }
                    // Unless the dialog already advanced through SkipCurrentWord, the scan moves
                    // past the word by its original length. This stays correct after a replacement
                    // because fragment Word text is never edited.
                    if ((true 
                                && (this.wordSkipped == false))) {
                        this.SkipCurrentWord = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Converts wordOffset into an editor position and selects currentWord there. One is
        /// subtracted for each '\n' up to the word, so a "\r\n" pair counts as one position, and
        /// the +1 makes the result one-based. Example: in "ab\r\ncd" the word cd has wordOffset 4;
        /// one '\n' gives 4 - 1 + 1 = 4.
        /// </summary>
        private void SelectCurrentWord() {
            int lineBreaks = 0;
            int i;
            for (i = 0; (i <= this.wordOffset); i = (i + 1)) {
                if ((text[i] == '\n')) {
                    lineBreaks = (lineBreaks + 1);
                }
            }
            EnvDTE.EditPoint point = document.StartPoint.CreateEditPoint();
            point.MoveToAbsoluteOffset(((wordOffset - lineBreaks) + 1));
            EnvDTE.TextSelection selection = document.Selection;
            // Moves the caret without extending the selection, then extends the selection
            // rightwards over the word's length.
            selection.MoveToPoint(point, false);
            selection.CharRight(true, currentWord.Length);
        }
        
        /// <summary>
        /// Returns true for words to accept. All-digit words are always accepted. Also accepted:
        /// words with a digit when Engine.IgnoreWithNumbers is set, words with no lowercase letter
        /// when IgnoreUpperCase is set, and mixed-case words when IgnoreMixedCase is set. Custom words
        /// match ignoring case.
        /// </summary>
        internal bool CheckWord(string word) {
            lookupBuffer.Clear();
            C1.Win.C1Spell.AccessFlags flags = C1.Win.C1Spell.C1SpellBase.SpellUtils.GetWordFlags(word);
            bool ignored;
            // Flags from GetWordFlags: Write means all digits, Read means a digit is present,
            // Execute means a lowercase letter is present, and Hidden means mixed case. Example:
            // with IgnoreMixedCase on, CamelCase (two capitals plus lowercase) is ignored; with it
            // off, the word goes on to the lookups.
            if (((((flags & C1.Win.C1Spell.AccessFlags.Write) == 0) 
                        && ((this.Engine.IgnoreWithNumbers == false) 
                        || ((flags & C1.Win.C1Spell.AccessFlags.Read) == 0))) 
                        && ((this.Engine.IgnoreUpperCase == false) 
                        || ((flags & C1.Win.C1Spell.AccessFlags.Execute) != 0)))) {
                if (this.Engine.IgnoreMixedCase) {
                    ignored = !(((flags & C1.Win.C1Spell.AccessFlags.Hidden) == 0));
                }
                else {
                    ignored = false;
                }
            }
            else {
                ignored = true;
            }
            bool skip = ignored;
            // Ignored words and custom words return true at once. A word found in the replacements
            // is replaced in the editor and also counts as correct; only the remaining words reach
            // the dictionary check.
            if (((skip == false) 
                        && (C1.Win.C1Spell.C1SpellBase.SpellUtils.ContainsIgnoreCase(customWords, word, true) == false))) {
                int index = replacements.IndexOfStr1(word);
                if ((index >= 0)) {
                    SelectCurrentWord();
                    ReplaceCurrentWord(replacements[index].String2);
                }
                else {
                    return spellChecker.CheckWord(word, lookupBuffer, true);
                }
            }
            return true;
        }
        
        /// <summary>
        /// The editor selection must already cover the current word (see SelectCurrentWord), since
        /// the replacement is written into it. The text copy and positionShift change too, so later
        /// offsets and line-break counts match the edited document. Example: replacing colour with
        /// color lowers positionShift by 1.
        /// </summary>
        internal void ReplaceCurrentWord(string replacement) {
            text = text.Remove(wordOffset, currentWord.Length).Insert(wordOffset, replacement);
            positionShift = (positionShift 
                        + (replacement.Length - currentWord.Length));
            document.Selection.Text = replacement;
        }
        
        /// <summary>
        /// A negative dictionaryIndex means no custom dictionary was chosen: a message is shown and
        /// nothing changes. Otherwise the word joins customWords (once, ignoring case) before the
        /// dictionary write. It therefore stays accepted by this engine even when the write fails
        /// and the error message appears; the return value reports only the write.
        /// </summary>
        internal bool AddWord(string word, int dictionaryIndex) {
            if ((dictionaryIndex < 0)) {
                System.Windows.Forms.MessageBox.Show(NoCustomDictionaryError, "Error");
                return false;
            }
            C1.Win.C1Spell.C1SpellBase.SpellUtils.AddIfMissing(customWords, word, true);
            bool added = spellChecker.AddUserWord(dictionaryIndex, word);
            if ((added == false)) {
                System.Windows.Forms.MessageBox.Show(CustomFileOpenError, "Error");
            }
            return added;
        }

        /// <summary>
        /// Disposes the licence once, clearing the field so repeat calls skip it, and closes the
        /// checker's dictionary on every call.
        /// </summary>
        public void ReleaseResources() {
            if ((this.license != null)) {
                this.license.Dispose();
                this.license = null;
            }
            if ((this.spellChecker != null)) {
                this.spellChecker.CloseDictionary();
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public System.Reflection.Assembly GetAssembly() {
            return assembly;
        }
        #endregion
    }
}

/*
 * A modal options dialog that edits the SettingsBase object handed to its constructor. On Load it
 * copies the settings into the controls, and each control's change handler writes straight back
 * into that same object, so edits take effect in memory at once. OK calls Save and Cancel only
 * closes; Cancel has no handler that restores earlier values. The custom dictionary list and the
 * attribute list mirror settings collections by position, so every add and remove is applied to
 * both at the same index to keep them aligned.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1Spell.C1SpellBase;

namespace C1.Web.C1WebSpell
{
  internal class OptionsForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.CheckBox chkMix;
    private System.Windows.Forms.CheckBox chkNoNumber;
    private System.Windows.Forms.CheckBox chkNoUpper;
    private System.Windows.Forms.CheckBox chkSpell;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button RmBtn;
    private System.Windows.Forms.Button AddBtn;
    private System.Windows.Forms.CheckedListBox lstCustomDict;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.TextBox txtMainDict;
    /// <summary>
    /// The caller's settings object, held by reference and used by every handler; it is assigned
    /// after InitializeComponent, before Load can run.
    /// </summary>
    private C1.Web.C1WebSpell.Settings.SettingsBase  m_parse;
    private System.Windows.Forms.TabPage tabPage3;
    private System.Windows.Forms.ListBox lstAttributes;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox txtAttribute;
    private System.Windows.Forms.Button btnAdd;
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.TabPage tabPage4;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.RadioButton rCurrProj;
    private System.Windows.Forms.RadioButton rCurrDoc;
    private System.Windows.Forms.TextBox txtFullPath;
    private System.Windows.Forms.ToolTip uToolTip;
    private System.ComponentModel.IContainer components;

    // Summary:
    //        Initialize a new instance of the options form.
    // Parameters:
    //    settings:
    //          the Option Settings instance.
    public OptionsForm(C1.Web.C1WebSpell.Settings.SettingsBase settings)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      
      m_parse = settings;
    }

    protected override void Dispose(bool disposing)
    {
      // The components container owns the tooltip, so disposing it releases uToolTip as well.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the four tabs and their controls, and wires every event handler used below.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage4 = new System.Windows.Forms.TabPage();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.rCurrProj = new System.Windows.Forms.RadioButton();
      this.rCurrDoc = new System.Windows.Forms.RadioButton();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.chkMix = new System.Windows.Forms.CheckBox();
      this.chkNoNumber = new System.Windows.Forms.CheckBox();
      this.chkNoUpper = new System.Windows.Forms.CheckBox();
      this.chkSpell = new System.Windows.Forms.CheckBox();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.txtFullPath = new System.Windows.Forms.TextBox();
      this.button1 = new System.Windows.Forms.Button();
      this.txtMainDict = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.RmBtn = new System.Windows.Forms.Button();
      this.AddBtn = new System.Windows.Forms.Button();
      this.lstCustomDict = new System.Windows.Forms.CheckedListBox();
      this.tabPage3 = new System.Windows.Forms.TabPage();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnAdd = new System.Windows.Forms.Button();
      this.txtAttribute = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.lstAttributes = new System.Windows.Forms.ListBox();
      this.label3 = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.uToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tabControl1.SuspendLayout();
      this.tabPage4.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.tabPage3.SuspendLayout();
      this.SuspendLayout();
      //
      // tabControl1
      //
      this.tabControl1.Controls.Add(this.tabPage4);
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Controls.Add(this.tabPage3);
      this.tabControl1.Location = new System.Drawing.Point(8, 8);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(395, 240);
      this.tabControl1.TabIndex = 0;
      //
      // tabPage4
      //
      this.tabPage4.Controls.Add(this.groupBox2);
      this.tabPage4.Location = new System.Drawing.Point(4, 22);
      this.tabPage4.Name = "tabPage4";
      this.tabPage4.Size = new System.Drawing.Size(387, 214);
      this.tabPage4.TabIndex = 3;
      this.tabPage4.Text = "Spell-checking object";
      //
      // groupBox2
      //
      this.groupBox2.Controls.Add(this.rCurrProj);
      this.groupBox2.Controls.Add(this.rCurrDoc);
      this.groupBox2.Location = new System.Drawing.Point(8, 8);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(144, 80);
      this.groupBox2.TabIndex = 9;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Select an Object";
      //
      // rCurrProj
      //
      this.rCurrProj.Location = new System.Drawing.Point(16, 56);
      this.rCurrProj.Name = "rCurrProj";
      this.rCurrProj.Size = new System.Drawing.Size(104, 16);
      this.rCurrProj.TabIndex = 1;
      this.rCurrProj.Text = "Current Project";
      this.rCurrProj.CheckedChanged += new System.EventHandler(this.rCurrProj_CheckedChanged);
      //
      // rCurrDoc
      //
      this.rCurrDoc.Location = new System.Drawing.Point(16, 16);
      this.rCurrDoc.Name = "rCurrDoc";
      this.rCurrDoc.Size = new System.Drawing.Size(120, 16);
      this.rCurrDoc.TabIndex = 0;
      this.rCurrDoc.Text = "Current Document";
      this.rCurrDoc.CheckedChanged += new System.EventHandler(this.rCurrDoc_CheckedChanged);
      //
      // tabPage1
      //
      this.tabPage1.Controls.Add(this.chkMix);
      this.tabPage1.Controls.Add(this.chkNoNumber);
      this.tabPage1.Controls.Add(this.chkNoUpper);
      this.tabPage1.Controls.Add(this.chkSpell);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size(387, 214);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Spell Settings";
      //
      // chkMix
      //
      this.chkMix.Location = new System.Drawing.Point(16, 184);
      this.chkMix.Name = "ckMixed";
      this.chkMix.Size = new System.Drawing.Size(184, 16);
      this.chkMix.TabIndex = 7;
      this.chkMix.Text = "Ignore Words in &Mixed Case";
      this.chkMix.CheckedChanged += new System.EventHandler(this.chkMix_CheckedChanged);
      //
      // chkNoNumber
      //
      this.chkNoNumber.Location = new System.Drawing.Point(16, 127);
      this.chkNoNumber.Name = "ckNumber";
      this.chkNoNumber.Size = new System.Drawing.Size(176, 24);
      this.chkNoNumber.TabIndex = 6;
      this.chkNoNumber.Text = "Ignore Words with &Numbers";
      this.chkNoNumber.CheckedChanged += new System.EventHandler(this.chkNoNumber_CheckedChanged);
      //
      // chkNoUpper
      //
      this.chkNoUpper.Location = new System.Drawing.Point(16, 70);
      this.chkNoUpper.Name = "ckUpper";
      this.chkNoUpper.Size = new System.Drawing.Size(176, 24);
      this.chkNoUpper.TabIndex = 5;
      this.chkNoUpper.Text = "Ignore Words in &Upper Case";
      this.chkNoUpper.CheckedChanged += new System.EventHandler(this.chkNoUpper_CheckedChanged);
      //
      // chkSpell
      //
      this.chkSpell.Location = new System.Drawing.Point(16, 8);
      this.chkSpell.Name = "ckSuggest";
      this.chkSpell.Size = new System.Drawing.Size(136, 32);
      this.chkSpell.TabIndex = 4;
      this.chkSpell.Text = "&Suggest Corrections";
      this.chkSpell.CheckedChanged += new System.EventHandler(this.chkSpell_CheckedChanged);
      //
      // tabPage2
      //
      this.tabPage2.Controls.Add(this.txtFullPath);
      this.tabPage2.Controls.Add(this.button1);
      this.tabPage2.Controls.Add(this.txtMainDict);
      this.tabPage2.Controls.Add(this.label2);
      this.tabPage2.Controls.Add(this.label1);
      this.tabPage2.Controls.Add(this.RmBtn);
      this.tabPage2.Controls.Add(this.AddBtn);
      this.tabPage2.Controls.Add(this.lstCustomDict);
      this.tabPage2.Location = new System.Drawing.Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Size = new System.Drawing.Size(387, 214);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Dictionaries";
      //
      // txtFullPath
      //
      this.txtFullPath.Location = new System.Drawing.Point(8, 144);
      this.txtFullPath.Name = "tbPath";
      this.txtFullPath.ReadOnly = true;
      this.txtFullPath.Size = new System.Drawing.Size(368, 20);
      this.txtFullPath.TabIndex = 13;
      this.txtFullPath.Text = "tbPath";
      this.txtFullPath.MouseEnter += new System.EventHandler(this.ShowToolTip);
      //
      // button1
      //
      this.button1.Location = new System.Drawing.Point(264, 182);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(112, 22);
      this.button1.TabIndex = 12;
      this.button1.Text = "&Change...";
      this.button1.Click += new System.EventHandler(this.button1_Click);
      //
      // txtMainDict
      //
      this.txtMainDict.Location = new System.Drawing.Point(8, 184);
      this.txtMainDict.Name = "txtMainDict";
      this.txtMainDict.ReadOnly = true;
      this.txtMainDict.Size = new System.Drawing.Size(240, 20);
      this.txtMainDict.TabIndex = 11;
      this.txtMainDict.MouseEnter += new System.EventHandler(this.ShowToolTip);
      //
      // label2
      //
      this.label2.Location = new System.Drawing.Point(8, 168);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(96, 16);
      this.label2.TabIndex = 10;
      this.label2.Text = "Main Dictionary:";
      //
      // label1
      //
      this.label1.Location = new System.Drawing.Point(8, 126);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(56, 16);
      this.label1.TabIndex = 8;
      this.label1.Text = "Full Path:";
      //
      // RmBtn
      //
      this.RmBtn.Location = new System.Drawing.Point(264, 40);
      this.RmBtn.Name = "RmBtn";
      this.RmBtn.Size = new System.Drawing.Size(112, 22);
      this.RmBtn.TabIndex = 7;
      this.RmBtn.Text = "&Remove...";
      this.RmBtn.Click += new System.EventHandler(this.RmBtn_Click);
      //
      // AddBtn
      //
      this.AddBtn.Location = new System.Drawing.Point(264, 8);
      this.AddBtn.Name = "AddBtn";
      this.AddBtn.Size = new System.Drawing.Size(112, 22);
      this.AddBtn.TabIndex = 6;
      this.AddBtn.Text = "&Add...";
      this.AddBtn.Click += new System.EventHandler(this.AddBtn_Click);
      //
      // lstCustomDict
      //
      this.lstCustomDict.Location = new System.Drawing.Point(8, 8);
      this.lstCustomDict.Name = "ckDictList";
      this.lstCustomDict.Size = new System.Drawing.Size(240, 94);
      this.lstCustomDict.TabIndex = 5;
      this.lstCustomDict.SelectedIndexChanged += new System.EventHandler(this.lstCustomDict_SelectedIndexChanged);
      this.lstCustomDict.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstCustomDict_ItemCheck);
      //
      // tabPage3
      //
      this.tabPage3.Controls.Add(this.btnDelete);
      this.tabPage3.Controls.Add(this.btnAdd);
      this.tabPage3.Controls.Add(this.txtAttribute);
      this.tabPage3.Controls.Add(this.label4);
      this.tabPage3.Controls.Add(this.lstAttributes);
      this.tabPage3.Controls.Add(this.label3);
      this.tabPage3.Location = new System.Drawing.Point(4, 22);
      this.tabPage3.Name = "tabPage3";
      this.tabPage3.Size = new System.Drawing.Size(387, 214);
      this.tabPage3.TabIndex = 2;
      this.tabPage3.Text = "Attributes";
      //
      // btnDelete
      //
      this.btnDelete.Location = new System.Drawing.Point(248, 88);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(112, 22);
      this.btnDelete.TabIndex = 5;
      this.btnDelete.Text = "&Delete";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      //
      // btnAdd
      //
      this.btnAdd.Location = new System.Drawing.Point(248, 56);
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.Size = new System.Drawing.Size(112, 22);
      this.btnAdd.TabIndex = 4;
      this.btnAdd.Text = "&Add";
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      //
      // txtAttribute
      //
      this.txtAttribute.Location = new System.Drawing.Point(232, 24);
      this.txtAttribute.Name = "txtAttribute";
      this.txtAttribute.Size = new System.Drawing.Size(144, 20);
      this.txtAttribute.TabIndex = 3;
      //
      // label4
      //
      this.label4.Location = new System.Drawing.Point(232, 8);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(128, 16);
      this.label4.TabIndex = 2;
      this.label4.Text = "Add a new attributes:";
      //
      // lstAttributes
      //
      this.lstAttributes.Location = new System.Drawing.Point(8, 24);
      this.lstAttributes.Name = "lstAttributes";
      this.lstAttributes.Size = new System.Drawing.Size(208, 173);
      this.lstAttributes.TabIndex = 1;
      //
      // label3
      //
      this.label3.Location = new System.Drawing.Point(8, 8);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(120, 16);
      this.label3.TabIndex = 0;
      this.label3.Text = "Current attributes:";
      //
      // btnOK
      //
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(160, 256);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(112, 22);
      this.btnOK.TabIndex = 1;
      this.btnOK.Text = "&OK";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      //
      // btnCancel
      //
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(288, 256);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(112, 22);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "&Cancel";
      //
      // OptionsForm
      //
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(410, 282);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.tabControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.Name = "Options";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Options";
      this.Load += new System.EventHandler(this.Options_Load);
      this.tabControl1.ResumeLayout(false);
      this.tabPage4.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.tabPage2.PerformLayout();
      this.tabPage3.ResumeLayout(false);
      this.tabPage3.PerformLayout();
      this.ResumeLayout(false);
    }

    // Summary:
    //        Load the options form
    private void Options_Load(object sender, System.EventArgs e)
    {
      // Setting Checked raises each CheckedChanged handler, which writes the same value back into
      // the settings, so loading changes nothing.
      chkSpell.Checked = m_parse.HasSuggestion;
      chkNoUpper.Checked = m_parse.IgnoreUpperCase;
      chkNoNumber.Checked = m_parse.IgnoreWithNumbers;
      chkMix.Checked = m_parse.IgnoreMixedCase;

      // Only the short file name is shown; the full path stays in the settings and is looked up by
      // the same index when the selection changes.
      for (int i=0;i<m_parse.CustomDictionaryCount();i++)
      {
        C1.Web.C1WebSpell.Settings.DictionaryItem temp = m_parse.GetCustomDictionary(i);
        lstCustomDict.Items.Add(SpellUtils.ShortFileName(temp.ItemText),temp.IsChecked);
      }
      // Clearing first covers an empty list; otherwise selecting index 0 raises
      // SelectedIndexChanged, which fills in the full path of the first entry.
      txtFullPath.Text = "";
      if (lstCustomDict.Items.Count > 0 )
        lstCustomDict.SelectedIndex = 0;
      
      txtMainDict.Text = m_parse.MainDictionary;

      // If CheckObject matches neither case, both radio buttons are left unchecked.
      switch(m_parse.CheckObject)
      {
        case C1.Web.C1WebSpell.Settings.CheckMode.CurrentDocument:
          rCurrDoc.Checked = true;
          break;

        case C1.Web.C1WebSpell.Settings.CheckMode.CurrentProject:
          rCurrProj.Checked = true;
          break;
      }

      for (int i=0;i<m_parse.WordCount();i++)
      {
        lstAttributes.Items.Add(m_parse.GetWord(i));
      }
    }

    // Summary:
    //        Handle the click event of OK button
    private void btnOK_Click(object sender, System.EventArgs e)
    {
      // btnOK also carries DialogResult.OK, so a caller that shows this form modally receives OK
      // after Save.
      m_parse.Save();
      this.Close();
    }

    // Summary:
    //        Change the value (using suggestion or not) in settings.
    private void chkSpell_CheckedChanged(object sender, System.EventArgs e)
    {
      m_parse.HasSuggestion = chkSpell.Checked;
    }

    // Summary:
    //        Change the value (ignore uppercase words or not) in settings.
    private void chkNoUpper_CheckedChanged(object sender, System.EventArgs e)
    {
      m_parse.IgnoreUpperCase = chkNoUpper.Checked;
    }

    // Summary:
    //        Change the value (ignore words with digits or not) in settings.
    private void chkNoNumber_CheckedChanged(object sender, System.EventArgs e)
    {
      m_parse.IgnoreWithNumbers = chkNoNumber.Checked;
    }

    // Summary:
    //        Change the value (ignore mixed-case words or not) in settings.
    private void chkMix_CheckedChanged(object sender, System.EventArgs e)
    {
      m_parse.IgnoreMixedCase = chkMix.Checked;
    }

    // Summary:
    //        Add a new custom dictionary file into the list.
    private void AddBtn_Click(object sender, System.EventArgs e)
    {
      OpenFileDialog OpenDlg = new OpenFileDialog();

      OpenDlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
      if (OpenDlg.ShowDialog() == DialogResult.OK)
      {
        // The list box is changed only when the settings accept the file, so both stay in the same
        // order. A false result is reported as a duplicate. The new item's index is selected,
        // which shows its full path.
        if (m_parse.AddCustomDictionary(OpenDlg.FileName,true))
        {
          lstCustomDict.SelectedIndex = lstCustomDict.Items.Add(
                                        SpellUtils.ShortFileName(OpenDlg.FileName),
                                        CheckState.Checked);
        }
        else
          MessageBox.Show(OpenDlg.FileName + " already exist","Warning");
      }
    }

    // Summary:
    //        Event handler when a custom file in the List is moveing to another item
    private void lstCustomDict_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // The list box index equals the settings index, so it can be passed straight to
      // GetCustomDictionaryPath.
      int indx = lstCustomDict.SelectedIndex;

      if (indx < 0)
        txtFullPath.Text = "";
      else
        txtFullPath.Text = m_parse.GetCustomDictionaryPath(indx);
    }

    // Summary:
    //        Remove the custom file from the list.
    private void RmBtn_Click(object sender, System.EventArgs e)
    {
      int indx = lstCustomDict.SelectedIndex;
      
      if (indx <0)
      {
        MessageBox.Show("Please select a custom dictionary file.","C1WebSpell",MessageBoxButtons.OK,MessageBoxIcon.Information);
        return;
      }

      if (MessageBox.Show("Are you sure ?","C1WebSpell",MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.Yes)
      {
        // Both collections are removed at the same index to keep them aligned. The selection is
        // then clamped: removing index 2 of 3 items leaves 2 items, so index 1 is selected.
        lstCustomDict.Items.RemoveAt(indx);
        m_parse.RemoveCustomDictionaryAt(indx);
        if (lstCustomDict.Items.Count >0)
        {
          if (indx >= lstCustomDict.Items.Count)
            indx = lstCustomDict.Items.Count - 1;
          lstCustomDict.SelectedIndex = indx;
        }//if
      }//if

    }

    // Summary:
    //    Browse to choose the main dictionary file.
    private void button1_Click(object sender, System.EventArgs e)
    {
      OpenFileDialog OpenDlg = new OpenFileDialog();

      OpenDlg.Filter = "Dictionary files (*.dct)|*.dct|All files (*.*)|*.*";
      if (OpenDlg.ShowDialog() == DialogResult.OK)
      {
        // The full path is stored and displayed; ShowToolTip reveals it when it is too wide for
        // the box.
        m_parse.MainDictionary = OpenDlg.FileName;
        txtMainDict.Text = OpenDlg.FileName;
      }
    }

    // Summary:
    //    Add an attribute to the attributes list.
    private void btnAdd_Click(object sender, System.EventArgs e)
    {
      // Whitespace-only input is rejected, and the trimmed text is what is stored in both the
      // settings and the list.
      if (txtAttribute.Text.Trim() == string.Empty)
      {
        MessageBox.Show("Please enter the attribute name to the TextBox.","C1WebSpell");
        return;
      }

      // A false result from AddWord is reported as a duplicate, and the text box is kept so the
      // entry can be edited.
      if (m_parse.AddWord(txtAttribute.Text.Trim()))
      {
        lstAttributes.Items.Add(txtAttribute.Text.Trim());
        txtAttribute.Text = string.Empty;
      }
      else
        MessageBox.Show(txtAttribute.Text.Trim() + " already exist","Warning");
    }

    // Summary:
    //        Remove an attribute from the attributes list.
    private void btnDelete_Click(object sender, System.EventArgs e)
    {
      int indx = lstAttributes.SelectedIndex;
      
      if (indx <0)
      {
        MessageBox.Show("Please select an attribute.","C1WebSpell");
        return;
      }
      
      // Removing at the same index in the list and the settings keeps the two aligned.
      lstAttributes.Items.RemoveAt(indx);
      m_parse.RemoveWordAt(indx);
    }

    private void rCurrDoc_CheckedChanged(object sender, System.EventArgs e)
    {
      m_parse.CheckObject = C1.Web.C1WebSpell.Settings.CheckMode.CurrentDocument;
    }

    private void rCurrProj_CheckedChanged(object sender, System.EventArgs e)
    {
      m_parse.CheckObject = C1.Web.C1WebSpell.Settings.CheckMode.CurrentProject;
    }

    private void lstCustomDict_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
    {
      // ItemCheck is raised before the box's state changes, so the new state comes from
      // e.NewValue. The path is read back unchanged, so only the check flag is updated.
      m_parse.SetCustomDictionary(e.Index, m_parse.GetCustomDictionaryPath(e.Index), (e.NewValue==CheckState.Checked));
    }

    //Summary:
    //    If the text in TextBox is large over the textbox size, set the tooltip.
    private void ShowToolTip(object o , System.EventArgs e)
    {
      Control c = o as Control;

      if (c != null)
      {
        // The text is measured with the control's own font on a Graphics object for its window,
        // which is disposed once the size is known.
        Graphics g = Graphics.FromHwnd(c.Handle);
        SizeF strSize = g.MeasureString(c.Text,c.Font);

        g.Dispose();
        // Clearing all tooltips first means a control whose text now fits shows none instead of an
        // old tip.
        uToolTip.RemoveAll();

        // The tip appears only when the text cannot fit inside the border and padding. For a box
        // 240 px wide, text measuring 231 px or more gets a tooltip, while 230 px does not.
        if (Convert.ToInt32(strSize.Width) >= c.Width - 9 ) //remember TextBox has 8 px from the top,bottom,left,right.And the textbox with 1px border.
          uToolTip.SetToolTip(c,c.Text);
      }
    }

  }
} 

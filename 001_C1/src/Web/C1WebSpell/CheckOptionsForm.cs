/*
 * A fixed-size dialog that lets the user choose whether spelling is checked in the current
 * document or the current project. The caller sets Scope before showing the form. The Load handler
 * checks the matching radio button, and the OK handler copies the checked button back into the
 * scope field, which the caller reads through Scope after the dialog closes. Cancel has no
 * handler, so it leaves the field as it was.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Web.C1WebSpell
{
	internal class CheckOptionsForm : System.Windows.Forms.Form
	{
        public C1.Web.C1WebSpell.Settings.CheckMode Scope
        {
            get
            {
                return scope;
            }
            set
            {
                scope = value;
            }
        }

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public CheckOptionsForm()
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.rCurrDoc = new System.Windows.Forms.RadioButton();
            this.rCurrProj = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rCurrDoc
            // 
            this.rCurrDoc.Location = new System.Drawing.Point(24, 16);
            this.rCurrDoc.Name = "rCurrDoc";
            this.rCurrDoc.Size = new System.Drawing.Size(120, 32);
            this.rCurrDoc.TabIndex = 0;
            this.rCurrDoc.Text = "Current Document";
            // 
            // rCurrProj
            // 
            this.rCurrProj.Location = new System.Drawing.Point(24, 48);
            this.rCurrProj.Name = "rCurrProj";
            this.rCurrProj.Size = new System.Drawing.Size(120, 32);
            this.rCurrProj.TabIndex = 1;
            this.rCurrProj.Text = "Current Project";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(8, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 28);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(104, 112);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.rCurrDoc,
            this.rCurrProj});
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(184, 88);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select an object";
            // 
            // CheckOptionsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(202, 146);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.groupBox1,
            this.btnCancel,
            this.btnOK});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WebStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Check Spelling";
            this.Load += new System.EventHandler(this.CheckOptionsForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		/// <summary>
		/// This runs after the caller has set Scope, so the starting selection reflects it. Any
		/// value outside the two known modes leaves both buttons unchecked.
		/// </summary>
		private void CheckOptionsForm_Load(object sender, System.EventArgs e)
		{
			switch(scope)
			{
				case Settings.CheckMode.CurrentDocument:
					rCurrDoc.Checked = true;
					break;
				case Settings.CheckMode.CurrentProject:
					rCurrProj.Checked = true;
					break;
				default:
					break;
			}
			
		}

		/// <summary>
		/// If neither button is checked, scope keeps the value it had when the dialog opened.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(rCurrDoc.Checked == true)
				scope = Settings.CheckMode.CurrentDocument;
			else if(rCurrProj.Checked == true)
				scope = Settings.CheckMode.CurrentProject;
		}
		/// <summary>
		/// This is the backing field for Scope. It defaults to CurrentDocument, the enum's first
		/// member, when the caller never sets it.
		/// </summary>
		private C1.Web.C1WebSpell.Settings.CheckMode scope;
		private System.Windows.Forms.RadioButton rCurrDoc;
		private System.Windows.Forms.RadioButton rCurrProj;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox groupBox1;
	}

	internal enum DocumentKind 
	{
		ASPVB, ASPCS, VB, CS
	}
}

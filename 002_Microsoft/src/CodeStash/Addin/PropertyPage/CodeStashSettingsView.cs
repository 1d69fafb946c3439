/*
 * A Windows Forms panel that edits a stored email address plus either a token or a password. The
 * constructor loads the stored details through CredentialManager and fills the fields. The radio
 * buttons choose which secret field is editable, and each text change or mode change recomputes
 * whether Save is enabled. Save copies the email and the chosen secret into the loaded object,
 * blanks the other secret, and writes the object back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CodeStash.Addin.Core;

namespace CodeStash.Addin.PropertyPage
{
    public class CodeStashSettingsView : UserControl
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdoToken;
        private System.Windows.Forms.TextBox txtToken;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.RadioButton rdoPassword;
        private System.Windows.Forms.Button btnSave;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Loaded once in the constructor; Save changes and stores this same instance rather than
        /// building a new one.
        /// </summary>
        private LoginDetails login;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            txtEmail = new TextBox();
            label1 = new Label();
            panel1 = new Panel();
            rdoToken = new RadioButton();
            txtToken = new TextBox();
            txtPassword = new TextBox();
            rdoPassword = new RadioButton();
            btnSave = new Button();
            groupBox1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();

            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.txtEmail);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(350, 174);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(6, 32);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(336, 20);
            this.txtEmail.TabIndex = 3;
            this.txtEmail.TextChanged += new System.EventHandler(SettingsTextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Email";
            // 
            // panel1
            // 
            panel1.Controls.AddRange(new Control[] { txtPassword, rdoPassword, txtToken, rdoToken });

            panel1.Location = new System.Drawing.Point(6, 59);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(338, 88);
            panel1.TabIndex = 4;

            rdoToken.AutoSize = true;
            rdoToken.Location = new System.Drawing.Point(3, 3);
            rdoToken.Name = "rdoToken";
            rdoToken.Size = new System.Drawing.Size(224, 17);
            rdoToken.TabIndex = 0;
            rdoToken.TabStop = true;
            rdoToken.Text = "CodeStash Token (from web site 1st login)";
            rdoToken.UseVisualStyleBackColor = true;
            rdoToken.CheckedChanged += new System.EventHandler(CheckedChanged);

            //CodeStash Token (from web site 1st login)
            txtToken.Location = new System.Drawing.Point(0, 22);
            txtToken.Name = "txtToken";
            txtToken.Size = new System.Drawing.Size(336, 20);
            txtToken.TabIndex = 4;
            txtToken.TextChanged += new System.EventHandler(SettingsTextChanged);

            //Set Password
            txtPassword.Location = new System.Drawing.Point(0, 62);
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new System.Drawing.Size(336, 20);
            txtPassword.TabIndex = 6;
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.TextChanged += new System.EventHandler(SettingsTextChanged);

            //Set Password
            rdoPassword.AutoSize = true;
            rdoPassword.Location = new System.Drawing.Point(3, 43);
            rdoPassword.Name = "rdoPassword";
            rdoPassword.Size = new System.Drawing.Size(71, 17);
            rdoPassword.TabIndex = 5;
            rdoPassword.TabStop = true;
            rdoPassword.Text = "Password";
            rdoPassword.UseVisualStyleBackColor = true;
            rdoPassword.CheckedChanged += new System.EventHandler(CheckedChanged);

            //btnSave
            btnSave.Location = new System.Drawing.Point(6, 151);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 5;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new System.EventHandler(btnSave_Click);

            //
            //CodeStashSettingsView
            //

            AutoScaleDimensions = new SizeF(6, 13);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Name = "CodeStashSettingsView";
            Size = new Size(475, 194);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        public CodeStashSettingsView()
        {
            InitializeComponent();
            login = CredentialManager.Load();
            txtEmail.Text = login.EmailAddress;
            txtPassword.Text = login.Password;
            txtToken.Text = login.Token;
            // Token mode is picked whenever no password is stored, so an empty store opens in
            // token mode; else password mode. Checking one raises CheckedChanged, which sets the
            // enabled state of the fields and Save.
            (string.IsNullOrWhiteSpace(login.Password) ? rdoToken : rdoPassword).Checked = true;
        }

        /// <summary>
        /// Both radio buttons share this handler; it reads rdoToken rather than sender, so
        /// whichever button raises it gives the same result.
        /// </summary>
        void CheckedChanged(object sender, EventArgs e)
        {
            SetTextEnabledState(rdoToken.Checked);
        }

        /// <summary>
        /// Only the field for the chosen mode stays editable, and Save is rechecked because CanSave
        /// depends on which mode is checked.
        /// </summary>
        void SetTextEnabledState(bool tokenIsEnabled)
        {
            txtToken.Enabled = tokenIsEnabled;
            txtPassword.Enabled = !tokenIsEnabled;
            btnSave.Enabled = CanSave();
        }

        /// <summary>
        /// Stores the chosen secret and clears the other, so the saved details hold a token or a
        /// password but not both; e.g. in token mode Token = txtToken.Text and Password = "".
        /// </summary>
        void btnSave_Click(object sender, EventArgs e)
        {
            login.EmailAddress = txtEmail.Text;

            if (rdoToken.Checked)
            {
                SetLoginPassInfo(txtToken.Text, string.Empty);
            }
            else {
                SetLoginPassInfo(string.Empty, txtPassword.Text);
            }
            CredentialManager.Save(login);
        }

        /// <summary>
        /// Needs a non-blank email plus a non-blank value in whichever secret field is active; if
        /// neither radio button is checked, only the email is tested.
        /// </summary>
        bool CanSave()
        {
            if (string.IsNullOrWhiteSpace(txtEmail.Text)) { return false; }

            if (rdoToken.Checked && string.IsNullOrWhiteSpace(txtToken.Text)) { return false; }

            if (rdoPassword.Checked && string.IsNullOrWhiteSpace(txtPassword.Text)) { return false; }

            return true;
        }

        /// <summary>
        /// Sets both secrets together; callers pass string.Empty for the one that is not in use.
        /// </summary>
        private void SetLoginPassInfo(string openId, string password)
        {
            login.Token = openId;
            login.Password = password;
        }

        /// <summary>
        /// All three text boxes share this handler, so typing in the inactive field also reruns
        /// CanSave, which ignores that field.
        /// </summary>
        void SettingsTextChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = CanSave();
        }
    }
}

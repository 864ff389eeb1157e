namespace TestprogClassSerializers
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDatabaseConnectionString = new System.Windows.Forms.Label();
            this.txtDatabaseConnectionString = new System.Windows.Forms.TextBox();
            this.lblObjectUniqueName = new System.Windows.Forms.Label();
            this.txtObjectUniqueName = new System.Windows.Forms.TextBox();
            this.lblAESEncryptionKey = new System.Windows.Forms.Label();
            this.txtAESEncryptionKey = new System.Windows.Forms.TextBox();
            this.lblAESEncryptionIV = new System.Windows.Forms.Label();
            this.txtAESEncryptionIV = new System.Windows.Forms.TextBox();
            this.chkUseEncryption = new System.Windows.Forms.CheckBox();
            this.optUseClassDerivedFromTemplate = new System.Windows.Forms.RadioButton();
            this.optUseClassManager = new System.Windows.Forms.RadioButton();
            this.btnSaveObjectToXMLFile = new System.Windows.Forms.Button();
            this.btnLoadObjectFromXMLFile = new System.Windows.Forms.Button();
            this.btnOutputObjectToString = new System.Windows.Forms.Button();
            this.btnSaveObjectToDatabase = new System.Windows.Forms.Button();
            this.btnLoadObjectFromDatabase = new System.Windows.Forms.Button();
            this.btnDeleteObjectFromDatabase = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDatabaseConnectionString
            // 
            this.lblDatabaseConnectionString.AutoSize = true;
            this.lblDatabaseConnectionString.Location = new System.Drawing.Point(12, 15);
            this.lblDatabaseConnectionString.Name = "lblDatabaseConnectionString";
            this.lblDatabaseConnectionString.Size = new System.Drawing.Size(150, 13);
            this.lblDatabaseConnectionString.TabIndex = 0;
            this.lblDatabaseConnectionString.Text = "Database connection string:";
            // 
            // txtDatabaseConnectionString
            // 
            this.txtDatabaseConnectionString.Location = new System.Drawing.Point(180, 12);
            this.txtDatabaseConnectionString.Name = "txtDatabaseConnectionString";
            this.txtDatabaseConnectionString.Size = new System.Drawing.Size(560, 20);
            this.txtDatabaseConnectionString.TabIndex = 1;
            this.txtDatabaseConnectionString.Text = "Driver={MariaDB Unicode};Server=localhost;Database=ClassSerializers;Uid=classserializers;Pwd=classserializers;";
            // 
            // lblObjectUniqueName
            // 
            this.lblObjectUniqueName.AutoSize = true;
            this.lblObjectUniqueName.Location = new System.Drawing.Point(12, 43);
            this.lblObjectUniqueName.Name = "lblObjectUniqueName";
            this.lblObjectUniqueName.Size = new System.Drawing.Size(150, 13);
            this.lblObjectUniqueName.TabIndex = 2;
            this.lblObjectUniqueName.Text = "Object unique name:";
            // 
            // txtObjectUniqueName
            // 
            this.txtObjectUniqueName.Location = new System.Drawing.Point(180, 40);
            this.txtObjectUniqueName.Name = "txtObjectUniqueName";
            this.txtObjectUniqueName.Size = new System.Drawing.Size(560, 20);
            this.txtObjectUniqueName.TabIndex = 3;
            this.txtObjectUniqueName.Text = "TestObject1";
            // 
            // lblAESEncryptionKey
            // 
            this.lblAESEncryptionKey.AutoSize = true;
            this.lblAESEncryptionKey.Location = new System.Drawing.Point(12, 71);
            this.lblAESEncryptionKey.Name = "lblAESEncryptionKey";
            this.lblAESEncryptionKey.Size = new System.Drawing.Size(150, 13);
            this.lblAESEncryptionKey.TabIndex = 4;
            this.lblAESEncryptionKey.Text = "AES encryption key:";
            // 
            // txtAESEncryptionKey
            // 
            this.txtAESEncryptionKey.Location = new System.Drawing.Point(180, 68);
            this.txtAESEncryptionKey.Name = "txtAESEncryptionKey";
            this.txtAESEncryptionKey.Size = new System.Drawing.Size(560, 20);
            this.txtAESEncryptionKey.TabIndex = 5;
            this.txtAESEncryptionKey.Text = "0123456789ABCDEF0123456789ABCDEF";
            // 
            // lblAESEncryptionIV
            // 
            this.lblAESEncryptionIV.AutoSize = true;
            this.lblAESEncryptionIV.Location = new System.Drawing.Point(12, 99);
            this.lblAESEncryptionIV.Name = "lblAESEncryptionIV";
            this.lblAESEncryptionIV.Size = new System.Drawing.Size(150, 13);
            this.lblAESEncryptionIV.TabIndex = 6;
            this.lblAESEncryptionIV.Text = "AES encryption IV:";
            // 
            // txtAESEncryptionIV
            // 
            this.txtAESEncryptionIV.Location = new System.Drawing.Point(180, 96);
            this.txtAESEncryptionIV.Name = "txtAESEncryptionIV";
            this.txtAESEncryptionIV.Size = new System.Drawing.Size(560, 20);
            this.txtAESEncryptionIV.TabIndex = 7;
            this.txtAESEncryptionIV.Text = "ABCDEF0123456789";
            // 
            // chkUseEncryption
            // 
            this.chkUseEncryption.AutoSize = true;
            this.chkUseEncryption.Location = new System.Drawing.Point(180, 127);
            this.chkUseEncryption.Name = "chkUseEncryption";
            this.chkUseEncryption.Size = new System.Drawing.Size(250, 17);
            this.chkUseEncryption.TabIndex = 8;
            this.chkUseEncryption.Text = "Use encryption";
            this.chkUseEncryption.UseVisualStyleBackColor = true;
            // 
            // optUseClassDerivedFromTemplate
            // 
            this.optUseClassDerivedFromTemplate.AutoSize = true;
            this.optUseClassDerivedFromTemplate.Checked = true;
            this.optUseClassDerivedFromTemplate.Location = new System.Drawing.Point(180, 151);
            this.optUseClassDerivedFromTemplate.Name = "optUseClassDerivedFromTemplate";
            this.optUseClassDerivedFromTemplate.Size = new System.Drawing.Size(250, 17);
            this.optUseClassDerivedFromTemplate.TabIndex = 9;
            this.optUseClassDerivedFromTemplate.TabStop = true;
            this.optUseClassDerivedFromTemplate.Text = "Use class derived from template";
            this.optUseClassDerivedFromTemplate.UseVisualStyleBackColor = true;
            // 
            // optUseClassManager
            // 
            this.optUseClassManager.AutoSize = true;
            this.optUseClassManager.Location = new System.Drawing.Point(180, 175);
            this.optUseClassManager.Name = "optUseClassManager";
            this.optUseClassManager.Size = new System.Drawing.Size(250, 17);
            this.optUseClassManager.TabIndex = 10;
            this.optUseClassManager.Text = "Use ClassManager";
            this.optUseClassManager.UseVisualStyleBackColor = true;
            // 
            // btnSaveObjectToXMLFile
            // 
            this.btnSaveObjectToXMLFile.Location = new System.Drawing.Point(12, 209);
            this.btnSaveObjectToXMLFile.Name = "btnSaveObjectToXMLFile";
            this.btnSaveObjectToXMLFile.Size = new System.Drawing.Size(236, 28);
            this.btnSaveObjectToXMLFile.TabIndex = 11;
            this.btnSaveObjectToXMLFile.Text = "Save to XML file";
            this.btnSaveObjectToXMLFile.UseVisualStyleBackColor = true;
            this.btnSaveObjectToXMLFile.Click += new System.EventHandler(this.btnSaveObjectToXMLFile_Click);
            // 
            // btnLoadObjectFromXMLFile
            // 
            this.btnLoadObjectFromXMLFile.Location = new System.Drawing.Point(256, 209);
            this.btnLoadObjectFromXMLFile.Name = "btnLoadObjectFromXMLFile";
            this.btnLoadObjectFromXMLFile.Size = new System.Drawing.Size(236, 28);
            this.btnLoadObjectFromXMLFile.TabIndex = 12;
            this.btnLoadObjectFromXMLFile.Text = "Load from XML file";
            this.btnLoadObjectFromXMLFile.UseVisualStyleBackColor = true;
            this.btnLoadObjectFromXMLFile.Click += new System.EventHandler(this.btnLoadObjectFromXMLFile_Click);
            // 
            // btnOutputObjectToString
            // 
            this.btnOutputObjectToString.Location = new System.Drawing.Point(500, 209);
            this.btnOutputObjectToString.Name = "btnOutputObjectToString";
            this.btnOutputObjectToString.Size = new System.Drawing.Size(236, 28);
            this.btnOutputObjectToString.TabIndex = 13;
            this.btnOutputObjectToString.Text = "Output to string";
            this.btnOutputObjectToString.UseVisualStyleBackColor = true;
            this.btnOutputObjectToString.Click += new System.EventHandler(this.btnOutputObjectToString_Click);
            // 
            // btnSaveObjectToDatabase
            // 
            this.btnSaveObjectToDatabase.Location = new System.Drawing.Point(12, 245);
            this.btnSaveObjectToDatabase.Name = "btnSaveObjectToDatabase";
            this.btnSaveObjectToDatabase.Size = new System.Drawing.Size(236, 28);
            this.btnSaveObjectToDatabase.TabIndex = 14;
            this.btnSaveObjectToDatabase.Text = "Save to database";
            this.btnSaveObjectToDatabase.UseVisualStyleBackColor = true;
            this.btnSaveObjectToDatabase.Click += new System.EventHandler(this.btnSaveObjectToDatabase_Click);
            // 
            // btnLoadObjectFromDatabase
            // 
            this.btnLoadObjectFromDatabase.Location = new System.Drawing.Point(256, 245);
            this.btnLoadObjectFromDatabase.Name = "btnLoadObjectFromDatabase";
            this.btnLoadObjectFromDatabase.Size = new System.Drawing.Size(236, 28);
            this.btnLoadObjectFromDatabase.TabIndex = 15;
            this.btnLoadObjectFromDatabase.Text = "Load from database";
            this.btnLoadObjectFromDatabase.UseVisualStyleBackColor = true;
            this.btnLoadObjectFromDatabase.Click += new System.EventHandler(this.btnLoadObjectFromDatabase_Click);
            // 
            // btnDeleteObjectFromDatabase
            // 
            this.btnDeleteObjectFromDatabase.Location = new System.Drawing.Point(500, 245);
            this.btnDeleteObjectFromDatabase.Name = "btnDeleteObjectFromDatabase";
            this.btnDeleteObjectFromDatabase.Size = new System.Drawing.Size(236, 28);
            this.btnDeleteObjectFromDatabase.TabIndex = 16;
            this.btnDeleteObjectFromDatabase.Text = "Delete from database";
            this.btnDeleteObjectFromDatabase.UseVisualStyleBackColor = true;
            this.btnDeleteObjectFromDatabase.Click += new System.EventHandler(this.btnDeleteObjectFromDatabase_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 293);
            this.Controls.Add(this.btnDeleteObjectFromDatabase);
            this.Controls.Add(this.btnLoadObjectFromDatabase);
            this.Controls.Add(this.btnSaveObjectToDatabase);
            this.Controls.Add(this.btnOutputObjectToString);
            this.Controls.Add(this.btnLoadObjectFromXMLFile);
            this.Controls.Add(this.btnSaveObjectToXMLFile);
            this.Controls.Add(this.optUseClassManager);
            this.Controls.Add(this.optUseClassDerivedFromTemplate);
            this.Controls.Add(this.chkUseEncryption);
            this.Controls.Add(this.txtAESEncryptionIV);
            this.Controls.Add(this.lblAESEncryptionIV);
            this.Controls.Add(this.txtAESEncryptionKey);
            this.Controls.Add(this.lblAESEncryptionKey);
            this.Controls.Add(this.txtObjectUniqueName);
            this.Controls.Add(this.lblObjectUniqueName);
            this.Controls.Add(this.txtDatabaseConnectionString);
            this.Controls.Add(this.lblDatabaseConnectionString);
            this.Name = "MainForm";
            this.Text = "Test Program: Class Serializers";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDatabaseConnectionString;
        public System.Windows.Forms.TextBox txtDatabaseConnectionString;
        private System.Windows.Forms.Label lblObjectUniqueName;
        public System.Windows.Forms.TextBox txtObjectUniqueName;
        private System.Windows.Forms.Label lblAESEncryptionKey;
        public System.Windows.Forms.TextBox txtAESEncryptionKey;
        private System.Windows.Forms.Label lblAESEncryptionIV;
        public System.Windows.Forms.TextBox txtAESEncryptionIV;
        public System.Windows.Forms.CheckBox chkUseEncryption;
        public System.Windows.Forms.RadioButton optUseClassDerivedFromTemplate;
        private System.Windows.Forms.RadioButton optUseClassManager;
        private System.Windows.Forms.Button btnSaveObjectToXMLFile;
        private System.Windows.Forms.Button btnLoadObjectFromXMLFile;
        private System.Windows.Forms.Button btnOutputObjectToString;
        private System.Windows.Forms.Button btnSaveObjectToDatabase;
        private System.Windows.Forms.Button btnLoadObjectFromDatabase;
        private System.Windows.Forms.Button btnDeleteObjectFromDatabase;
    }
}

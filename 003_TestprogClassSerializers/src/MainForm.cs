/*
 * Each Click handler passes the whole form to the Tests job of the same name, and the job reads
 * its settings from the form's public controls. Only optUseClassDerivedFromTemplate is public of
 * the two radio buttons. Both sit directly on the form, so checking one unchecks the other, and
 * that one button tells which class path was chosen.
 */
using System;
using System.Windows.Forms;

namespace TestprogClassSerializers
{
    /// <summary>
    /// Holds the settings that every job in Tests reads, and one button that starts each job.
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            // Builds the controls, fills in their defaults and hooks each button's Click event to
            // the handlers below, so it must run before any handler can fire.
            InitializeComponent();
        }

        /// <summary>
        /// Each job runs on the UI thread, so the form stays unresponsive until the job returns.
        /// </summary>
        private void btnSaveObjectToXMLFile_Click(object sender, EventArgs e)
        {
            Tests.SaveObjectToXMLFile(this);
        }

        private void btnLoadObjectFromXMLFile_Click(object sender, EventArgs e)
        {
            Tests.LoadObjectFromXMLFile(this);
        }

        private void btnOutputObjectToString_Click(object sender, EventArgs e)
        {
            Tests.OutputObjectToString(this);
        }

        private void btnSaveObjectToDatabase_Click(object sender, EventArgs e)
        {
            Tests.SaveObjectToDatabase(this);
        }

        private void btnLoadObjectFromDatabase_Click(object sender, EventArgs e)
        {
            Tests.LoadObjectFromDatabase(this);
        }

        private void btnDeleteObjectFromDatabase_Click(object sender, EventArgs e)
        {
            Tests.DeleteObjectFromDatabase(this);
        }
    }
}

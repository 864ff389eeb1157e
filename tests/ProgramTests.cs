/*
 * Drives the program as a user would through RunningProgram: it starts the program, sets the main
 * form's controls, presses a button by name, and gets back the log window's text. Tests check that
 * text and also read the temp XML file or the database directly. The assembly attribute runs the
 * tests one at a time, so they never share the temp file or a running program at once.
 */
using System.IO;
using System.Windows.Forms;
using GenericClassManager;
using TestprogClassSerializers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClassSerializersTests
{
    /// <summary>
    /// Each job run as a user runs it: the program started through its entry point, a button of
    /// the main form clicked, and the result read from the log window, the file or the table.
    /// </summary>
    public class ProgramTests
    {
        private static readonly string XmlFile = Path.Combine(Path.GetTempPath(), "SaveToXmlFile.xml");

        [Fact]
        public void MainOpensTheLogWindowAndTheMainFormAndReturnsWhenTheMainFormCloses()
        {
            using (RunningProgram program = new RunningProgram())
            {
                Assert.NotNull(program.MainForm);
                Assert.True(program.LogWindow.Visible);
                // Expects Close to report true: closing the main form lets the entry point return.
                Assert.True(program.Close());
            }
        }

        [Fact]
        public void SaveToXmlFileWritesTheObjectToTheTempFolderAndLogsIt()
        {
            // Deleting first means the check below can only pass if the save job created the file.
            File.Delete(XmlFile);
            using (RunningProgram program = new RunningProgram())
            {
                // The lambda sets the form up before the click; the returned string is the log
                // text checked below.
                string log = program.Click("btnSaveObjectToXMLFile", f => f.chkUseEncryption.Checked = false);

                // Loads the file with no key, so the unchecked encryption box must have given
                // plain XML.
                Assert.Equal("this is a test string", ClassWithSerializers.LoadFromXmlFile(XmlFile).StrValue);
                Assert.Contains("SaveObjectToXMLFile started ...", log);
                Assert.Contains("File: " + XmlFile, log);
                Assert.Contains("<StrValue>this is a test string</StrValue>", log);
                Assert.Contains("... SaveObjectToXMLFile finished.", log);
            }
        }

        [Fact]
        public void LoadFromXmlFileDecryptsTheChangedCopyItSaved()
        {
            using (RunningProgram program = new RunningProgram())
            {
                string log = program.Click("btnLoadObjectFromXMLFile", f => f.chkUseEncryption.Checked = true);

                string fileText = File.ReadAllText(XmlFile);
                // No plain tag in the file means the load job saved its copy encrypted.
                Assert.DoesNotContain("<StrValue>", fileText);
                // The log must hold the file's encrypted text exactly, as well as the decrypted
                // copy below.
                Assert.Contains(fileText, log);
                Assert.Contains("<StrValue>This is a copy of the original class with some values changed.</StrValue>", log);
                Assert.Contains("... LoadObjectFromXMLFile finished.", log);
            }
        }

        [Fact]
        public void OutputToStringLogsTheClassManagerObject()
        {
            using (RunningProgram program = new RunningProgram())
            {
                // optUseClassManager is private, so it is reached through Controls by its Name;
                // checking it unchecks the template option.
                string log = program.Click("btnOutputObjectToString", f => ((RadioButton)f.Controls["optUseClassManager"]).Checked = true);

                Assert.Contains("Using ClassManager:", log);
                Assert.Contains("Class type:TestprogClassSerializers.TestClassNoSerializers", log);
                Assert.Contains("Name: Name value for TestClassNoSerializers instance", log);
            }
        }

        [Fact]
        public void SaveToDatabaseStoresTheEncryptedClassManagerObject()
        {
            string name = Database.NewObjectName();
            using (RunningProgram program = new RunningProgram())
            {
                string log = program.Click("btnSaveObjectToDatabase", f =>
                {
                    ((RadioButton)f.Controls["optUseClassManager"]).Checked = true;
                    f.chkUseEncryption.Checked = true;
                    f.txtObjectUniqueName.Text = name;
                });

                // A fresh name, so exactly one row is expected; Single returns it.
                string row = Assert.Single(Database.Rows(name, "TestClassNoSerializers"));
                Assert.Contains(row, log);
                // Decrypting with the shared key shows the stored row is the ClassManager object
                // saved with the form's default key and IV.
                Assert.Equal("Name value for TestClassNoSerializers instance",
                    ClassManager<TestClassNoSerializers>.LoadFromXmlString(row, Database.Key, Database.IV).Name);
            }
        }

        [Fact]
        public void LoadFromDatabaseLogsTheObjectItSavedAndLoaded()
        {
            string name = Database.NewObjectName();
            using (RunningProgram program = new RunningProgram())
            {
                string log = program.Click("btnLoadObjectFromDatabase", f =>
                {
                    f.chkUseEncryption.Checked = false;
                    f.txtObjectUniqueName.Text = name;
                });

                // The load job saves before it loads, leaving one plain row under the name.
                Assert.Single(Database.Rows(name, "ClassWithSerializers"));
                Assert.Contains("Data in object:", log);
                Assert.Contains("<StrValue>this is a test string</StrValue>", log);
            }
        }

        /// <summary>
        /// Runs once with encryption off and once with it on.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeleteFromDatabaseOnTheTemplatePathRemovesTheFiveRowsItSaved(bool useEncryption)
        {
            string name = Database.NewObjectName();
            using (RunningProgram program = new RunningProgram())
            {
                string log = program.Click("btnDeleteObjectFromDatabase", f =>
                {
                    f.chkUseEncryption.Checked = useEncryption;
                    f.txtObjectUniqueName.Text = name;
                });

                // The job reports five deletions, with the count padded by spaces in the log.
                Assert.Contains("Num Deletions:       5", log);
                Assert.Empty(Database.Rows(name, "ClassWithSerializers"));
                // The job also uses the name with "_2" added, and both names must be left with no
                // rows.
                Assert.Empty(Database.Rows(name + "_2", "ClassWithSerializers"));
            }
        }
    }
}

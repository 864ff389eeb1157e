/*
 * Runs the serializer demonstrations that the main form triggers, and writes each result to the
 * program's message log. There are two kinds of subject: ClassWithSerializers, which serializes
 * itself, and TestClassNoSerializers, which is serialized through a ClassManager wrapper. The
 * form's encryption checkbox and template option pick one of up to four paths in each test. The
 * tests cover writing and reading an XML file, producing a string, and saving, loading and
 * deleting rows in a SerializedObjects table over ODBC. Each test logs a start line, builds its
 * report in one shared StringBuilder, and catches every exception. A caught exception is logged
 * and shown in a message box, and each test then logs a finished line.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using System.Data;
using System.Data.Odbc;

using GenericClassManager;
using EncryptionObjects;

using MessageLogs;


namespace TestprogClassSerializers
{
    public class Tests
    {
        /// <summary>
        /// Shared by every test and helper message. Each section sets Length to 0 before appending,
        /// so text from one log entry never leaks into the next.
        /// </summary>
        private static StringBuilder _msg = new StringBuilder();

        /// <summary>
        /// Every file test reads and writes this one folder, and SaveObjectToXMLFile and
        /// LoadObjectFromXMLFile name the same file in it, so each file test overwrites the
        /// previous run's file.
        /// </summary>
        private static string fileFolder = Path.GetTempPath();
        /// <summary>
        /// One instance lives for the whole program run. Every template-path test saves, copies or
        /// deletes this same object rather than a fresh one.
        /// </summary>
        private static ClassWithSerializers _classWithSerializers = new ClassWithSerializers();
        /// <summary>
        /// The plain object that each test wraps in a new ClassManager. It is never replaced, so
        /// every ClassManager-path test serializes this same instance.
        /// </summary>
        private static TestClassNoSerializers _testClassNoSerializers = new TestClassNoSerializers();

        /// <summary>
        /// Rebuilt near the start of every test from _testClassNoSerializers. A test therefore
        /// never relies on the wrapper left behind by an earlier test.
        /// </summary>
        private static ClassManager<TestClassNoSerializers> _classManager;


        // SQL to select contents of serialized object from the database using the object name and object type.
        private static string _objectSelectSQL = @"select ObjectContentAsXML from SerializedObjects "
            + @"where ObjectName = ? and ObjectType = ? order by SavedDate desc";


        /// <summary>
        /// Serialize the xml to a file and output the contents.
        /// </summary>
        /// <param name="frm">Main form holding the test settings.</param>
        public static void SaveObjectToXMLFile(MainForm frm)
        {
            string fileContents = string.Empty;
            string aesKey = string.Empty;
            string aesIV = string.Empty;
            // LoadObjectFromXMLFile combines the same folder and file name. Running either test
            // overwrites the file the other one wrote.
            string fileNameAndPath = Path.Combine(fileFolder, "SaveToXmlFile.xml");

            // The key and IV are read as typed. They are passed on only when the encryption
            // checkbox is ticked, and nothing here checks their length or format.
            aesKey = frm.txtAESEncryptionKey.Text;
            aesIV = frm.txtAESEncryptionIV.Text;

            try
            {
                // Clears any text left over from an earlier test before the start line is built.
                _msg.Length = 0;
                _msg.Append("SaveObjectToXMLFile started ...\r\n");
                Program._messageLog.WriteLine(_msg.ToString());

                // Load object to create the base object.
                _classManager = new ClassManager<TestClassNoSerializers>(_testClassNoSerializers);

                _msg.Length = 0;
                // Two form settings choose the path. The checkbox picks plain or AES-encrypted
                // output, and the template option picks the self-serializing class or the
                // ClassManager wrapper.
                if (!frm.chkUseEncryption.Checked)
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToXmlFile(fileNameAndPath);
                        // The file is read back so the log shows exactly what was written to disk,
                        // including the encrypted text when encryption is on.
                        fileContents = File.ReadAllText(fileNameAndPath);

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToXmlFile(fileNameAndPath);
                        fileContents = File.ReadAllText(fileNameAndPath);

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                }
                else
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToXmlFile(fileNameAndPath, aesKey, aesIV);
                        fileContents = File.ReadAllText(fileNameAndPath);

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToXmlFile(fileNameAndPath, aesKey, aesIV);
                        fileContents = File.ReadAllText(fileNameAndPath);

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                    // The key text itself is never appended to the log; a row of asterisks is
                    // written where it would go. The IV is appended as entered.
                    _msg.Append("AES Encryption: Key: ");
                    _msg.Append("********");
                    _msg.Append("  AES IV: ");
                    _msg.Append(aesIV);
                    _msg.Append(Environment.NewLine);
                }

                _msg.Append("File: ");
                _msg.Append(fileNameAndPath);
                _msg.Append(Environment.NewLine);
                _msg.Append(Environment.NewLine);
                _msg.Append(fileContents);
                Program._messageLog.WriteLine(_msg.ToString());
            }
            catch (Exception ex)
            {
                // Any failure in the try block, from the serializer or from File.ReadAllText,
                // lands here. The partly built report is discarded, and the formatted error is
                // logged and shown. The exception is not rethrown, so the caller continues
                // normally.
                _msg.Length = 0;
                _msg.Append(FormatErrorMessage(ex));
                Program._messageLog.WriteLine(_msg.ToString());
                DisplayErrorMessage(_msg.ToString());
            }
            finally
            {
                // Runs after both success and failure, so every started line in the log gets a
                // matching finished line.
                _msg.Length = 0;
                _msg.Append("\r\n... SaveObjectToXMLFile finished.");
                Program._messageLog.WriteLine(_msg.ToString());
            }

            return;
        }

        /// <summary>
        /// Deserialize the class from an XML file and output the contents.
        /// </summary>
        /// <param name="frm">Main form holding the test settings.</param>
        public static void LoadObjectFromXMLFile(MainForm frm)
        {
            string fileContents = string.Empty;
            string objContents = string.Empty;
            string fileNameAndPath = Path.Combine(fileFolder, "SaveToXmlFile.xml");
            string aesKey = string.Empty;
            string aesIV = string.Empty;

            aesKey = frm.txtAESEncryptionKey.Text;
            aesIV = frm.txtAESEncryptionIV.Text;

            try
            {
                _msg.Length = 0;
                _msg.Append("LoadObjectFromXMLFile started ...\r\n");
                Program._messageLog.WriteLine(_msg.ToString());

                // Create a copy of the original class with the values changed.
                ClassWithSerializers classWithSerializersCopy = _classWithSerializers.Copy();
                // The changes are made on the object that Copy returned, and only the template
                // paths save that object. A successful round trip therefore shows these values
                // (43210, 2217 and the new strings) in the loaded output.
                classWithSerializersCopy.StrValue = "This is a copy of the original class with some values changed.";
                classWithSerializersCopy.IntValue = 43210;
                classWithSerializersCopy.Class2.Name = "Name of the copied class.";
                classWithSerializersCopy.Class2.Id = 2217;

                // Deserialized class objects.
                // 1:
                ClassWithSerializers deSerializedClassWithSerializers = new ClassWithSerializers();

                // 2:
                TestClassNoSerializers deSerializedClassManager = new TestClassNoSerializers();

                // The ClassManager paths wrap the unmodified _testClassNoSerializers. What they
                // save and reload is the original data, not a changed copy.
                _classManager = new ClassManager<TestClassNoSerializers>(_testClassNoSerializers);

                _msg.Length = 0;

                if (!frm.chkUseEncryption.Checked)
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        // Saving and loading use the same path, so the load reads back the file
                        // this line has just written.
                        classWithSerializersCopy.SaveToXmlFile(fileNameAndPath);
                        deSerializedClassWithSerializers = ClassWithSerializers.LoadFromXmlFile(fileNameAndPath);
                        objContents = deSerializedClassWithSerializers.ToXmlString();

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToXmlFile(fileNameAndPath);
                        // LoadFromXmlFile returns the bare TestClassNoSerializers. It is wrapped
                        // in a new ClassManager on the next line only so that ToXmlString can be
                        // called to show its contents.
                        deSerializedClassManager = ClassManager<TestClassNoSerializers>.LoadFromXmlFile(fileNameAndPath);
                        ClassManager<TestClassNoSerializers> classManager = new ClassManager<TestClassNoSerializers>(deSerializedClassManager);
                        objContents = classManager.ToXmlString();

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                }
                else
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        classWithSerializersCopy.SaveToXmlFile(fileNameAndPath, aesKey, aesIV);
                        // The file is read before it is deserialized, so the log can show the
                        // stored encrypted form next to the decrypted object.
                        fileContents = File.ReadAllText(fileNameAndPath);

                        // Decryption takes the same key and IV that were used for the save just
                        // above. Changing the form fields between the two calls is not possible
                        // here, because both values were read once at the top of the method.
                        deSerializedClassWithSerializers = ClassWithSerializers.LoadFromXmlFile(fileNameAndPath, aesKey, aesIV);
                        objContents = deSerializedClassWithSerializers.ToXmlString();

                        _msg.Append("\r\nUsing class derived from template:\r\n");

                        _msg.Append(Environment.NewLine);
                        _msg.Append("Encrypted class contents to be read:\r\n\r\n");
                        _msg.Append(fileContents);
                        _msg.Append(Environment.NewLine);
                        _msg.Append(Environment.NewLine);
                    }
                    else
                    {
                        _classManager.SaveToXmlFile(fileNameAndPath, aesKey, aesIV);
                        fileContents = File.ReadAllText(fileNameAndPath);

                        deSerializedClassManager = ClassManager<TestClassNoSerializers>.LoadFromXmlFile(fileNameAndPath, aesKey, aesIV);
                        ClassManager<TestClassNoSerializers> classManager = new ClassManager<TestClassNoSerializers>(deSerializedClassManager);
                        objContents = classManager.ToXmlString();

                        _msg.Append("\r\nUsing ClassManager:\r\n");

                        _msg.Append(Environment.NewLine);
                        _msg.Append("Encrypted class contents to be read:\r\n\r\n");
                        _msg.Append(fileContents);
                        _msg.Append(Environment.NewLine);
                        _msg.Append(Environment.NewLine);
                    }
                }

                _msg.Append("Contents of new object after load from XML file: ");
                _msg.Append(Environment.NewLine);
                _msg.Append(Environment.NewLine);
                _msg.Append(objContents);
                Program._messageLog.WriteLine(_msg.ToString());
            }
            catch (Exception ex)
            {
                _msg.Length = 0;
                _msg.Append(FormatErrorMessage(ex));
                Program._messageLog.WriteLine(_msg.ToString());
                DisplayErrorMessage(_msg.ToString());
            }
            finally
            {
                _msg.Length = 0;
                _msg.Append("\r\n... LoadObjectFromXMLFile finished.");
                Program._messageLog.WriteLine(_msg.ToString());
            }

            return;
        }

        /// <summary>
        /// Output an object to a string, using the various syntaxes allowed.
        /// </summary>
        /// <param name="frm">Main form holding the test settings.</param>
        public static void OutputObjectToString(MainForm frm)
        {
            // This test holds the ToString result, not the contents of a file. No file or database
            // is involved.
            string fileContents = string.Empty;

            try
            {
                _msg.Length = 0;
                _msg.Append("OutputObjectToString started ...\r\n");
                Program._messageLog.WriteLine(_msg.ToString());

                // Load object to create the base object.
                _classManager = new ClassManager<TestClassNoSerializers>(_testClassNoSerializers);

                _msg.Length = 0;
                // Only the template option matters here. ToString takes no key, so the encryption
                // checkbox is ignored.
                if (frm.optUseClassDerivedFromTemplate.Checked)
                {
                    fileContents = _classWithSerializers.ToString();

                    _msg.Append("\r\nUsing class derived from template:\r\n");
                }
                else
                {
                    fileContents = _classManager.ToString();

                    _msg.Append("\r\nUsing ClassManager:\r\n");
                }

                _msg.Append("Contents of object as string value: ");
                _msg.Append(Environment.NewLine);
                _msg.Append(Environment.NewLine);
                _msg.Append(fileContents);
                Program._messageLog.WriteLine(_msg.ToString());
            }
            catch (Exception ex)
            {
                _msg.Length = 0;
                _msg.Append(FormatErrorMessage(ex));
                Program._messageLog.WriteLine(_msg.ToString());
                DisplayErrorMessage(_msg.ToString());
            }
            finally
            {
                _msg.Length = 0;
                _msg.Append("\r\n... OutputObjectToString finished.");
                Program._messageLog.WriteLine(_msg.ToString());
            }

            return;
        }

        /// <summary>
        /// Save the object to a database.
        /// </summary>
        /// <param name="frm">Main form holding the test settings.</param>
        public static void SaveObjectToDatabase(MainForm frm)
        {
            // All five inputs come straight from the form text boxes. An empty object name is
            // passed through unchanged to SaveToDatabase and to the lookup query.
            string connectionString = frm.txtDatabaseConnectionString.Text;
            string objectName = frm.txtObjectUniqueName.Text;
            string returnString = string.Empty;
            string aesKey = frm.txtAESEncryptionKey.Text;
            string aesIV = frm.txtAESEncryptionIV.Text;

            try
            {
                _msg.Length = 0;
                _msg.Append("SaveObjectToDatabase started ...\r\n");
                Program._messageLog.WriteLine(_msg.ToString());

                // Load object to create the base object.
                _classManager = new ClassManager<TestClassNoSerializers>(_testClassNoSerializers);

                // Same four-way choice as the file tests. The encrypted paths pass the key and IV
                // to both save overloads.
                if (!frm.chkUseEncryption.Checked)
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToDatabase(connectionString, objectName);
                        // The type name used for the lookup is GetType().Name, which is the class
                        // name without its namespace. The row read back must be stored under that
                        // name for the query to find it.
                        returnString = GetSavedDataFromDatabase(connectionString, _classWithSerializers.GetType().Name, objectName);

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToDatabase(connectionString, objectName);
                        // The lookup uses the wrapped object's type name, TestClassNoSerializers,
                        // rather than the ClassManager type.
                        returnString = GetSavedDataFromDatabase(connectionString, _testClassNoSerializers.GetType().Name, objectName);

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                }
                else
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToDatabase(connectionString, objectName, aesKey, aesIV);
                        returnString = GetSavedDataFromDatabase(connectionString, _classWithSerializers.GetType().Name, objectName);

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToDatabase(connectionString, objectName, aesKey, aesIV);
                        returnString = GetSavedDataFromDatabase(connectionString, _testClassNoSerializers.GetType().Name, objectName);

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                    _msg.Append("AES Encryption: Key: ");
                    _msg.Append("********");
                    _msg.Append("  AES IV: ");
                    _msg.Append(aesIV);
                    _msg.Append(Environment.NewLine);
                }

                // The full connection string, as typed into the form, is appended to the log.
                _msg.Append("Database:   ");
                _msg.Append(connectionString);
                _msg.Append(Environment.NewLine);
                _msg.Append("Table:    SerializedObjects");
                _msg.Append(Environment.NewLine);
                _msg.Append("ObjectName: ");
                _msg.Append(objectName);
                _msg.Append(Environment.NewLine);
                _msg.Append(Environment.NewLine);
                _msg.Append(returnString);
                Program._messageLog.WriteLine(_msg.ToString());
            }
            catch (Exception ex)
            {
                _msg.Length = 0;
                _msg.Append(FormatErrorMessage(ex));
                Program._messageLog.WriteLine(_msg.ToString());
                DisplayErrorMessage(_msg.ToString());
            }
            finally
            {
                _msg.Length = 0;
                _msg.Append("\r\n... SaveObjectToDatabase finished.");
                Program._messageLog.WriteLine(_msg.ToString());
            }


            return;
        }


        /// <summary>
        /// LOad the object from a database.
        /// </summary>
        /// <param name="frm">Main form holding the test settings.</param>
        public static void LoadObjectFromDatabase(MainForm frm)
        {
            // Both content strings start empty. In the unencrypted paths databaseObjContent is
            // never filled or logged.
            string connectionString = frm.txtDatabaseConnectionString.Text;
            string objectName = frm.txtObjectUniqueName.Text;
            string objContent = string.Empty;
            string databaseObjContent = string.Empty;
            string aesKey = frm.txtAESEncryptionKey.Text;
            string aesIV = frm.txtAESEncryptionIV.Text;

            try
            {
                _msg.Length = 0;
                _msg.Append("LoadObjectFromDatabase started ...\r\n");
                Program._messageLog.WriteLine(_msg.ToString());

                // Load object to create the base object.
                _classManager = new ClassManager<TestClassNoSerializers>(_testClassNoSerializers);

                // Each path saves first and then loads by the same name. The load therefore has at
                // least the row that was just written, even on an empty table.
                if (!frm.chkUseEncryption.Checked)
                {
                    // No encryption.
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToDatabase(connectionString, objectName);
                        ClassWithSerializers deSerializedClassWithSerializers = ClassWithSerializers.LoadFromDatabase(connectionString, objectName);
                        objContent = deSerializedClassWithSerializers.ToXmlString();

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToDatabase(connectionString, objectName);
                        TestClassNoSerializers deSerializedClassManager = ClassManager<TestClassNoSerializers>.LoadFromDatabase(connectionString, objectName);
                        ClassManager<TestClassNoSerializers> classManager = new ClassManager<TestClassNoSerializers>(deSerializedClassManager);
                        objContent = classManager.ToXmlString();

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                }
                else
                {
                    // With Aes encryption.
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToDatabase(connectionString, objectName, aesKey, aesIV);
                        // Reads the newest stored row for this name and type. This is the
                        // encrypted text as it sits in the table, logged before the decrypted
                        // object.
                        databaseObjContent = GetSavedDataFromDatabase(connectionString, _classWithSerializers.GetType().Name, objectName);
                        
                        ClassWithSerializers deSerializedClassWithSerializers =
                            ClassWithSerializers.LoadFromDatabase(connectionString, objectName, aesKey, aesIV);
                        objContent = deSerializedClassWithSerializers.ToXmlString();

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToDatabase(connectionString, objectName, aesKey, aesIV);
                        databaseObjContent = GetSavedDataFromDatabase(connectionString, _testClassNoSerializers.GetType().Name, objectName);

                        TestClassNoSerializers deSerializedClassManager =
                            ClassManager<TestClassNoSerializers>.LoadFromDatabase(connectionString, objectName, aesKey, aesIV);
                        ClassManager<TestClassNoSerializers> classManager = new ClassManager<TestClassNoSerializers>(deSerializedClassManager);
                        objContent = classManager.ToXmlString();

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                    _msg.Append("AES Encryption: Key: ");
                    _msg.Append("********");
                    _msg.Append("  AES IV: ");
                    _msg.Append(aesIV);
                    _msg.Append(Environment.NewLine);
                }

                _msg.Append("Database:   ");
                _msg.Append(connectionString);
                _msg.Append(Environment.NewLine);
                _msg.Append("Table:    SerializedObjects");
                _msg.Append(Environment.NewLine);
                _msg.Append("ObjectName: ");
                _msg.Append(objectName);

                // The stored encrypted text is shown only when encryption is on. The unencrypted
                // paths never fetched it.
                if (frm.chkUseEncryption.Checked)
                {
                    _msg.Append(Environment.NewLine);
                    _msg.Append(Environment.NewLine);
                    _msg.Append("Encrypted data in database:");
                    _msg.Append(Environment.NewLine);
                    _msg.Append(Environment.NewLine);
                    _msg.Append(databaseObjContent);
                }

                _msg.Append(Environment.NewLine);
                _msg.Append(Environment.NewLine);
                _msg.Append("Data in object:");
                _msg.Append(Environment.NewLine);
                _msg.Append(Environment.NewLine);
                _msg.Append(objContent);
                Program._messageLog.WriteLine(_msg.ToString());
            }
            catch (Exception ex)
            {
                _msg.Length = 0;
                _msg.Append(FormatErrorMessage(ex));
                Program._messageLog.WriteLine(_msg.ToString());
                DisplayErrorMessage(_msg.ToString());
            }
            finally
            {
                _msg.Length = 0;
                _msg.Append("\r\n... LoadObjectFromDatabase finished.");
                Program._messageLog.WriteLine(_msg.ToString());
            }


            return;
        }

        /// <summary>
        /// Delete an object in the database.
        /// </summary>
        /// <param name="frm">Main form holding the test settings.</param>
        public static void DeleteObjectFromDatabase(MainForm frm)
        {
            string connectionString = frm.txtDatabaseConnectionString.Text;
            string objectName = frm.txtObjectUniqueName.Text;
            string aesKey = frm.txtAESEncryptionKey.Text;
            string aesIV = frm.txtAESEncryptionIV.Text;
            ClassWithSerializers classWithSerializersCopy = null;
            TestClassNoSerializers classManagerCopy = null;
            string guid = string.Empty;
            // Sums the row counts returned by the three delete calls below. The log then compares
            // the sum with the expected total.
            int numDeletions = 0;
            ClassManager<TestClassNoSerializers> classManager2 = null;

            try
            {
                _msg.Length = 0;
                _msg.Append("DeleteObjectFromDatabase started ...\r\n");
                Program._messageLog.WriteLine(_msg.ToString());

                // Load object to create the base object.
                _classManager = new ClassManager<TestClassNoSerializers>(_testClassNoSerializers);

                // Every path writes five rows: two under objectName and three under objectName +
                // "_2". This gives the delete calls below known rows to remove.
                if (!frm.chkUseEncryption.Checked)
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToDatabase(connectionString, objectName);
                        // Ensure timestamps differ so only the second one is the result of the copy.
                        System.Threading.Thread.Sleep(100);
                        _classWithSerializers.SaveToDatabase(connectionString, objectName); // Save the same object again.

                        // Save a copy of the class.
                        classWithSerializersCopy = _classWithSerializers.Copy();
                        classWithSerializersCopy.StrValue = "This is a copy of the original!";
                        // Keeps the value returned by the first save under the second name. It is
                        // later used to delete that specific entry on its own, apart from the
                        // other two saves under the same name.
                        guid = classWithSerializersCopy.SaveToDatabase(connectionString, objectName + "_2");
                        System.Threading.Thread.Sleep(100);
                        // Save the same object again.
                        classWithSerializersCopy.SaveToDatabase(connectionString, objectName + "_2");
                        System.Threading.Thread.Sleep(100);
                        // This third save leaves two rows under objectName + "_2" that do not
                        // belong to the stored guid. The name-based delete is expected to remove
                        // those two.
                        classWithSerializersCopy.SaveToDatabase(connectionString, objectName + "_2");

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToDatabase(connectionString, objectName);
                        // Ensure timestamps differ so only the second one is the result of the copy.
                        System.Threading.Thread.Sleep(100);
                        _classManager.SaveToDatabase(connectionString, objectName); // Save the same object again.

                        // Save a copy of the class.
                        classManagerCopy = _classManager.Copy();
                        classManagerCopy.Name = "This is a copy of the original!";
                        classManager2 = new ClassManager<TestClassNoSerializers>(classManagerCopy);
                        guid = classManager2.SaveToDatabase(connectionString, objectName + "_2");
                        System.Threading.Thread.Sleep(100);
                        // Save the same object again.
                        classManager2.SaveToDatabase(connectionString, objectName + "_2");
                        System.Threading.Thread.Sleep(100);
                        classManager2.SaveToDatabase(connectionString, objectName + "_2");

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                }
                else
                {
                    if (frm.optUseClassDerivedFromTemplate.Checked)
                    {
                        _classWithSerializers.SaveToDatabase(connectionString, objectName, aesKey, aesIV);
                        // Ensure timestamps differ so only the second one is the result of the copy.
                        System.Threading.Thread.Sleep(100);
                        // Save the same object again.
                        _classWithSerializers.SaveToDatabase(connectionString, objectName, aesKey, aesIV);

                        // Save a copy of the class.
                        classWithSerializersCopy = _classWithSerializers.Copy();
                        classWithSerializersCopy.StrValue = "This is a copy of the original!";
                        guid = classWithSerializersCopy.SaveToDatabase(connectionString, objectName + "_2", aesKey, aesIV);
                        System.Threading.Thread.Sleep(100);
                        // Save the same object again.
                        classWithSerializersCopy.SaveToDatabase(connectionString, objectName + "_2", aesKey, aesIV);
                        System.Threading.Thread.Sleep(100);
                        classWithSerializersCopy.SaveToDatabase(connectionString, objectName + "_2", aesKey, aesIV);

                        _msg.Append("\r\nUsing class derived from template:\r\n");
                    }
                    else
                    {
                        _classManager.SaveToDatabase(connectionString, objectName, aesKey, aesIV);
                        // Ensure timestamps differ so only the second one is the result of the copy.
                        System.Threading.Thread.Sleep(100);
                        // Save the same object again.
                        _classManager.SaveToDatabase(connectionString, objectName, aesKey, aesIV);

                        // Save a copy of the class.
                        classManagerCopy = _classManager.Copy();
                        classManagerCopy.Name = "This is a copy of the original!";
                        classManager2 = new ClassManager<TestClassNoSerializers>(classManagerCopy);
                        guid = classManager2.SaveToDatabase(connectionString, objectName + "_2", aesKey, aesIV);
                        System.Threading.Thread.Sleep(100);
                        // Save the same object again.
                        classManager2.SaveToDatabase(connectionString, objectName + "_2", aesKey, aesIV);
                        System.Threading.Thread.Sleep(100);
                        classManager2.SaveToDatabase(connectionString, objectName + "_2", aesKey, aesIV);

                        _msg.Append("\r\nUsing ClassManager:\r\n");
                    }
                    _msg.Append("AES Encryption: Key: ");
                    _msg.Append("********");
                    _msg.Append("  AES IV: ");
                    _msg.Append(aesIV);
                    _msg.Append(Environment.NewLine);
                }

                // Deletion order: all rows under objectName, then the single guid-identified row,
                // then whatever remains under objectName + "_2". The non-template path calls
                // classManager2, which wraps the changed copy.
                if (frm.optUseClassDerivedFromTemplate.Checked)
                {
                    numDeletions += _classWithSerializers.DeleteFromDatabase(connectionString, objectName);
                    // classWithSerializersCopy was assigned in whichever branch ran above, because
                    // both the encrypted and unencrypted template branches set it before reaching
                    // here.
                    numDeletions += classWithSerializersCopy.DeleteFromDatabase(connectionString, false, guid);
                    numDeletions += classWithSerializersCopy.DeleteFromDatabase(connectionString, objectName + "_2");
                }
                else
                {
                    numDeletions += _classManager.DeleteFromDatabase(connectionString, objectName);
                    numDeletions += classManager2.DeleteFromDatabase(connectionString, false, guid);
                    numDeletions += classManager2.DeleteFromDatabase(connectionString, objectName + "_2");
                }

                _msg.Append("Database:   ");
                _msg.Append(connectionString);
                _msg.Append(Environment.NewLine);
                _msg.Append("Table:    SerializedObjects");
                _msg.Append(Environment.NewLine);
                // The expected total is 5 because the saves above wrote 2 + 3 rows. A different
                // count suggests leftover rows from earlier runs, or deletes that removed fewer
                // rows than expected.
                _msg.Append("Expected Deletions:  5");
                _msg.Append(Environment.NewLine);
                _msg.Append("Num Deletions:       ");
                _msg.Append(numDeletions.ToString());
                _msg.Append(Environment.NewLine);

                Program._messageLog.WriteLine(_msg.ToString());
            }
            catch (Exception ex)
            {
                _msg.Length = 0;
                _msg.Append(FormatErrorMessage(ex));
                Program._messageLog.WriteLine(_msg.ToString());
                DisplayErrorMessage(_msg.ToString());
            }
            finally
            {
                _msg.Length = 0;
                _msg.Append("\r\n... DeleteObjectFromDatabase finished.");
                Program._messageLog.WriteLine(_msg.ToString());
            }

            return;
        }


        /// <summary>
        /// Obtain the contents of the serialized object in the database.
        /// </summary>
        /// <param name="connectionString">Database connection string.</param>
        /// <param name="objectType">Type of object in database.</param>
        /// <param name="objectName">Name of object in database.</param>
        /// <returns>Content of the most recently saved object, or an empty string.</returns>
        private static string GetSavedDataFromDatabase(string connectionString, string objectType, string objectName)
        {
            string selectSQL = string.Empty;
            // The connection object is created outside the try. If the connection string is
            // rejected, the exception goes straight to the calling test's catch block.
            OdbcConnection dbconnection = new OdbcConnection(connectionString);
            string databaseObjContent = string.Empty;


            selectSQL = _objectSelectSQL;

            // Open sits outside the try, so a failed open skips the finally block. Close is only
            // reached once the connection is actually open.
            dbconnection.Open();
            try
            {
                OdbcCommand dbcmd = new OdbcCommand();
                dbcmd.Connection = dbconnection;
                // Allows up to 300 seconds for the query before the ODBC command gives up.
                dbcmd.CommandTimeout = 300;
                dbcmd.CommandType = CommandType.Text;

                dbcmd.CommandText = selectSQL;
                // ODBC binds "?" markers by position and ignores parameter names. objectName must
                // be added before objectType to match the order in _objectSelectSQL. A null name
                // or type is sent as an empty string, not as a database null.
                dbcmd.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
                dbcmd.Parameters.AddWithValue("@objecttype", objectType ?? string.Empty);
                OdbcDataReader dataReader = dbcmd.ExecuteReader();
                // The query sorts by SavedDate descending, and the loop breaks after the first
                // Read. Only the most recently saved row for this name and type is returned.
                while (dataReader.Read())
                {
                    // GetString(0) reads the single selected column, ObjectContentAsXML.
                    databaseObjContent = dataReader.GetString(0);
                    break;
                }
                dataReader.Close();
                dbcmd = null;
            }
            finally
            {
                dbconnection.Close();
                dbconnection = null;
            }

            // Returns an empty string when no row matched, for example after the rows were deleted
            // or when the type name differs from the stored one.
            return databaseObjContent;
        }

        /// <summary>
        /// Format the error message to include all inner exceptions.
        /// </summary>
        /// <param name="pex">Exception to format.</param>
        /// <returns>Formatted error message.</returns>
        public static string FormatErrorMessage(Exception pex)
        {
            // Builds one text block: the outer exception first, then each inner exception in turn,
            // each with its Source and Message.
            StringBuilder sb = new StringBuilder();

            try
            {
                sb.Append("Source: ");
                sb.Append(pex.Source);
                sb.Append(": \r\n");
                sb.Append(pex.Message);

                // Follows InnerException until it is null, so a chain of any depth is listed from
                // outermost to innermost. An exception with no inner exception produces just the
                // first block.
                for (Exception e = pex.InnerException; e != null; e = e.InnerException)
                {
                    sb.Append("\r\n\r\nInner Exception:\r\nSource: ");
                    sb.Append(e.Source);
                    sb.Append(": \r\n");
                    sb.Append(e.Message);
                }
            }
            catch (Exception ex)
            {
                // Reached if formatting itself throws. For example, a null pex makes pex.Source
                // throw NullReferenceException, and that exception's own source and message are
                // appended here instead.
                sb.Append("\r\n*** UNEXPECTED ERROR: ***\r\nUnable to format error message.\n");
                sb.Append("Source: ");
                sb.Append(ex.Source);
                sb.Append(": \r\n");
                sb.Append(ex.Message);
            }


            return sb.ToString();
        }


        /// <summary>
        /// Display the error in a message box.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void DisplayErrorMessage(string message)
        {
            // Shows a modal box with a single OK button. The calling test blocks until the user
            // dismisses it, and only then writes its finished log line.
            MessageBox.Show(message, "Error ...",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
    }
}

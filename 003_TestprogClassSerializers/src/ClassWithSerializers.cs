/*
 * Gives one class three ways to store its public read/write properties: as XML through
 * XmlSerializer in a file or string, as encrypted XML through a string encryptor set up with a key
 * and IV, and as rows of a SerializedObjects table over ODBC. The routes meet in ToXmlString and
 * LoadFromXmlString, so the file, database and copy methods differ only in where the text goes and
 * whether it is encrypted on the way. Database rows are keyed by a new GUID and tagged with a
 * fixed object type. Loading by name picks the newest row. A reflection dump lists properties and
 * fields, and it calls into field values whose type has a public FieldsToString method.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using System.Data.Odbc;
using System.Collections;
using System.Collections.Generic;

using EncryptionObjects;

namespace TestprogClassSerializers
{
    /// <summary>
    /// Keep the public parameterless constructor and the public get/set properties, because
    /// XmlSerializer needs both to rebuild an instance. Private fields such as the SQL texts are
    /// never written to the XML.
    /// </summary>
    public class ClassWithSerializers
    {
        #region Class constants

        /// <summary>
        /// ODBC binds the ? markers by position, not by the names later passed to AddWithValue, so
        /// parameters must be added in marker order. Sorting by SavedDate descending puts the
        /// newest save first, and LoadFromDatabase relies on that by reading only the first row.
        /// The insert supplies no SavedDate, so this ordering depends on the table filling it in.
        /// </summary>
        private string _objectSelectSQL = "select ObjectContentAsXML from SerializedObjects " +
            "where ObjectName = ? and ObjectType = 'ClassWithSerializers' " +
            "order by SavedDate desc";
        /// <summary>
        /// The three markers are bound in this order: the new GUID, the object name, then the XML
        /// text, plain or encrypted.
        /// </summary>
        private string _objectInsertSQL = "insert into SerializedObjects " +
            "(ObjectId, ObjectType, ObjectName, ObjectContentAsXML) " +
            "values (?, 'ClassWithSerializers', ?, ?)";
        /// <summary>
        /// Removes every saved version that shares the name, not just the newest. The type filter
        /// leaves rows of other object types untouched.
        /// </summary>
        private string _objectDeleteSQL = "delete from SerializedObjects where ObjectName = ? and " +
            " ObjectType = 'ClassWithSerializers'";
        /// <summary>
        /// Targets the save whose ObjectId matches the GUID string that SaveToDatabase returned.
        /// </summary>
        private string _objectDeleteByIdSQL = "delete from SerializedObjects where ObjectId = ? and " +
            " ObjectType = 'ClassWithSerializers'";

        #endregion

        #region Class variables

        /// <summary>
        /// These initial values are what a fresh instance serializes. On load, XmlSerializer builds
        /// an instance with these defaults and then overwrites, through the public setters, each
        /// property that has an element in the XML.
        /// </summary>
        private string _strValue = "this is a test string";
        private int _intValue = -100;
        private double _floatValue = 1234567.321;
        private long _longValue = 7123456789;
        /// <summary>
        /// Set when the instance is constructed, so two new instances normally differ here. A
        /// loaded instance gets the stored value through the setter instead.
        /// </summary>
        private DateTime _dtValue = DateTime.Now;
        private TestClass2 _class2 = new TestClass2();

        #endregion

        #region Constructors

        public ClassWithSerializers()
        {
            // Just uses auto object initialiser
        }
        #endregion

        #region Properties
        public string StrValue
        {
            get { return _strValue; }
            set { _strValue = value; }
        }
        public int IntValue
        {
            get { return _intValue; }
            set { _intValue = value; }
        }
        public double FloatValue
        {
            get { return _floatValue; }
            set { _floatValue = value; }
        }
        public long LongValue
        {
            get { return _longValue; }
            set { _longValue = value; }
        }
        public DateTime DtValue
        {
            get { return _dtValue; }
            set { _dtValue = value; }
        }
        public TestClass2 Class2
        {
            get { return _class2; }
            set { _class2 = value; }
        }
        #endregion

        #region Methods to serialize and deserialize

        /// <summary>
        /// Overwrites any existing file.
        /// </summary>
        public void SaveToXmlFile(string filePath)
        {
            // The writer is closed in finally, so the file handle is released even when
            // serialization throws, though the file may then be left partly written.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ClassWithSerializers));
            TextWriter textWriter = new StreamWriter(filePath);
            try
            {
                xmlSerializer.Serialize(textWriter, this);
            }
            finally
            {
                textWriter.Close();
            }
        }
        /// <summary>
        /// Reads a file written by the one-argument SaveToXmlFile. The reader is released in
        /// finally whether or not the XML parses.
        /// </summary>
        public static ClassWithSerializers LoadFromXmlFile(string filePath)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ClassWithSerializers));
            TextReader textReader = new StreamReader(filePath);
            try
            {
                ClassWithSerializers passedInstance = (ClassWithSerializers)xmlSerializer.Deserialize(textReader);
                return passedInstance;
            }
            finally
            {
                textReader.Close();
            }
        }
        /// <summary>
        /// Used by every plain and decrypting load path, including Copy and LoadFromDatabase.
        /// Malformed XML comes back as an exception from Deserialize.
        /// </summary>
        public static ClassWithSerializers LoadFromXmlString(string xmlString)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ClassWithSerializers));
            StringReader stringReader = new StringReader(xmlString);
            ClassWithSerializers typeInstance = (ClassWithSerializers)xmlSerializer.Deserialize(stringReader);
            stringReader.Close();
            return typeInstance;
        }
        #endregion

        #region Methods to encrypt and decrypt with serialization

        /// <summary>
        /// Produces the same XML as the plain overload, encrypts it with the given key and IV, and
        /// writes the result as text, replacing any existing file.
        /// </summary>
        public void SaveToXmlFile(string filePath, string key, string iv)
        {
            string xmlString = this.ToXmlString(key, iv);
            File.WriteAllText(filePath, xmlString);
        }
        /// <summary>
        /// Needs the same key and IV that were used when the file was saved. The file text is
        /// decrypted and then parsed by the plain LoadFromXmlString.
        /// </summary>
        public static ClassWithSerializers LoadFromXmlFile(string filePath, string key, string iv)
        {
            ClassWithSerializers returnValue;
            string encryptedXmlString = File.ReadAllText(filePath);
            returnValue = LoadFromXmlString(encryptedXmlString, key, iv);
            return returnValue;
        }
        /// <summary>
        /// Reverses ToXmlString(key, iv): it decrypts first, then deserializes. The key and IV go
        /// straight to the encryptor, so their accepted format is whatever StringEncryptorAES
        /// takes.
        /// </summary>
        public static ClassWithSerializers LoadFromXmlString(string encryptedXmlString, string key, string iv)
        {
            IStringEncryptor stringEncryptor = new StringEncryptorAES();
            stringEncryptor.Key = key;
            stringEncryptor.IV = iv;
            ClassWithSerializers returnValue;

            string xmlString = stringEncryptor.Decrypt(encryptedXmlString);
            returnValue = LoadFromXmlString(xmlString);

            return returnValue;
        }
        #endregion

        #region Methods to save / load from database
        /// <summary>
        /// Stores unencrypted XML, because passing a null key and IV selects the plain branch of
        /// the four-argument overload.
        /// </summary>
        public string SaveToDatabase(string connectionString, string objectName)
        {
            return SaveToDatabase(connectionString, objectName, null, null);
        }
        /// <summary>
        /// Returns the new row's GUID string, which DeleteFromDatabase accepts when
        /// identifierIsObjectName is false. Encryption happens only when both key and iv are
        /// non-empty. With either one missing the row holds plain XML, so the matching
        /// LoadFromDatabase call must follow the same rule.
        /// </summary>
        public string SaveToDatabase(string connectionString, string objectName, string key, string iv)
        {
            string sqlString = string.Empty;
            OdbcConnection odbcConnection = new OdbcConnection(connectionString);
            string objectId = string.Empty;
            string objectContent = string.Empty;

            // The connection is opened before the try, so if Open fails there is nothing to close.
            // Once it is open, finally closes it even when the insert throws.
            odbcConnection.Open();
            try
            {
                // Get new ID
                objectId = Guid.NewGuid().ToString().Trim();

                if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
                {
                    objectContent = this.ToXmlString();
                }
                else
                {
                    objectContent = this.ToXmlString(key, iv);
                }

                sqlString = _objectInsertSQL;

                OdbcCommand objectInsertCommand = new OdbcCommand(sqlString, odbcConnection);
                objectInsertCommand.Parameters.AddWithValue("@objectid", objectId);
                // A null name is stored as an empty string. LoadFromDatabase does the same with a
                // null name, so the two calls still match.
                objectInsertCommand.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
                objectInsertCommand.Parameters.AddWithValue("@objectcontentasxml", objectContent ?? string.Empty);
                objectInsertCommand.ExecuteNonQuery();
                objectInsertCommand = null;
            }
            finally
            {
                odbcConnection.Close();
                odbcConnection = null;
            }

            return objectId;
        }
        /// <summary>
        /// Loads the newest unencrypted save for the name, or returns null if none exists.
        /// </summary>
        public static ClassWithSerializers LoadFromDatabase(string connectionString, string objectName)
        {
            return LoadFromDatabase(connectionString, objectName, null, null);
        }
        /// <summary>
        /// Returns null when no row matches. The encryption choice must mirror the save: decryption
        /// runs only when key and iv are both non-empty.
        /// </summary>
        public static ClassWithSerializers LoadFromDatabase(string connectionString, string objectName, string key, string iv)
        {
            string sqlString = string.Empty;
            OdbcConnection odbcConnection = new OdbcConnection(connectionString);
            ClassWithSerializers latestClassInstance = null;
            // The SQL texts are instance fields, so this static method builds a throwaway instance
            // just to read the select statement.
            ClassWithSerializers instanceForReadingSql = new ClassWithSerializers();
            string objectContent = string.Empty;

            sqlString = instanceForReadingSql._objectSelectSQL;

            odbcConnection.Open();
            try
            {
                OdbcCommand odbcCommand = new OdbcCommand();
                odbcCommand.Connection = odbcConnection;
                // Allows the query up to 300 seconds before it times out.
                odbcCommand.CommandTimeout = 300;
                odbcCommand.CommandType = CommandType.Text;
                odbcCommand.CommandText = sqlString;
                odbcCommand.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
                OdbcDataReader rdr = odbcCommand.ExecuteReader();
                // Rows arrive newest first, so both branches break after the first row, and older
                // saves under the same name are never read.
                while (rdr.Read())
                {
                    objectContent = rdr.GetString(0);
                    if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
                    {
                        latestClassInstance = LoadFromXmlString(objectContent);
                        break;
                    }
                    else
                    {
                        latestClassInstance = LoadFromXmlString(objectContent, key, iv);
                        break;
                    }
                }
                rdr.Close();
                odbcCommand = null;
            }
            finally
            {
                odbcConnection.Close();
                odbcConnection = null;
            }

            return latestClassInstance;
        }

        /// <summary>
        /// Deletes every row saved under this name for this object type.
        /// </summary>
        public int DeleteFromDatabase(string connectionString, string objectName)
        {
            return DeleteFromDatabase(connectionString, true, objectName);
        }

        /// <summary>
        /// Returns the number of rows removed, which is 0 when nothing matched. With
        /// identifierIsObjectName true the identifier is matched against ObjectName; otherwise it
        /// is matched against the ObjectId GUID.
        /// </summary>
        public int DeleteFromDatabase(string connectionString, bool identifierIsObjectName, string objectIdentifier)
        {
            string sqlString = string.Empty;
            OdbcConnection odbcConnection = new OdbcConnection(connectionString);
            int recCountAffected = 0;

            odbcConnection.Open();
            try
            {
                if(identifierIsObjectName)
                {
                    sqlString = _objectDeleteSQL;
                }
                else
                {
                    sqlString = _objectDeleteByIdSQL;
                }

                OdbcCommand odbcDeleteCommand = new OdbcCommand(sqlString, odbcConnection);
                // A null identifier is sent as an empty string rather than a database null.
                odbcDeleteCommand.Parameters.AddWithValue("@objectidentifier", objectIdentifier ?? string.Empty);
                recCountAffected = odbcDeleteCommand.ExecuteNonQuery();
                odbcDeleteCommand = null;
            }
            finally
            {
                odbcConnection.Close();
                odbcConnection = null;
            }

            return recCountAffected;
        }
        #endregion

        #region Methods to get properties and field values dynamically

        /// <summary>
        /// Properties come first, then fields, and each block is followed by a CRLF.
        /// </summary>
        public override string ToString()
        {
            StringBuilder resultString = new StringBuilder();
            resultString.Append(this.PropertiesToString());
            resultString.Append("\r\n");
            resultString.Append(this.FieldsToString());
            resultString.Append("\r\n");
            return resultString.ToString();
        }

        /// <summary>
        /// Lists every property, public or not, instance or static, one line each, giving the
        /// accessor modifiers, the full type name and the current value.
        /// </summary>
        public string PropertiesToString()
        {
            StringBuilder resultString = new StringBuilder();
            Type type = this.GetType();

            PropertyInfo[] propertyInfoArray = type
                .GetProperties(BindingFlags.Public
                | BindingFlags.NonPublic
                | BindingFlags.Instance
                | BindingFlags.Static
                | BindingFlags.FlattenHierarchy);

            resultString.Append("Class type:");
            resultString.Append(type.FullName);
            resultString.Append("\r\nClass properties for");
            resultString.Append(type.FullName);
            resultString.Append("\r\n");

            int i = 0;
            int limit = propertyInfoArray.Length - 1;
            for (i = 0; i <= limit; i++)
            {
                PropertyInfo propertyInfoItem = propertyInfoArray[i];
                Object currentValue = null;
                // A getter that throws would otherwise abort the whole dump, so its line shows the
                // placeholder text instead.
                try
                {
                    currentValue = propertyInfoItem.GetValue(this, null);
                }
                catch
                {
                    currentValue = "Unable to retrieve value.";
                }

                // GetGetMethod(true) also returns non-public accessors. A null result means the
                // property has no getter, and the block is skipped.
                if (propertyInfoItem.GetGetMethod(true) != null)
                {
                    resultString.Append(" <");
                    if (propertyInfoItem.GetGetMethod(true).IsPublic)
                    {
                        resultString.Append(" public ");
                    }
                    if (propertyInfoItem.GetGetMethod(true).IsPrivate)
                    {
                        resultString.Append(" private ");
                    }
                    // An accessor that is neither public nor private, such as a protected one, is
                    // labelled internal.
                    if (!propertyInfoItem.GetGetMethod(true).IsPublic && !propertyInfoItem.GetGetMethod(true).IsPrivate)
                    {
                        resultString.Append(" internal ");
                    }
                    if (propertyInfoItem.GetGetMethod(true).IsStatic)
                    {
                        resultString.Append(" static ");
                    }
                    resultString.Append(" get ");
                    resultString.Append("> ");
                }

                if (propertyInfoItem.GetSetMethod(true) != null)
                {
                    resultString.Append(" <");
                    if (propertyInfoItem.GetSetMethod(true).IsPublic)
                    {
                        resultString.Append(" public ");
                    }
                    if (propertyInfoItem.GetSetMethod(true).IsPrivate)
                    {
                        resultString.Append(" private ");
                    }
                    if (!propertyInfoItem.GetSetMethod(true).IsPublic && !propertyInfoItem.GetSetMethod(true).IsPrivate)
                    {
                        resultString.Append(" internal ");
                    }
                    if (propertyInfoItem.GetSetMethod(true).IsStatic)
                    {
                        resultString.Append(" static ");
                    }
                    resultString.Append(" set ");
                    resultString.Append("> ");
                }


                resultString.Append(" ");
                resultString.Append(propertyInfoItem.PropertyType.FullName);
                resultString.Append(" ");
                resultString.Append(propertyInfoItem.Name);
                resultString.Append(": ");

                if (currentValue != null)
                {
                    resultString.Append(currentValue.ToString());
                }
                else
                {
                    resultString.Append("<null value>");
                }

                resultString.Append("  ");

                // For array-typed properties, each element is appended with its index, formatted
                // with thousands separators, so index 1234 prints as 1,234.
                if (propertyInfoItem.PropertyType.IsArray)
                {
                    IList propertyValueAsIList = (IList)propertyInfoItem.GetValue(this, null);
                    for (int j = 0; j < propertyValueAsIList.Count; j++)
                    {
                        resultString.Append("Index ");
                        resultString.Append(j.ToString("#,##0"));
                        resultString.Append(": ");
                        resultString.Append(propertyValueAsIList[j].ToString());
                        resultString.Append("  ");
                    }
                }

                resultString.Append("\r\n");
            }

            return resultString.ToString();
        }

        /// <summary>
        /// Uses the same layout as PropertiesToString but lists fields, so backing fields such as
        /// _strValue and the four SQL texts appear with their values.
        /// </summary>
        public string FieldsToString()
        {
            StringBuilder resultString = new StringBuilder();
            Type type = this.GetType();

            FieldInfo[] fieldInfoArray = type
                .GetFields(BindingFlags.Public
                | BindingFlags.NonPublic
                | BindingFlags.Instance
                | BindingFlags.Static
                | BindingFlags.GetProperty
                | BindingFlags.SetProperty
                | BindingFlags.FlattenHierarchy);

            bool useFieldsToString = false;

            resultString.Append("\r\nClass fields for ");
            resultString.Append(type.FullName);
            resultString.Append("\r\n");

            int i = 0;
            int limit = fieldInfoArray.Length - 1;
            for (i = 0; i <= limit; i++)
            {
                FieldInfo fieldInfoItem = fieldInfoArray[i];
                object fieldValue = fieldInfoItem.GetValue(this);

                if (fieldInfoItem.IsPublic)
                {
                    resultString.Append(" public ");
                }
                if (fieldInfoItem.IsPrivate)
                {
                    resultString.Append(" private ");
                }
                if (!fieldInfoItem.IsPublic && !fieldInfoItem.IsPrivate)
                {
                    resultString.Append(" internal ");
                }
                if (fieldInfoItem.IsStatic)
                {
                    resultString.Append(" static ");
                }
                resultString.Append(" ");
                resultString.Append(fieldInfoItem.FieldType.FullName);
                resultString.Append(" ");
                resultString.Append(fieldInfoItem.Name);
                resultString.Append(": ");

                // For a field whose type has its own public FieldsToString, that method's output
                // replaces the plain ToString text of the value.
                useFieldsToString = UseFieldsToString(fieldInfoItem.FieldType);

                if (fieldValue != null)
                {
                    if (useFieldsToString)
                    {
                        resultString.Append(GetFieldValues(fieldValue));
                    }
                    else
                    {
                        resultString.Append(fieldValue.ToString());
                    }

                }
                else
                {
                    resultString.Append("<null value>");
                }

                resultString.Append("  ");

                // Lists array elements by index in the same way as for array-typed properties.
                if (fieldInfoItem.FieldType.IsArray)
                {
                    IList fieldValueAsIList = (IList)fieldInfoItem.GetValue(this);
                    for (int j = 0; j < fieldValueAsIList.Count; j++)
                    {
                        resultString.Append("Index ");
                        resultString.Append(j.ToString("#,##0"));
                        resultString.Append(": ");
                        resultString.Append(fieldValueAsIList[j].ToString());
                        resultString.Append("  ");
                    }
                }

                resultString.Append("\r\n");
            }

            return resultString.ToString();
        }

        /// <summary>
        /// Returns true only for a type other than this one that has a public method named
        /// FieldsToString. GetMethods with no flags returns public methods only, so a non-public
        /// FieldsToString is ignored.
        /// </summary>
        private bool UseFieldsToString(Type pType)
        {
            bool returnValue = false;

            // We don't want to call the FieldsToString method for the current instance
            if (pType.FullName != this.GetType().FullName)
            {
                MethodInfo[] methods = pType.GetMethods();

                foreach (MethodInfo methodInfoItem in methods)
                {
                    if (methodInfoItem.Name == "FieldsToString")
                    {
                        returnValue = true;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Looks the method up by name and invokes it with no arguments. It is called only after
        /// UseFieldsToString has found a public method with that name.
        /// </summary>
        private string GetFieldValues(object typeInstance)
        {
            Type type = typeInstance.GetType();
            MethodInfo methodInfo = type.GetMethod("FieldsToString");
            object resultValue = methodInfo.Invoke(typeInstance, null);
            return (string)resultValue;
        }
        /// <summary>
        /// The plain serializer behind ToXmlDocument, Copy and the unencrypted save paths. The
        /// StringWriter returns the XML text without touching disk.
        /// </summary>
        public string ToXmlString()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ClassWithSerializers));
            StringWriter stringWriter = new StringWriter();
            xmlSerializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Serializes exactly as ToXmlString() does, then encrypts the whole XML text. The result
        /// can be read back only through LoadFromXmlString with the same key and IV.
        /// </summary>
        public string ToXmlString(string key, string iv)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ClassWithSerializers));
            StringWriter stringWriter = new StringWriter();
            xmlSerializer.Serialize(stringWriter, this);

            // Encrypt using passed key and IV
            IStringEncryptor stringEncryptor = new StringEncryptorAES();
            string sInput = stringWriter.ToString();
            stringEncryptor.Key = key;
            stringEncryptor.IV = iv;
            string sEncrypted = stringEncryptor.Encrypt(sInput);

            return sEncrypted;
        }

        /// <summary>
        /// Parses the serialized text into a DOM, so the document holds the same elements the
        /// serializer writes.
        /// </summary>
        public System.Xml.XmlDocument ToXmlDocument()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(this.ToXmlString());
            return doc;
        }

        /// <summary>
        /// Makes a deep copy by round-tripping through XML, so Class2 is rebuilt rather than
        /// shared. Only state reachable through public read/write properties carries over;
        /// everything else comes from the field initializers.
        /// </summary>
        public ClassWithSerializers Copy()
        {
            // Create a copy of ourself and return it
            string ourXmlString = this.ToXmlString();
            ClassWithSerializers ourCopy = LoadFromXmlString(ourXmlString);
            return ourCopy;
        }
        #endregion
    }
}

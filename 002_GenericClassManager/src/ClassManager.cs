/*
 * Wraps one object of type T and moves it between memory, XML files, XML strings and rows of a
 * SerializedObjects table reached over ODBC, optionally passing the XML through an encryptor set
 * up with caller-supplied key and iv strings. Every persistence path goes through XmlSerializer.
 * The instance methods turn the wrapped object into text with ToXmlString, and the static loaders
 * build a new T with LoadFromXmlString, so the encrypted and plain paths differ only by one
 * Encrypt or Decrypt step. Each save writes a table row tagged with a type name and an object name
 * and returns a fresh GUID id. A load returns the newest matching row, and a delete works by name
 * or by id. The remaining methods use reflection to dump the wrapped object's properties and
 * fields as text.
 */
using System;
using System.Text;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Data.Odbc;
using System.Collections;

namespace GenericClassManager
{
    /// <summary>
    /// Holds a reference to one T instance, fixed at construction; the static members work on the
    /// type alone and never see that instance.
    /// </summary>
    public class ClassManager<T>
    {
        private StringBuilder _msg = new StringBuilder();
        /// <summary>
        /// Set once by the constructor and read by every instance method.
        /// </summary>
        private T _classInstance = default(T);
        /// <summary>
        /// The short name of the wrapped object's runtime type, not of T. For example, a Derived
        /// object wrapped as ClassManager&lt;Base&gt; stores "Derived". Saves and deletes match
        /// rows on this value.
        /// </summary>
        private string _objectType = String.Empty;
        /// <summary>
        /// ODBC uses positional "?" markers, so the parameter names given to AddWithValue are
        /// ignored and only the order of the Add calls must match the column order here.
        /// </summary>
        private string _objectInsertSQL = "insert into SerializedObjects " +
                                                    "(ObjectId, ObjectType, ObjectName, ObjectContentAsXML) " +
                                               "values " +
                                                    "(?, ?, ?, ?)";
        /// <summary>
        /// The short name of T, which the static load filters on.
        /// </summary>
        private static string _objtype = typeof(T).Name;
        /// <summary>
        /// The descending sort plus the early break in LoadFromDatabase make a load return the most
        /// recently dated row when several rows share a name and type.
        /// </summary>
        private static string _objectSelectSQL = "select ObjectContentAsXML from SerializedObjects where ObjectName = ? and ObjectType = ? order by SavedDate desc";
        /// <summary>
        /// Removes every row with that name and type, not just the newest one.
        /// </summary>
        private static string _objectDeleteSQL = "delete from SerializedObjects where ObjectName = ? and  ObjectType = ?";
        private static string _objectDeleteByIdSQL = "delete from SerializedObjects where ObjectId = ? and  ObjectType = ?";

        /// <summary>
        /// A null classInstance throws here at GetType().
        /// </summary>
        public ClassManager(T classInstance)
        {
            _classInstance = classInstance;
            this._objectType = classInstance.GetType().Name;
        }

        /// <summary>
        /// Creates or overwrites the file at filePath; the serializer sees the object through
        /// typeof(T), so T needs a public parameterless constructor.
        /// </summary>
        public void SaveToXmlFile(string filePath)
        {
            //Create an XmlSerializer object and specify the type of object to be serialized
            XmlSerializer mySerializer = new XmlSerializer(typeof(T));

            //To write to a file, create a StreamWriter object
            TextWriter myWriter = new StreamWriter(filePath);
            try
            {
                mySerializer.Serialize(myWriter, _classInstance);
            }
            finally
            {
                // Closing in finally releases the file handle even when serialization throws.
                myWriter.Close();
            }
        }

        /// <summary>
        /// Builds a new T from a plain XML file written by the one-argument SaveToXmlFile; the
        /// reader is closed whether or not deserialization succeeds.
        /// </summary>
        public static T LoadFromXmlFile(string filePath)
        {
            //Create an XmlSerializer object and specify the type of object to be deserialized
            XmlSerializer mySerializer = new XmlSerializer(typeof(T));
            //To read from a file, create a StreamReader object
            TextReader myReader = new StreamReader(filePath);
            try
            {
                //Deserialize the object
                T myObject = (T)mySerializer.Deserialize(myReader);

                return myObject;
            }
            finally
            {
                myReader.Close();
            }
        }

        /// <summary>
        /// This is the shared decoding step behind the file, database and Copy paths; malformed XML
        /// surfaces as an exception from Deserialize.
        /// </summary>
        public static T LoadFromXmlString(string xmlString)
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            StringReader stringReader = new StringReader(xmlString);
            T returnType = (T)ser.Deserialize(stringReader);
            stringReader.Close();
            return returnType;
        }

        /// <summary>
        /// Writes the encrypted text from ToXmlString(key, iv) instead of raw XML, so only the
        /// three-argument LoadFromXmlFile with the same key and iv can read it back.
        /// </summary>
        public void SaveToXmlFile(string filePath, string key, string iv)
        {
            string xmlStrEnc = this.ToXmlString(key, iv);
            System.IO.File.WriteAllText(filePath, xmlStrEnc);
        }

        /// <summary>
        /// Reads the whole file as text and hands it to the decrypting string loader.
        /// </summary>
        public static T LoadFromXmlFile(string filePath, string key, string iv)
        {
            T customObject;
            string xmlStrEnc = System.IO.File.ReadAllText(filePath);
            customObject = ClassManager<T>.LoadFromXmlString(xmlStrEnc, key, iv);

            return customObject;
        }

        /// <summary>
        /// Undoes ToXmlString(key, iv): the encryptor gets the same key and iv, and its decrypted
        /// output is then parsed as plain XML.
        /// </summary>
        public static T LoadFromXmlString(string encryptedXmlString, string key, string iv)
        {
            EncryptionObjects.IStringEncryptor se = new EncryptionObjects.StringEncryptorAES();
            se.Key = key;
            se.IV = iv;
            T customObject;
            string xmlStr = se.Decrypt(encryptedXmlString);

            customObject = ClassManager<T>.LoadFromXmlString(xmlStr);

            return customObject;
        }

        /// <summary>
        /// Stores plain XML, because the null key and iv send the four-argument overload down its
        /// unencrypted branch.
        /// </summary>
        public string SaveToDatabase(string connectionString, string objectName)
        {
            return this.SaveToDatabase(connectionString, objectName, null, null);
        }

        /// <summary>
        /// Returns the GUID string written as ObjectId, which the caller can later pass to
        /// DeleteFromDatabase with identifierIsObjectName set to false.
        /// </summary>
        public string SaveToDatabase(string connectionString, string objectName, string key, string iv)
        {
            string insSql = String.Empty;
            OdbcConnection dbConn = new OdbcConnection(connectionString);
            string objectId = string.Empty;
            string xmlText = string.Empty;
            // Open sits outside the try, so a failed open throws before there is anything to
            // close.
            dbConn.Open();
            try
            {
                objectId = System.Guid.NewGuid().ToString().Trim();

                // Encryption is used only when both key and iv are non-empty; if either is
                // missing, plain XML is stored silently.
                if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(iv))
                {
                    xmlText = this.ToXmlString();
                }
                else
                {
                    xmlText = this.ToXmlString(key, iv);
                }

                insSql = this._objectInsertSQL;
                OdbcCommand cmd = new OdbcCommand(insSql, dbConn);
                // Parameters are added in the same order as the four markers in the insert
                // statement.
                cmd.Parameters.AddWithValue("@objectid", objectId);
                // Null values are replaced with empty strings before they are bound.
                cmd.Parameters.AddWithValue("@objecttype", this._objectType ?? string.Empty);
                cmd.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
                cmd.Parameters.AddWithValue("@objectcontentasxml", xmlText ?? string.Empty);
                cmd.ExecuteNonQuery();
                cmd = null;
            }
            finally
            {
                dbConn.Close();
                dbConn = null;
            }

            return objectId;
        }

        /// <summary>
        /// Reads plain XML rows, matching the plain SaveToDatabase overload.
        /// </summary>
        public static T LoadFromDatabase(string connectionString, string objectName)
        {
            return ClassManager<T>.LoadFromDatabase(connectionString, objectName, null, null);
        }

        /// <summary>
        /// Returns default(T) when no row matches. Rows are matched on typeof(T).Name, while saves
        /// record the runtime type name, so the two agree only when the saved object's runtime type
        /// is exactly T.
        /// </summary>
        public static T LoadFromDatabase(string connectionString, string objectName, string key, string iv)
        {
            string selSql = String.Empty;
            OdbcConnection dbConn = new OdbcConnection(connectionString);
            T returnObject = default(T);
            string xmlText = string.Empty;

            selSql = ClassManager<T>._objectSelectSQL;
            dbConn.Open();
            try
            {
                OdbcCommand cmd = new OdbcCommand();
                cmd.Connection = dbConn;
                // Allows the query up to 300 seconds before the driver times out.
                cmd.CommandTimeout = 300;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = selSql;
                // These two parameters follow the order name, then type, used by the select
                // statement's markers.
                cmd.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
                cmd.Parameters.AddWithValue("@objecttype", ClassManager<T>._objtype ?? string.Empty);

                OdbcDataReader dbReader = cmd.ExecuteReader();

                // Only the first row read is used; the break inside each branch stops after one
                // row, which is the newest because of the sort order.
                while (dbReader.Read())
                {
                    xmlText = dbReader.GetString(0);

                    // The key and iv must match the ones used at save time; a plain row read with
                    // a key, or an encrypted row read without one, fails when the text is parsed
                    // or decrypted.
                    if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(iv))
                    {
                        returnObject = ClassManager<T>.LoadFromXmlString(xmlText);
                        break;
                    }
                    else
                    {
                        returnObject = ClassManager<T>.LoadFromXmlString(xmlText, key, iv);
                        break;
                    }
                }
                dbReader.Close();
                cmd = null;
            }
            finally
            {
                dbConn.Close();
                dbConn = null;
            }

            return returnObject;
        }

        /// <summary>
        /// Deletes by object name, passing true for identifierIsObjectName.
        /// </summary>
        public int DeleteFromDatabase(string connectionString, string objectName)
        {
            return this.DeleteFromDatabase(connectionString, true, objectName);
        }

        /// <summary>
        /// Returns the number of rows removed, which is 0 when nothing matched. The type filter
        /// uses this instance's runtime type name, as saves do.
        /// </summary>
        public int DeleteFromDatabase(string connectionString, bool identifierIsObjectName, string objectIdentifier)
        {
            string delSql = String.Empty;
            OdbcConnection dbConn = new OdbcConnection(connectionString);
            int returnValue = 0;

            dbConn.Open();
            try
            {
                // Both delete statements take the identifier first and the type second, so one
                // pair of parameters serves either choice.
                if (identifierIsObjectName)
                {
                    delSql = ClassManager<T>._objectDeleteSQL;
                }
                else
                {
                    delSql = ClassManager<T>._objectDeleteByIdSQL;
                }
                OdbcCommand cmd = new OdbcCommand(delSql, dbConn);
                cmd.Parameters.AddWithValue("@objectidentifier", objectIdentifier ?? string.Empty);
                cmd.Parameters.AddWithValue("@objecttype", this._objectType ?? string.Empty);
                returnValue = cmd.ExecuteNonQuery();
                cmd = null;
            }
            finally
            {
                dbConn.Close();
                dbConn = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Concatenates the property dump and the field dump, each followed by CRLF.
        /// </summary>
        public override string ToString()
        {
            StringBuilder returnVal = new StringBuilder();

            returnVal.Append(this.PropertiesToString());
            returnVal.Append("\r\n");
            returnVal.Append(this.FieldsToString());
            returnVal.Append("\r\n");

            return returnVal.ToString();
        }

        /// <summary>
        /// Lists every property of the runtime type, public or not, static or instance. Each line
        /// shows the accessor modifiers, the property type, the name and the current value.
        /// </summary>
        public string PropertiesToString()
        {
            StringBuilder returnVal = new StringBuilder();

            // Get the type of the class that was passed in, and all properties:
            System.Type type = _classInstance.GetType();
            PropertyInfo[] propInfo = type.GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);

            returnVal.Append("Class type:");
            returnVal.Append(type.FullName);
            returnVal.Append("\r\nClass properties for");
            returnVal.Append(type.FullName);
            returnVal.Append("\r\n");

            // Iterates over all indices; an empty property array produces only the header.
            for (int i = 0; i <= propInfo.Length - 1; i++)
            {
                PropertyInfo pInfo = propInfo[i];
                object objValue = null;

                try
                {
                    // Try to get the value of the given property.
                    objValue = pInfo.GetValue(_classInstance, null);
                }
                catch
                {
                    // Some types of properties can't be retrieved, such as
                    // if the given property is an index parameter.
                    objValue = "Unable to retrieve value.";
                }

                // Each accessor is labelled separately. For example, a property with a public get
                // and a private set prints "< public  get > < private  set >".
                if ((pInfo.GetGetMethod(true) != null))
                {
                    returnVal.Append(" <");
                    if (pInfo.GetGetMethod(true).IsPublic)
                    {
                        returnVal.Append(" public ");
                    }
                    if (pInfo.GetGetMethod(true).IsPrivate)
                    {
                        returnVal.Append(" private ");
                    }
                    // Any accessor that is neither public nor private, including protected ones,
                    // is labelled internal.
                    if (!pInfo.GetGetMethod(true).IsPublic && !pInfo.GetGetMethod(true).IsPrivate)
                    {
                        returnVal.Append(" internal ");
                    }
                    if (pInfo.GetGetMethod(true).IsStatic)
                    {
                        returnVal.Append(" static ");
                    }
                    returnVal.Append(" get ");
                    returnVal.Append("> ");
                }

                if ((pInfo.GetSetMethod(true) != null))
                {
                    returnVal.Append(" <");
                    if (pInfo.GetSetMethod(true).IsPublic)
                    {
                        returnVal.Append(" public ");
                    }
                    if (pInfo.GetSetMethod(true).IsPrivate)
                    {
                        returnVal.Append(" private ");
                    }
                    if (!(pInfo.GetSetMethod(true).IsPublic) && !(pInfo.GetSetMethod(true).IsPrivate))
                    {
                        returnVal.Append(" internal ");
                    }
                    if (pInfo.GetSetMethod(true).IsStatic)
                    {
                        returnVal.Append(" static ");
                    }
                    returnVal.Append(" set ");
                    returnVal.Append("> ");
                }

                returnVal.Append(" ");
                returnVal.Append(pInfo.PropertyType.FullName);
                returnVal.Append(" ");
                returnVal.Append(pInfo.Name);
                returnVal.Append(": ");

                if ((objValue != null))
                {
                    returnVal.Append(objValue.ToString());
                }
                else
                {
                    returnVal.Append("<null value>");
                }

                returnVal.Append("  ");

                // For arrays, the value's own ToString normally gives just the type name, so the
                // elements are listed after it. The index is formatted with "#,##0", so element
                // 1234 prints as "Index 1,234".
                if (pInfo.PropertyType.IsArray && objValue != null)
                {
                    IList listObj = (IList)pInfo.GetValue(_classInstance, null);
                    for (int idx = 0; idx < listObj.Count; idx++)
                    {
                        returnVal.Append("Index ");
                        returnVal.Append(idx.ToString("#,##0"));
                        returnVal.Append(": ");
                        returnVal.Append(listObj[idx] ?? "<null value>");
                        returnVal.Append("  ");
                    }
                }

                returnVal.Append("\r\n");
            }

            return returnVal.ToString();
        }

        /// <summary>
        /// Lists every field the same way, but a field whose value's type exposes its own
        /// FieldsToString method is expanded through that method instead of its ToString.
        /// </summary>
        public string FieldsToString()
        {
            StringBuilder returnVal = new StringBuilder();

            // Get the type of the class that was passed in, and all fields:
            System.Type type = _classInstance.GetType();
            FieldInfo[] fieldInfo = type.GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty);

            bool useFieldsToString = false;

            returnVal.Append("\r\nClass fields for ");
            returnVal.Append(type.FullName);
            returnVal.Append("\r\n");

            for (int i = 0; i <= fieldInfo.Length - 1; i++)
            {
                FieldInfo fldInfo = fieldInfo[i];
                // Unlike property reads, field reads are not wrapped in a try, so an exception
                // here ends the whole dump.
                object val = fldInfo.GetValue(_classInstance);

                if (fldInfo.IsPublic)
                {
                    returnVal.Append(" public ");
                }
                if (fldInfo.IsPrivate)
                {
                    returnVal.Append(" private ");
                }
                if (!(fldInfo.IsPublic) && !(fldInfo.IsPrivate))
                {
                    returnVal.Append(" internal ");
                }
                if (fldInfo.IsStatic)
                {
                    returnVal.Append(" static ");
                }
                returnVal.Append(" ");
                returnVal.Append(fldInfo.FieldType.FullName);
                returnVal.Append(" ");
                returnVal.Append(fldInfo.Name);
                returnVal.Append(": ");

                // The check uses the declared field type, while GetFieldValues later looks up the
                // method on the value's runtime type.
                useFieldsToString = UseFieldsToString(fldInfo.FieldType);

                if ((val != null))
                {
                    if (useFieldsToString)
                    {
                        returnVal.Append(this.GetFieldValues(val));
                    }
                    else
                    {
                        returnVal.Append(val.ToString());
                    }
                }
                else
                {
                    returnVal.Append("<null value>");
                }

                returnVal.Append("  ");

                if (fldInfo.FieldType.IsArray && val != null)
                {
                    IList listObj = (IList)fldInfo.GetValue(_classInstance);
                    for (int idx = 0; idx < listObj.Count; idx++)
                    {
                        returnVal.Append("Index ");
                        returnVal.Append(idx.ToString("#,##0"));
                        returnVal.Append(": ");
                        returnVal.Append(listObj[idx] ?? "<null value>");
                        returnVal.Append("  ");
                    }
                }

                returnVal.Append("\r\n");
            }

            return returnVal.ToString();
        }

        /// <summary>
        /// Returns true only when the type's full name differs from the wrapped object's type and
        /// one of its public methods is named FieldsToString. A field typed like the inspected
        /// object therefore prints through plain ToString.
        /// </summary>
        private bool UseFieldsToString(System.Type pType)
        {
            bool useFieldsToString = false;

            if (pType.FullName != this._classInstance.GetType().FullName)
            {
                // Check to see if the type has the FieldsToString method defined...:
                MethodInfo[] mi = pType.GetMethods();

                foreach (MethodInfo mti in mi)
                {
                    if (mti.Name == "FieldsToString")
                    {
                        useFieldsToString = true;
                        break;
                    }
                }
            }

            return useFieldsToString;
        }

        /// <summary>
        /// Calls the value's public FieldsToString with no arguments and returns its string result;
        /// this is how nested objects with their own dump routine get expanded.
        /// </summary>
        private string GetFieldValues(object typeInstance)
        {
            System.Type type = typeInstance.GetType();
            MethodInfo methodInfo = type.GetMethod("FieldsToString");
            object methodResult = methodInfo.Invoke(typeInstance, null);
            return (string)methodResult;
        }

        /// <summary>
        /// Serializing into a StringWriter produces an XML declaration that names utf-16 as the
        /// encoding, and this is the text every other save path starts from.
        /// </summary>
        public string ToXmlString()
        {
            StringWriter stringWriter;
            XmlSerializer xmlSerializer;
            stringWriter = new StringWriter();
            xmlSerializer = new XmlSerializer(typeof(T));

            xmlSerializer.Serialize(stringWriter, _classInstance);

            return stringWriter.ToString();
        }

        /// <summary>
        /// Encrypts the full plain XML text; the format of the result is set by the encryptor, not
        /// by this class.
        /// </summary>
        public string ToXmlString(string key, string iv)
        {

            EncryptionObjects.IStringEncryptor se = new EncryptionObjects.StringEncryptorAES();
            string xmlString = this.ToXmlString();

            se.Key = key;
            se.IV = iv;

            string encryptedXmlString = se.Encrypt(xmlString);

            return encryptedXmlString;
        }

        /// <summary>
        /// Re-parses the serialized text into a DOM; the utf-16 declaration is accepted because
        /// LoadXml reads from a string.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            XmlDocument xmlDocument = new XmlDocument();

            xmlDocument.LoadXml(this.ToXmlString());

            return xmlDocument;
        }

        /// <summary>
        /// Makes a deep copy by an XML round trip. Only state that XmlSerializer writes, such as
        /// public read/write properties and public fields, carries over; everything else takes the
        /// value the parameterless constructor gives it.
        /// </summary>
        public T Copy()
        {
            string xmlString = this.ToXmlString();
            T customObject = ClassManager<T>.LoadFromXmlString(xmlString);
            return customObject;
        }
    }
}

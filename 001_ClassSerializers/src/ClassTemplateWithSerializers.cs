#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using System.Data.Odbc;

using EncryptionObjects;

using System.Data.OleDb;

#endregion

namespace ClassSerializers
{
	/// <summary>
	/// This class is a template that can be cut
	/// and paste when creating new classes, and
	/// modified as needed.
	/// </summary>
	public class ClassTemplateWithSerializers
	{
		// SQL code to select, insert, and delete serialized objects
		// to and from a database table.
		private string _objectSelectSQL = "select ObjectContentAsXML from SerializedObjects where ObjectName = '<objectname>' and ObjectType = 'ClassTemplateWithSerializers' order by SavedDate desc";
		private string _objectInsertSQL = "insert into SerializedObjects (ObjectId, ObjectType, ObjectName, ObjectContentAsXML) values ('<objectid>', 'ClassTemplateWithSerializers', '<objectname>', '<objectcontentasxml>')";
		private string _objectDeleteSQL = "delete from SerializedObjects where ObjectName = '<objectname>' and  ObjectType = 'ClassTemplateWithSerializers'";
		private string _objectDeleteByIdSQL = "delete from SerializedObjects where ObjectId = '<objectid>' and  ObjectType = 'ClassTemplateWithSerializers'";

		
		
		/// <summary>
		/// Parameterless constructor
		/// </summary>
		public ClassTemplateWithSerializers()
		{
		}

		
		/// <summary>
		/// Save a ClassTemplateWithSerializers as an XML file.
		/// </summary>
		/// <param name="filePath">Path for the XML file to be saved.</param>
		public void SaveToXmlFile
		(
			string filePath
		)
		{
			// XmlSerializer writes only public read/write properties and public fields, so private
			// state such as the SQL strings is never saved.
			XmlSerializer serializer = new XmlSerializer(typeof(ClassTemplateWithSerializers));
			// StreamWriter creates the file or overwrites an existing one.
			TextWriter writer = new StreamWriter(filePath);
			try
			{
				serializer.Serialize(writer, this);
			}
			finally
			{
				writer.Close();
			}
		}

		
		/// <summary>
		/// Load a ClassTemplateWithSerializers from an XML file.
		/// </summary>
		/// <param name="filePath">Path for the XML to load into the object.</param>
		/// <returns>A ClassTemplateWithSerializers object.</returns>
		public static ClassTemplateWithSerializers LoadFromXmlFile
		(
			string filePath
		)
		{
			ClassTemplateWithSerializers objClassTemplateWithSerializers;
			XmlSerializer serializer = new XmlSerializer(typeof(ClassTemplateWithSerializers));
			TextReader reader = new StreamReader(filePath);
			try
			{
				objClassTemplateWithSerializers = (ClassTemplateWithSerializers)serializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}
			return objClassTemplateWithSerializers;
		}
		
		
		/// <summary>
		/// Create a ClassTemplateWithSerializers from an XML string.
		/// This method assumes the XML string is not encrypted.
		/// </summary>
		/// <param name="xmlString">XML string to convert.</param>
		/// <returns>A ClassTemplateWithSerializers object.</returns>
		public static ClassTemplateWithSerializers LoadFromXmlString
		(
			string xmlString
		)
		{
			ClassTemplateWithSerializers objClassTemplateWithSerializers;
			XmlSerializer serializer = new XmlSerializer(typeof(ClassTemplateWithSerializers));
			StringReader reader = new StringReader(xmlString);
			objClassTemplateWithSerializers = (ClassTemplateWithSerializers)serializer.Deserialize(reader);
			reader.Close();
			return objClassTemplateWithSerializers;
		}
		
		
		/// <summary>
		/// Save a ClassTemplateWithSerializers as an XML file.
		/// </summary>
		/// <param name="filePath">Path for the XML file to be saved.</param>
		/// <param name="key">AES key to encrypt the Xml string.</param>
		/// <param name="iv">AES initialization vector to help encrypt the Xml string.</param>
		public void SaveToXmlFile
		(
			string filePath,
			string key,
			string iv
		)
		{
			// The encrypted text is written in place of XML, so this file can be read only through
			// the key and iv overload of LoadFromXmlFile.
			string Xml = ToXmlString(key, iv);
			System.IO.File.WriteAllText(filePath, Xml);
		}

		
		/// <summary>
		/// Load a ClassTemplateWithSerializers from an XML file.
		/// </summary>
		/// <param name="filePath">Path for the Xml file to load into the object.</param>
		/// <param name="key">AES key to decrypt the Xml string.</param>
		/// <param name="iv">AES initialization vector to help decrypt the Xml string.</param>
		/// <returns>A ClassTemplateWithSerializers object.</returns>
		public static ClassTemplateWithSerializers LoadFromXmlFile
		(
			string filePath,
			string key,
			string iv
		)
		{
			ClassTemplateWithSerializers objClassTemplateWithSerializers;
			string fileText = System.IO.File.ReadAllText(filePath);
			objClassTemplateWithSerializers = ClassTemplateWithSerializers.LoadFromXmlString(fileText, key, iv);
			return objClassTemplateWithSerializers;
		}
		
		
		/// <summary>
		/// Create a ClassTemplateWithSerializers from an encrypted XML string.
		/// </summary>
		/// <param name="encryptedXmlString">XML string to convert to a ClassTemplateWithSerializers.</param>
        /// <param name="key">AES key to decrypt the Xml string.</param>
        /// <param name="iv">AES initialization vector to help decrypt the Xml string.</param>
		/// <returns>A ClassTemplateWithSerializers object.</returns>
		public static ClassTemplateWithSerializers LoadFromXmlString
		(
			string encryptedXmlString,
			string key,
			string iv
		)
		{
			EncryptionObjects.IStringEncryptor encryptor = new EncryptionObjects.StringEncryptorAES();
			encryptor.Key = key;
			encryptor.IV = iv;
			ClassTemplateWithSerializers objClassTemplateWithSerializers;
			// Decryption runs before parsing, so a wrong key or iv fails here or produces text the
			// serializer rejects.
			string xmlString = encryptor.Decrypt(encryptedXmlString);
			objClassTemplateWithSerializers = ClassTemplateWithSerializers.LoadFromXmlString(xmlString);
			return objClassTemplateWithSerializers;
		}
		
		
		/// <summary>
		/// Save a ClassTemplateWithSerializers as a unencrypted Xml string in
		/// the SerializedObjects table in a specified database.
		/// </summary>
		/// <param name="connectionString">Connection string to select the data and retrieve the keys.</param>
		/// <param name="objectName">Name for the object instance being saved.</param>
		/// <returns>The unique ObjectId for this database record.</returns>
		public string SaveToDatabase
		(
			string connectionString,
			string objectName
		)
		{
			// Passing null for key and iv selects the unencrypted branch in the four-argument
			// overload.
			return SaveToDatabase(connectionString, objectName, null, null);
		}
		
		
		/// <summary>
		/// Save a ClassTemplateWithSerializers as an encrypted Xml string in
		/// the SerializedObjects table in a specified database.
		/// </summary>
		/// <param name="connectionString">Connection string to select the data and retrieve the keys.</param>
		/// <param name="objectName">Name for the object instance being saved.</param>
        /// <param name="key">AES key to encrypt the Xml string.</param>
        /// <param name="iv">AES initialization vector to help encrypt the Xml string.</param>
		/// <returns>The unique ObjectId for this database record.</returns>
		public string SaveToDatabase
		(
			string connectionString,
			string objectName,
			string key,
			string iv
		)
		{
			// Create a string for the query
			string objectInsert = string.Empty;
			
			// Create a query and a connection
			OdbcConnection odbcConnection = new OdbcConnection(connectionString);
			OdbcCommand odbcCommand;
			string objectId = string.Empty;
			string objectContents = string.Empty;

			// Open the connection to the database
			odbcConnection.Open();
			try
			{
				// Create keys for the query parameters
				objectId = Guid.NewGuid().ToString().Trim();
			
				// Convert the ClassTemplateWithSerializers to an XML string
				if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
				{
					objectContents = ToXmlString();
				}
				else
				{
					objectContents = ToXmlString(key, iv);
				}
			
				// Replace the placeholders with query parameters
				objectInsert = _objectInsertSQL
					.Replace("'<objectid>'", "?")
					.Replace("'<objectname>'", "?")
					.Replace("'<objectcontentasxml>'", "?");

				// Create an odbcCommand
				odbcCommand = new OdbcCommand(objectInsert, odbcConnection);
				// The parameter names are only labels; ODBC ignores them and matches by the order in
				// which parameters are added.
				odbcCommand.Parameters.AddWithValue("@objectid", objectId);
				// A null name is stored as an empty string. LoadFromDatabase and DeleteFromDatabase
				// make the same substitution, so a null name written here can be found or deleted
				// again with null.
				odbcCommand.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
				odbcCommand.Parameters.AddWithValue("@objectcontentasxml", objectContents);
				odbcCommand.ExecuteNonQuery();
				odbcCommand	= null;
			}
			finally
			{
				// Close and dispose of the database connection
				odbcConnection.Close();
				odbcConnection = null;
			}
			
			// Return the unique objId
			return objectId;
		}
		
		
		/// <summary>
		/// Load a ClassTemplateWithSerializers from a un-encrypted XML string
		/// stored in the SerializedObjects table in a specified database.
		/// </summary>
		/// <param name="connectionString">Connection string to select the data.</param>
		/// <param name="objectName">Name of the object instance to load.</param>
		/// <returns>A ClassTemplateWithSerializers object instance.</returns>
		public static ClassTemplateWithSerializers LoadFromDatabase
		(
			string connectionString,
			string objectName
		)
		{
			// Passing null for key and iv makes every matched row be read as plain XML.
			return LoadFromDatabase(connectionString, objectName, null, null);
		}
		

		/// <summary>
		/// Load a ClassTemplateWithSerializers from a encrypted XML string
		/// stored in the SerializedObjects table in a specified database.
		/// </summary>
		/// <param name="connectionString">Connection string to select the data.</param>
		/// <param name="objectName">Name of the object instance to load.</param>
        /// <param name="key">AES key to decrypt the Xml string.</param>
        /// <param name="iv">AES initialization vector to help decrypt the Xml string.</param>
		/// <returns>A ClassTemplateWithSerializers object instance.</returns>
		public static ClassTemplateWithSerializers LoadFromDatabase
		(
			string connectionString,
			string objectName,
			string key,
			string iv
		)
		{
			// Create a string for the query
			string objectSelect = string.Empty;
			
			// Create an object instance and an odbc connection
			OdbcConnection odbcConnection = new OdbcConnection(connectionString);
			ClassTemplateWithSerializers returnedObject = null;
			
			// Create an instance of this class so the necessary query
			// text is available through intellisense.
			ClassTemplateWithSerializers refObject = new ClassTemplateWithSerializers();
			string datastoreObjectContents = string.Empty;

			// Only the quoted placeholder is swapped for an ODBC "?" marker, so the name is bound
			// as a parameter and never spliced into the SQL. The string must match the placeholder
			// text in _objectSelectSQL exactly, quotes included, or the literal placeholder stays
			// in the query.
			objectSelect = refObject._objectSelectSQL
				.Replace("'<objectname>'", "?");

			// Open the connection and execute the query
			odbcConnection.Open();
			try
			{
				OdbcCommand odbcCommand = new OdbcCommand();
				odbcCommand.Connection = odbcConnection;
				// The timeout is in seconds, so 300 allows five minutes for the query.
				odbcCommand.CommandTimeout = 300;
				odbcCommand.CommandType = CommandType.Text;
				odbcCommand.CommandText = objectSelect;
				odbcCommand.Parameters.AddWithValue("@objectname", objectName ?? string.Empty);
				OdbcDataReader objReader = odbcCommand.ExecuteReader();

				// Use the first record that is retrieved.
				while(objReader.Read())
				{
					datastoreObjectContents = objReader.GetString(0);
					// Whether to decrypt is decided by the caller's key and iv, not by the stored row.
					// Loading an encrypted row without a key, or a plain row with one, fails inside
					// deserialization or decryption.
					if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
					{
						returnedObject = ClassTemplateWithSerializers.LoadFromXmlString(datastoreObjectContents);
					}
					else
					{
						returnedObject = ClassTemplateWithSerializers.LoadFromXmlString(datastoreObjectContents, key, iv);
					}
					break;
				}
				objReader.Close();
				odbcCommand = null;
			}
			finally
			{
				// Close the connection and release the resources
				odbcConnection.Close();
				odbcConnection = null;
			}
			
			return returnedObject;
		}
		
		
		/// <summary>
		/// Delete a ClassTemplateWithSerializers object
		/// instance from the SerializedObjects table
		/// in the specified database.
		/// </summary>
		/// <param name="connectionString">Connection string to select the data.</param>
		/// <param name="objectName">Name of the object instance to delete.</param>
		/// <returns>Returns the count of records that are deleted</returns>
		public int DeleteFromDatabase(
			string connectionString,
			string objectName
		)
		{
			// Passing true makes the identifier be treated as an object name, not an ObjectId.
			return DeleteFromDatabase(connectionString, true, objectName);
		}
		
		
		/// <summary>
		/// Delete a ClassTemplateWithSerializers object
		/// instance from the SerializedObjects table
		/// in the specified database.
		/// </summary>
		/// <param name="connectionString">Connection string to select the data.</param>
		/// <param name="identifierIsObjectName">If true, objectIdentifier contains an instance name.  If false, it contains an objectId.</param>
        /// <param name="objectIdentifier">Name or id of the object instance to delete.</param>
		/// <returns>Returns the count of records that are deleted</returns>
		public int DeleteFromDatabase(
			string connectionString, bool identifierIsObjectName,
			string objectIdentifier
		)
		{
			// Create a string for the query
			string objectDelete = string.Empty;
			
			// Create an odbc connection
			OdbcConnection odbcConnection = new OdbcConnection(connectionString);
			int returnedValue = 0;

			// Open the connection and execute the query
			odbcConnection.Open();
			try
			{
				// Replace the placeholder with a query parameter
				if(identifierIsObjectName)
				{
					objectDelete = _objectDeleteSQL
						.Replace("'<objectname>'", "?");
				}
				else
				{
					objectDelete = _objectDeleteByIdSQL
						.Replace("'<objectid>'", "?");
				}

				OdbcCommand odbcCommand = new OdbcCommand(objectDelete, odbcConnection);
				// Both delete statements have exactly one marker after substitution, so one positional
				// parameter serves either branch.
				odbcCommand.Parameters.AddWithValue("@objectidentifier", objectIdentifier ?? string.Empty);
				// The return value is the number of rows removed. Deleting by name can remove several
				// saves, and a name that matches nothing returns 0.
				returnedValue = odbcCommand.ExecuteNonQuery();
				odbcCommand = null;
			}
			finally
			{
				// Close the connection and release the resources
				odbcConnection.Close();
				odbcConnection = null;
			}
			return returnedValue;
		}

		
		/// <summary>
		/// Overrides ToString method to get properties and fields for
		/// debugging and error reports.
		/// </summary>
		public override string ToString()
		{
			// Create a string builder to receive the results
			StringBuilder sb = new StringBuilder();
			
			// Build a string of all the propeties in this class
			sb.Append(this.PropertiesToString());
			
			// The properties and fields blocks are separated by a blank line so a report reads as
			// two sections.
			sb.Append("\r\n");

			// Build a string of all the fields in this class
			sb.Append(this.FieldsToString());
			sb.Append("\r\n");
			
			// Return the completed string
			return sb.ToString();
		}

		
		/// <summary>
		/// PropertiesToString uses reflection to create a string
		/// containing properties of this class and their values.
		/// </summary>
		public string PropertiesToString()
		{
			
			// Create a string builder to receive the results
			StringBuilder sb = new StringBuilder();

			// Use reflection to get the properties of this object
			// <remarks>
			// Type is a class in the System namespace.  The instance
			// returned by .GetType() can be queried for detailed information
			// about the class at runtime.
			// </remarks>
			Type objExampleType = this.GetType();
			
			// <remarks>
			// PropertyInfo is in the system.reflection namespace.  Instances
			// can be used to get information about the properties of an object
			// </remarks>
			PropertyInfo[] objPropertyInfoArray = objExampleType.GetProperties(
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			sb.Append("Class type:");
			sb.Append(objExampleType.FullName);
			sb.Append("\r\nClass properties for");
			sb.Append(objExampleType.FullName);
			sb.Append("\r\n");
			
			// Loop through the properties in this class and get the name, value, and type

			for(int i = 0; i <= objPropertyInfoArray.Length - 1; i++)
			{
				// Get the next property to interrogate
				PropertyInfo objPropertyInfo = objPropertyInfoArray[i];
				object objPropertyValue = null;

				// Get the value of this property. Trap any exceptions,
				// in case the property requires and index.
				try
				{
					objPropertyValue = objPropertyInfo.GetValue(this, null);
				}
				catch
				{
					objPropertyValue = "Unable to retrieve value.";
				}

				// A property can lack a getter or a setter, so each accessor is checked for null
				// before its modifiers are read. Anything neither public nor private, such as
				// protected, is printed as internal.
				if(objPropertyInfo.GetGetMethod(true) != null)
				{
					sb.Append(" <");
					if(objPropertyInfo.GetGetMethod(true).IsPublic)
						sb.Append(" public ");
					if(objPropertyInfo.GetGetMethod(true).IsPrivate)
						sb.Append(" private ");
					if(!objPropertyInfo.GetGetMethod(true).IsPublic
						&& !objPropertyInfo.GetGetMethod(true).IsPrivate)
						sb.Append(" internal ");
					if(objPropertyInfo.GetGetMethod(true).IsStatic)
						sb.Append(" static ");
					sb.Append(" get ");
					sb.Append("> ");
				} 
					
				if(objPropertyInfo.GetSetMethod(true) != null)
				{
					sb.Append(" <");
					if(objPropertyInfo.GetSetMethod(true).IsPublic)
						sb.Append(" public ");
					if(objPropertyInfo.GetSetMethod(true).IsPrivate)
						sb.Append(" private ");
					if(!objPropertyInfo.GetSetMethod(true).IsPublic
						&& !objPropertyInfo.GetSetMethod(true).IsPrivate)
						sb.Append(" internal ");
					if(objPropertyInfo.GetSetMethod(true).IsStatic)
						sb.Append(" static ");
					sb.Append(" set ");
					sb.Append("> ");
				}
					
				// Build a string describing the property
				sb.Append(" ");
				sb.Append(objPropertyInfo.PropertyType.FullName);
				sb.Append(" ");
				sb.Append(objPropertyInfo.Name);
				sb.Append(": ");

				if(objPropertyValue != null)
				{
					// Add the value to the string
					sb.Append( objPropertyValue.ToString() );
					
				}
				else
				{
					sb.Append("<null value>");
				}
				sb.Append("  ");

				// Array elements are listed after the array's own ToString, which only shows the
				// type name. A null array or a null element here throws, because the null check
				// above covers only the value itself.
				if( objPropertyInfo.PropertyType.IsArray )
				{
					for( int j = 0; j < ( (IList)objPropertyInfo.GetValue(this, null) ).Count; j++ )
					{
						sb.Append( "Index " ) ;
						// The format adds thousands separators from the current culture, so index
						// 1234 prints as "1,234" in an English culture.
						sb.Append( j.ToString("#,##0") );
						sb.Append(": ");
						sb.Append( ( (IList)objPropertyInfo.GetValue(this, null) )[j].ToString() );
						sb.Append("  ");
					}
				}
				sb.Append("\r\n");

			}
			return sb.ToString();
		}

		
		
		/// <summary>
		/// FieldsToString uses reflection to create a string
		/// containing fields of this class and their values.
		/// </summary>
		public string FieldsToString()
		{
			
			// Create a string builder to receive the results
			StringBuilder sb = new StringBuilder();

			// Use reflection to get the fields of this object
			// <remarks>
			// Type is a class in the System namespace.  The instance
			// returned by .GetType() can be queried for detailed information
			// about the class at runtime.
			// </remarks>
			Type objExampleType = this.GetType();
			// GetProperty and SetProperty have no effect on GetFields. The effective filter is
			// every instance and static field, public or not. That includes the SQL string fields
			// above and any compiler-generated backing fields of auto-properties.
			FieldInfo[] objFieldInfoArray = objExampleType.GetFields(
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static 
				| BindingFlags.FlattenHierarchy | BindingFlags.GetProperty | BindingFlags.SetProperty);
			bool useFieldsToString = false;
				
			sb.Append("\r\nClass fields for ");
			sb.Append(objExampleType.FullName);
			sb.Append("\r\n");
			
			// Loop through the fields in this class and get the name, value, and type

			for(int i = 0; i <= objFieldInfoArray.Length - 1; i++)
			{
				// Get the next field to interrogate
				FieldInfo objFieldInfo = objFieldInfoArray[i];
				object objFieldValue = null;
				// Unlike the property loop, this read is not guarded by a try block, so an
				// exception here ends the whole dump.
				objFieldValue = objFieldInfo.GetValue(this);

				if(objFieldInfo.IsPublic)
					sb.Append(" public ");
				if(objFieldInfo.IsPrivate)
					sb.Append(" private ");
				if(!objFieldInfo.IsPublic
					&& !objFieldInfo.IsPrivate)
					sb.Append(" internal ");
				if(objFieldInfo.IsStatic)
					sb.Append(" static ");
					
				// Build a string describing the field
				sb.Append(" ");
				sb.Append(objFieldInfo.FieldType.FullName);
				sb.Append(" ");
				sb.Append(objFieldInfo.Name);
				sb.Append(": ");

				// A field whose type has a FieldsToString method is shown through that method, so
				// nested objects built from this template print their own fields.
				useFieldsToString = UseFieldsToString(objFieldInfo.FieldType);
					
				if(objFieldValue != null)
				{
					// Add the value to the string
					if(useFieldsToString)
					{
						sb.Append(GetFieldValues(objFieldValue));
					}
					else
					{
						sb.Append(objFieldValue.ToString());
					}
					
				}
				else
				{
					sb.Append("<null value>");
				}
				sb.Append("  ");

				if( objFieldInfo.FieldType.IsArray )
				{
					for( int j = 0; j < ( (IList)objFieldInfo.GetValue(this) ).Count; j++ )
					{
						sb.Append( "Index " ) ;
						sb.Append( j.ToString("#,##0") );
						sb.Append(": ");
						sb.Append( ( (IList)objFieldInfo.GetValue(this) )[j].ToString() );
						sb.Append("  ");
					}
				}
				sb.Append("\r\n");

			}
			return sb.ToString();
		}
		

		
		/// <summary>
		/// This method checks all public methods of a type to see if
		/// the type has a FieldsToString method.
		/// </summary>
		/// <param name="pType">Type of object to check for a FieldsToString method.</param>
		/// <returns>True if the type has a FieldsToString method.</returns>
		private bool UseFieldsToString(Type pType)
		{
			// Check methods of the passed type for one named "FieldsToString".
			// If method is present, return true, otherwise, return false.
			bool HasFieldsToString = false;
			// A field whose type is this class itself is shown with plain ToString. Recursing
			// through FieldsToString on a self-typed field could loop without end on a cycle of
			// references.
			if(pType.FullName != this.GetType().FullName)
			{				
				MethodInfo[] derivedMethods = pType.GetMethods();
				foreach(MethodInfo thisMethod in derivedMethods)
				{
					if(thisMethod.Name == "FieldsToString")
					{
						HasFieldsToString = true;
						break;
					}
				}
			}
			return HasFieldsToString;
		}

		
		/// <summary>
		/// This method receives a type instance, and checks for
		/// the presence of a method FieldsToString.  If the method
		/// is present, it returns the result of Invoke() on that
		/// method.
		/// </summary>
		/// <param name="typeInstance">Type instance to find the FieldsToString method in.</param>
		/// <returns>The result of the FieldsToString method.</returns>
		private string GetFieldValues(object typeInstance)
		{

			// Get the type of the passed instance
			Type objExampleType = typeInstance.GetType();

			// Get the method named "FieldsToString",
			// and invoke returning its value as a string.
			MethodInfo derivedMethod = objExampleType.GetMethod("FieldsToString");
			// Invoke passes no arguments, so a FieldsToString that takes parameters would throw
			// here. GetMethod also throws if the type has more than one overload with that name.
			Object thisMethodResult = derivedMethod.Invoke(typeInstance, null);
			return (string)thisMethodResult;
		}
		
	
		/// <summary>
		/// Convert the object to an XML string.  This is an unencrypted string,
		/// suitable for debugging, or when working with a string in memory that
		/// will not be persisted at all, or will be persisted in an encrypted
		/// manner.
		/// </summary>
		/// <returns>A string containing serialized XML</returns>
		public string ToXmlString()
		{
			// The returned XML includes an XML declaration naming UTF-16, because StringWriter
			// reports that encoding.
			XmlSerializer serializer = new XmlSerializer(typeof(ClassTemplateWithSerializers));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, this);
			return writer.ToString();
		}


        /// <summary>
        /// Convert the object to an XML string.  This is an encrypted string,
        /// suitable for persisting in secured storage, where the string will later
        /// be decrypted and converted into an instance of the object.
        /// </summary>
        /// <param name="key">AES key to encrypt the Xml string.</param>
        /// <param name="iv">AES initialization vector to help encrypt the Xml string.</param>
        /// <returns>A string containing serialized, encrypted XML</returns>
		public string ToXmlString(string key, string iv)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ClassTemplateWithSerializers));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, this);
			// The encrypted output must stay a string, since it is written with WriteAllText and
			// bound as a text parameter for the database.
			IStringEncryptor encryptor = new StringEncryptorAES();
			string xmlString = writer.ToString();
			encryptor.Key = key;
			encryptor.IV = iv;
			string encryptedXmlString = encryptor.Encrypt(xmlString);
			return encryptedXmlString;
		}

		
		/// <summary>
		/// Convert the object to an XML XmlDocument.
		/// </summary>
		/// <returns>An XmlDocument</returns>
		public XmlDocument ToXmlDocument()
		{
			XmlDocument returnDoc = new XmlDocument();
			// LoadXml accepts the UTF-16 declaration because it reads from a string rather than
			// from bytes.
			returnDoc.LoadXml(this.ToXmlString());
			return returnDoc;
		}

		
		/// <summary>
		/// Create a copy of this instance.
		/// </summary>
		/// <returns>An identical instance.</returns>
        public ClassTemplateWithSerializers Copy()
        {
            // The copy goes through the XML serializer, so only serialized members carry over.
            // Non-public state in the copy keeps its constructor defaults.
            string instanceAsXmlString = this.ToXmlString();
            ClassTemplateWithSerializers copiedInstance = ClassTemplateWithSerializers.LoadFromXmlString(instanceAsXmlString);
            return copiedInstance;
        }




	}//end Template
}//end namespace

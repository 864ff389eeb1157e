/*
 * Holds a name, a short id and a date, and moves them in and out of XML with XmlSerializer as a
 * file, a string or an XmlDocument. Copy relies on the string round trip, serializing to a string
 * and then deserializing that string into a new instance. ToString builds a text dump by
 * reflection, listing every property and then every field. While listing fields, it calls
 * FieldsToString on any field object whose type has a public method of that name, so that object's
 * fields are shown inline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Text;
using System.IO;

namespace TestprogClassSerializers
{
    public class TestClass2
    {
        // Private instance fields

        string _name = "Name value for TestClass2 instance";
        /// <summary>
        /// XmlSerializer builds instances through the parameterless constructor and assigns only
        /// the elements present in the XML, so these initial values stay in place for any element
        /// missing from the input.
        /// </summary>
        short _id = 1007;

        /// <summary>
        /// Evaluated once per instance at construction; on deserialization or Copy this value is
        /// then replaced by the date read from the XML.
        /// </summary>
        DateTime _asOfDate = DateTime.Now;

        // Constructors

        public TestClass2()
        { }

        // Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Only public read/write properties like this one are written by XmlSerializer, so the
        /// private fields reach the XML solely through Name, Id and AsOfDate.
        /// </summary>
        public short Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public DateTime AsOfDate
        {
            get { return _asOfDate; }
            set { _asOfDate = value; }
        }

        // Methods

        public void SaveToXmlFile(string filePath)
        {
            XmlSerializer oSerializer = new XmlSerializer(typeof(TestClass2));
            // StreamWriter creates the file or overwrites an existing one; it is opened before the
            // try, so a failure here leaves nothing to close.
            TextWriter oTextWriter = new StreamWriter(filePath);

            try
            {
                oSerializer.Serialize(oTextWriter, this);
            }
            finally
            {
                // Runs even when Serialize throws, so the file handle is released before the
                // exception propagates to the caller.
                oTextWriter.Close();
            }
        }

        public static TestClass2 LoadFromXmlFile(string filePath)
        {
            XmlSerializer oSerializer = new XmlSerializer(typeof(TestClass2));
            TextReader oTextReader = new StreamReader(filePath);
            TestClass2 oTestClass2;

            try
            {
                // Deserialize throws InvalidOperationException on malformed or mismatched XML; the
                // finally below still closes the reader first.
                oTestClass2 = (TestClass2)oSerializer.Deserialize(oTextReader);
            }
            finally
            {
                oTextReader.Close();
            }
            return oTestClass2;
        }

        /// <summary>
        /// Counterpart to ToXmlString and the second half of Copy's round trip.
        /// </summary>
        public static TestClass2 LoadFromXmlString(string xmlString)
        {
            XmlSerializer oSerializer = new XmlSerializer(typeof(TestClass2));
            StringReader oTextReader = new StringReader(xmlString);
            TestClass2 oTestClass2;

            oTestClass2 = (TestClass2)oSerializer.Deserialize(oTextReader);
            oTextReader.Close();
            return oTestClass2;
        }

        // Overrides

        public override string ToString()
        {
            // Property dump first, then field dump, each closed with a CRLF line break.
            StringBuilder builder = new StringBuilder();

            builder.Append(PropertiesToString());
            builder.Append("\r\n");
            builder.Append(FieldsToString());
            builder.Append("\r\n");
            return builder.ToString();
        }

        public string PropertiesToString()
        {
            StringBuilder builder = new StringBuilder();
            Type type = this.GetType();
            // Static and non-public properties are included; FlattenHierarchy adds public and
            // protected static properties of base classes. For this class the result is Name, Id
            // and AsOfDate.
            PropertyInfo[] propInfo = type.GetProperties(BindingFlags.Instance |
              BindingFlags.Static |
              BindingFlags.Public |
              BindingFlags.NonPublic |
              BindingFlags.FlattenHierarchy);

            builder.Append("Class type:");
            builder.Append(type.FullName);
            builder.Append("\r\nClass properties for");
            builder.Append(type.FullName);
            builder.Append("\r\n");
            foreach (PropertyInfo prop in propInfo)
            {
                Object value = null;
                try
                {
                    // Indexed properties throw here because no index arguments are passed, and
                    // getters may throw too; any such exception is turned into a message in place
                    // of the value.
                    value = prop.GetValue(this, null);
                }
                catch
                {
                    value = "Unable to retrieve value.";
                }

                // Passing true also returns non-public accessors; the result is null for a
                // write-only property, so the get section is skipped.
                if (prop.GetGetMethod(true) != null)
                {
                    builder.Append(" <");
                    if (prop.GetGetMethod(true).IsPublic)
                    {
                        builder.Append(" public ");
                    }
                    if (prop.GetGetMethod(true).IsPrivate)
                    {
                        builder.Append(" private ");
                    }
                    // Anything neither public nor private, including protected accessors, is
                    // labeled internal.
                    if ((!prop.GetGetMethod(true).IsPublic) && (!prop.GetGetMethod(true).IsPrivate))
                    {
                        builder.Append(" internal ");
                    }
                    if (prop.GetGetMethod(true).IsStatic)
                    {
                        builder.Append(" static ");
                    }
                    builder.Append(" get ");
                    builder.Append("> ");
                }
                if (prop.GetSetMethod(true) != null)
                {
                    builder.Append(" <");
                    if (prop.GetSetMethod(true).IsPublic)
                    {
                        builder.Append(" public ");
                    }
                    if (prop.GetSetMethod(true).IsPrivate)
                    {
                        builder.Append(" private ");
                    }
                    if ((!prop.GetSetMethod(true).IsPublic) && (!prop.GetSetMethod(true).IsPrivate))
                    {
                        builder.Append(" internal ");
                    }
                    if (prop.GetSetMethod(true).IsStatic)
                    {
                        builder.Append(" static ");
                    }
                    builder.Append(" set ");
                    builder.Append("> ");
                }

                builder.Append(" ");
                builder.Append(prop.PropertyType.FullName);
                builder.Append(" ");
                builder.Append(prop.Name);
                builder.Append(": ");
                if (value != null)
                {
                    builder.Append(value.ToString());
                }
                else
                {
                    builder.Append("<null value>");
                }
                builder.Append("  ");

                // For array properties the element list follows the value, which for an array
                // prints only its type name. The index uses "#,##0", so index 1234 prints as
                // "1,234".
                if (prop.PropertyType.IsArray)
                {
                    IList list = (IList)prop.GetValue(this, null);

                    for (int i = 0; i < list.Count; i++)
                    {
                        builder.Append("Index ");
                        builder.Append(i.ToString("#,##0"));
                        builder.Append(": ");
                        builder.Append(list[i].ToString());
                        builder.Append("  ");
                    }
                }

                builder.Append("\r\n");
            }
            return builder.ToString();
        }

        public string FieldsToString()
        {
            StringBuilder builder = new StringBuilder();
            Type type = this.GetType();
            // For this class this returns the three private backing fields _name, _id and
            // _asOfDate.
            FieldInfo[] fieldInfo = type.GetFields(BindingFlags.Instance |
              BindingFlags.Static |
              BindingFlags.Public |
              BindingFlags.NonPublic |
              BindingFlags.FlattenHierarchy |
              BindingFlags.GetProperty |
              BindingFlags.SetProperty);
            bool useFieldsToString;

            builder.Append("\r\nClass fields for ");
            builder.Append(type.FullName);
            builder.Append("\r\n");
            foreach (FieldInfo field in fieldInfo)
            {
                Object value = field.GetValue(this);

                if (field.IsPublic)
                {
                    builder.Append(" public ");
                }
                if (field.IsPrivate)
                {
                    builder.Append(" private ");
                }
                if ((!field.IsPublic) && (!field.IsPrivate))
                {
                    builder.Append(" internal ");
                }
                if (field.IsStatic)
                {
                    builder.Append(" static ");
                }
                builder.Append(" ");
                builder.Append(field.FieldType.FullName);
                builder.Append(" ");
                builder.Append(field.Name);
                builder.Append(": ");

                // Decides per field whether to show the field's value as a nested field dump
                // instead of its ToString text.
                useFieldsToString = UseFieldsToString(field.FieldType);
                if (value != null)
                {
                    if (useFieldsToString  == true)
                    {
                        // The nested dump comes from that object's own FieldsToString, called by
                        // reflection in GetFieldValues.
                        builder.Append(GetFieldValues(value));
                    }
                    else
                    {
                        builder.Append(value.ToString());
                    }
                }
                else
                {
                    builder.Append("<null value>");
                }
                builder.Append("  ");

                // Same element listing as in PropertiesToString, but read straight from the field.
                if (field.FieldType.IsArray)
                {
                    IList list = (IList)field.GetValue(this);

                    for (int i = 0; i < list.Count; i++)
                    {
                        builder.Append("Index ");
                        builder.Append(i.ToString("#,##0"));
                        builder.Append(": ");
                        builder.Append(list[i].ToString());
                        builder.Append("  ");
                    }
                }

                builder.Append("\r\n");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns true only when the field type's full name differs from this instance's type and
        /// that type has a public method named FieldsToString. GetMethods() without flags returns
        /// public instance and static methods, including inherited ones. For example, a string
        /// field gets false, and so does a field typed TestClass2, so that field falls back to
        /// ToString.
        /// </summary>
        private bool UseFieldsToString(Type pType)
        // Note: pType is current the field type.
        {
            bool useFieldsToStringFlag = false;

            // Don't use fields to string if we're on this instance.
            if (pType.FullName != this.GetType().FullName)
            {
                MethodInfo[] methods = pType.GetMethods();
                foreach (MethodInfo m in methods)
                {
                    if (m.Name == "FieldsToString")
                    {
                        useFieldsToStringFlag = true;
                        break;
                    }
                }
            }
           
            return useFieldsToStringFlag;
        }

        private string GetFieldValues(Object typeInstance)
        {
          Type type = typeInstance.GetType();
          // Looks the method up on the value's runtime type, which may be a subclass of the
          // declared field type. GetMethod by name throws AmbiguousMatchException if that type has
          // overloads of FieldsToString.
          MethodInfo mi = type.GetMethod("FieldsToString");
          // A null argument array invokes the parameterless overload; the result is cast back to
          // string for the caller.
          Object returnValue = mi.Invoke(typeInstance, null);

          return (string) returnValue;
        }

        public string ToXmlString()
        {
            XmlSerializer oSerializer = new XmlSerializer(typeof(TestClass2));
            StringWriter oStringWriter = new StringWriter();

            // Serializing through a StringWriter makes the XML declaration state encoding utf-16,
            // the encoding of .NET strings.
            oSerializer.Serialize(oStringWriter, this);
            return oStringWriter.ToString();
        }

        public XmlDocument ToXmlDocument()
        {
            // Convert to XML string, then load the string into an XML document.
            XmlDocument oXmlDoc = new XmlDocument();
            string xml = ToXmlString();

            // LoadXml parses from a string, so the utf-16 declaration written by ToXmlString is
            // accepted.
            oXmlDoc.LoadXml(xml);
            return oXmlDoc;
        }

        public TestClass2 Copy()
        // Return a field-by-field copy of the TestClass2 instance, using XML serialization.
        {
            // Only what XmlSerializer writes survives the copy, namely the three public read/write
            // properties. Each value is rebuilt from its XML text, so the copy shares no
            // references with the original.
            string xmlString = ToXmlString();
            TestClass2 copiedInstance = LoadFromXmlString(xmlString);

            return copiedInstance;
        }
    }
}

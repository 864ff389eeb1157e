/*
 * Exercises ClassManager<T> on classes with no serializers of their own. The tests cover XML
 * strings with and without a key, and database saves, loads and deletes under fresh names. They
 * also check how a row's type limits loads and deletes, and the text ToString gives for arrays.
 * Each database test saves under its own name from Database.NewObjectName and deletes its rows at
 * the end.
 */
using System;
using System.Xml;
using GenericClassManager;
using TestprogClassSerializers;
using Xunit;

namespace ClassSerializersTests
{
    public class GenericClassManagerTests
    {
        [Fact]
        public void EncryptedXmlStringLoadsBackOnlyWithItsKey()
        {
            TestClassNoSerializers original = new TestClassNoSerializers();
            original.Name = "Encrypted name";
            ClassManager<TestClassNoSerializers> manager = new ClassManager<TestClassNoSerializers>(original);

            string encrypted = manager.ToXmlString(Database.Key, Database.IV);
            TestClassNoSerializers loaded = ClassManager<TestClassNoSerializers>.LoadFromXmlString(encrypted, Database.Key, Database.IV);

            Assert.NotEqual(manager.ToXmlString(), encrypted);
            // The plain Name value must not show through the keyed text.
            Assert.DoesNotContain("Encrypted name", encrypted);
            Assert.Equal(original.Name, loaded.Name);
            Assert.Equal(original.Amount, loaded.Amount);
            // ThrowsAny accepts any exception type, so the test does not fix which step rejects a
            // different key; only the key changes, the IV stays the same.
            Assert.ThrowsAny<Exception>(() => ClassManager<TestClassNoSerializers>.LoadFromXmlString(encrypted, "FEDCBA9876543210FEDCBA9876543210", Database.IV));
        }

        [Fact]
        public void LoadGivesTheNewestSaveAndDeleteByIdRemovesJustThatRow()
        {
            string name = Database.NewObjectName();
            TestClassNoSerializers first = new TestClassNoSerializers();
            first.Name = "first";
            TestClassNoSerializers second = new TestClassNoSerializers();
            second.Name = "second";
            new ClassManager<TestClassNoSerializers>(first).SaveToDatabase(Database.ConnectionString, name);
            ClassManager<TestClassNoSerializers> secondManager = new ClassManager<TestClassNoSerializers>(second);
            // Two saves under one name. The second is newer, so its id is kept for the delete by
            // id.
            string secondId = secondManager.SaveToDatabase(Database.ConnectionString, name);

            // Loading by name gives the newest row, "second".
            Assert.Equal("second", ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name).Name);
            // Deleting by id removes only the second row, so loading again falls back to "first".
            Assert.Equal(1, secondManager.DeleteFromDatabase(Database.ConnectionString, false, secondId));
            Assert.Equal("first", ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name).Name);
            // Called on secondManager, yet it removes the "first" row: deleting by name does not
            // depend on which instance the manager wraps.
            Assert.Equal(1, secondManager.DeleteFromDatabase(Database.ConnectionString, name));
            Assert.Null(ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name));
        }

        [Fact]
        public void RowsOfAnotherTypeAreNeitherLoadedNorDeleted()
        {
            string name = Database.NewObjectName();
            // Only a TestClass2 row exists under this name.
            ClassManager<TestClass2> class2Manager = new ClassManager<TestClass2>(new TestClass2());
            class2Manager.SaveToDatabase(Database.ConnectionString, name);
            ClassManager<TestClassNoSerializers> otherManager = new ClassManager<TestClassNoSerializers>(new TestClassNoSerializers());

            // A load for TestClassNoSerializers returns null, and its delete counts 0, because the
            // row's stored type differs.
            Assert.Null(ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name));
            Assert.Equal(0, otherManager.DeleteFromDatabase(Database.ConnectionString, name));
            // The row is still there after the other type's delete, and this delete also removes
            // it.
            Assert.NotNull(ClassManager<TestClass2>.LoadFromDatabase(Database.ConnectionString, name));
            Assert.Equal(1, class2Manager.DeleteFromDatabase(Database.ConnectionString, name));
        }

        [Fact]
        public void PlainAndEncryptedSavesKeepApostrophes()
        {
            string name = Database.NewObjectName();
            TestClassNoSerializers original = new TestClassNoSerializers();
            // The apostrophe tests that a quote character in the value survives the save and load,
            // both plain and keyed.
            original.Name = "it's";
            ClassManager<TestClassNoSerializers> manager = new ClassManager<TestClassNoSerializers>(original);

            manager.SaveToDatabase(Database.ConnectionString, name);
            Assert.Equal("it's", ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name).Name);
            manager.SaveToDatabase(Database.ConnectionString, name, Database.Key, Database.IV);
            Assert.Equal("it's", ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name, Database.Key, Database.IV).Name);
            // Removes both rows saved above; the count is not checked.
            manager.DeleteFromDatabase(Database.ConnectionString, name);
        }

        /// <summary>
        /// A subclass, used only to build a manager whose instance's runtime type differs from T.
        /// </summary>
        private class DerivedTestClass : TestClassNoSerializers
        {
        }

        [Fact]
        public void WrappingASubclassInstanceChangesNeitherTheStaticLoadNorAnotherManagersDelete()
        {
            string name = Database.NewObjectName();
            ClassManager<TestClassNoSerializers> manager = new ClassManager<TestClassNoSerializers>(new TestClassNoSerializers());
            manager.SaveToDatabase(Database.ConnectionString, name);
            // The manager is discarded at once. The test only checks that building it leaves the
            // static load and the first manager's delete working on the saved row.
            new ClassManager<TestClassNoSerializers>(new DerivedTestClass());

            Assert.NotNull(ClassManager<TestClassNoSerializers>.LoadFromDatabase(Database.ConnectionString, name));
            Assert.Equal(1, manager.DeleteFromDatabase(Database.ConnectionString, name));
        }

        /// <summary>
        /// One array is an auto-property and one a public field, so ToString is checked on both
        /// kinds of member.
        /// </summary>
        public class ArrayHolder
        {
            public string[] Names { get; set; }
            public int[] Numbers;
        }

        [Fact]
        public void ToStringListsNullArraysAndNullElements()
        {
            ArrayHolder holder = new ArrayHolder();
            // Both arrays are null here.
            string nullArrays = new ClassManager<ArrayHolder>(holder).ToString();
            holder.Names = new string[] { "a", null };
            // Names now holds a null element, while Numbers is still null.
            string nullElement = new ClassManager<ArrayHolder>(holder).ToString();

            Assert.Contains("System.String[] Names: <null value>", nullArrays);
            Assert.Contains("System.Int32[] Numbers: <null value>", nullArrays);
            // Elements are listed as "Index n: value", separated by two spaces, and a null element
            // prints as <null value>.
            Assert.Contains("Index 0: a  Index 1: <null value>", nullElement);
        }

        [Fact]
        public void ToXmlDocumentHoldsTheSerializedObject()
        {
            TestClassNoSerializers original = new TestClassNoSerializers();
            XmlDocument managerDocument = new ClassManager<TestClassNoSerializers>(original).ToXmlDocument();
            XmlDocument templateDocument = new ClassSerializers.ClassTemplateWithSerializers().ToXmlDocument();

            // The XPath expects the root element named after the class, with a Name child holding
            // the property value.
            Assert.Equal(original.Name, managerDocument.SelectSingleNode("/TestClassNoSerializers/Name").InnerText);
            Assert.Equal("ClassTemplateWithSerializers", templateDocument.DocumentElement.Name);
        }
    }
}

/*
 * xUnit facts checking how ClassWithSerializers copies, saves to and loads from the database, and
 * prints itself, and how Tests.FormatErrorMessage lays out nested exceptions.
 */
using System;
using TestprogClassSerializers;
using Xunit;

namespace ClassSerializersTests
{
    public class TestprogTests
    {
        [Fact]
        public void CopyGivesAnIndependentClass2()
        {
            ClassWithSerializers original = new ClassWithSerializers();
            ClassWithSerializers copy = original.Copy();
            // Changing only the copy's Class2 name shows whether the copy shares Class2 with the
            // original.
            copy.Class2.Name = "Changed in the copy";

            Assert.Equal("Name value for TestClass2 instance", original.Class2.Name);
            Assert.Equal(original.Class2.Id, copy.Class2.Id);
            Assert.Equal(original.StrValue, copy.StrValue);
        }

        [Fact]
        public void PlainDatabaseSaveKeepsApostrophes()
        {
            string name = Database.NewObjectName();
            ClassWithSerializers original = new ClassWithSerializers();
            // The apostrophe must come back from the database unchanged.
            original.StrValue = "it's";
            original.SaveToDatabase(Database.ConnectionString, name);

            Assert.Equal("it's", ClassWithSerializers.LoadFromDatabase(Database.ConnectionString, name).StrValue);
            // Deletion runs only when the assertion passes, since a failing Assert throws first.
            original.DeleteFromDatabase(Database.ConnectionString, name);
        }

        [Fact]
        public void ToStringExpandsTheClass2FieldThroughItsFieldsToString()
        {
            string text = new ClassWithSerializers().ToString();

            Assert.Contains("TestprogClassSerializers.TestClass2 _class2: \r\nClass fields for TestprogClassSerializers.TestClass2", text);
        }

        [Fact]
        public void FormatErrorMessageListsTheOuterExceptionFirstThenEachInnerOne()
        {
            Exception error = new Exception("outer", new Exception("middle", new Exception("inner")));

            string message = Tests.FormatErrorMessage(error);

            // These exceptions were never thrown, so Source is empty and each block opens with an
            // empty Source line; the outer message comes first.
            Assert.StartsWith("Source: : \r\nouter", message);
            // Each inner exception follows a blank line and an Inner Exception header, in order
            // from outer to inner.
            Assert.EndsWith("\r\n\r\nInner Exception:\r\nSource: : \r\nmiddle\r\n\r\nInner Exception:\r\nSource: : \r\ninner", message);
        }
    }
}

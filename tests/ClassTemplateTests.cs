/*
 * Checks ClassTemplateWithSerializers against the local database and a temporary file, using the
 * shared connection string, key and IV from Database. It covers plain and keyed saves, loads and
 * deletes, and a keyed XML file.
 */
using System.IO;
using ClassSerializers;
using Xunit;

namespace ClassSerializersTests
{
    public class ClassTemplateTests
    {
        [Fact]
        public void QuotedPlaceholderSqlSavesLoadsAndDeletesTemplateRows()
        {
            string name = Database.NewObjectName();
            ClassTemplateWithSerializers template = new ClassTemplateWithSerializers();
            // The plain save and the keyed save go under the same name, and the next assertion
            // expects two rows, so a second save adds a row rather than replacing the first.
            template.SaveToDatabase(Database.ConnectionString, name);
            string id = template.SaveToDatabase(Database.ConnectionString, name, Database.Key, Database.IV);

            Assert.Equal(2, Database.Rows(name, "ClassTemplateWithSerializers").Count);
            Assert.NotNull(ClassTemplateWithSerializers.LoadFromDatabase(Database.ConnectionString, name, Database.Key, Database.IV));
            // Deleting by the id from the keyed save removes exactly one row, and the plain row
            // still loads afterward.
            Assert.Equal(1, template.DeleteFromDatabase(Database.ConnectionString, false, id));
            Assert.NotNull(ClassTemplateWithSerializers.LoadFromDatabase(Database.ConnectionString, name));
            // Deleting by name then finds only the plain row left, so the count is 1 and the load
            // returns null.
            Assert.Equal(1, template.DeleteFromDatabase(Database.ConnectionString, name));
            Assert.Null(ClassTemplateWithSerializers.LoadFromDatabase(Database.ConnectionString, name));
        }

        [Fact]
        public void KeyedFileSaveWritesCiphertextThatLoadsBack()
        {
            // A fixed name in the temp folder, overwritten on each run.
            string file = Path.Combine(Path.GetTempPath(), "ClassTemplateWithSerializers.enc");
            new ClassTemplateWithSerializers().SaveToXmlFile(file, Database.Key, Database.IV);

            // The root element must not appear in the file text, which shows the keyed save did
            // not write plain XML.
            Assert.DoesNotContain("<ClassTemplateWithSerializers", File.ReadAllText(file));
            Assert.NotNull(ClassTemplateWithSerializers.LoadFromXmlFile(file, Database.Key, Database.IV));
        }
    }
}

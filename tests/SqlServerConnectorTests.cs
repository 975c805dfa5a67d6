/*
 * Tests for the SQL Server connector. They check the design-time names, categories and
 * descriptions that TypeDescriptor reports, how the password behaves under integrated security,
 * and how ConnectionProperty builds its connection string.
 */
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using Alnotor.Connectivity.MSSQL;
using Alnotor.Connectivity.SqlServer;
using Alnotor.Warehouse.Design;
using Xunit;

namespace Alnotor.Tests
{
    public class SqlServerConnectorTests
    {
        [Fact]
        public void PropertyGrid_ShowsTranslatedNamesCategoriesAndDescriptions()
        {
            // TypeDescriptor reads these values from the attributes on the properties, so the test
            // sees what a property grid would show.
            var properties = TypeDescriptor.GetProperties(new SqlServerConnector());
            Assert.Equal("Server name.", properties["DataSource"].Description);
            Assert.Equal("References", properties["MappingTables"].DisplayName);
            Assert.Equal("Matching tables", properties["MappingTables"].Category);

            // Single also checks that the type carries exactly one DisplayTypeNameAttribute.
            var typeName = TypeDescriptor.GetAttributes(typeof(SqlServerConnector)).OfType<DisplayTypeNameAttribute>().Single();
            Assert.Equal("Microsoft SQL Server", typeName.DisplayName);

            var document = TypeDescriptor.GetProperties(typeof(DocumentMapping))["SQLFinishCurrentItemInsert"];
            Assert.Equal("Saving the \"Fact\" tabular part", document.DisplayName);
            Assert.Equal("New document", document.Category);
        }

        [Fact]
        public void Password_IsHiddenAndDroppedWhileIntegratedSecurity()
        {
            var connector = new SqlServerConnector();
            // The empty result shows that a password set while integrated security is on is not
            // kept, and turning it off does not bring it back.
            connector.Password = "secret";
            connector.IntegratedSecurity = false;
            Assert.Equal("", connector.Password);

            connector.Password = "secret";
            Assert.Equal("secret", connector.Password);
            // Turning integrated security back on clears a password that was kept.
            connector.IntegratedSecurity = true;
            Assert.Equal("", connector.Password);
        }

        [Fact]
        public void ConnectionString_KeepsEachValueWhole_AndLeavesOutUnsetOnes()
        {
            // The password holds ";" and "=". If it were not quoted, SqlConnectionStringBuilder
            // would split it when parsing the string back.
            var property = new ConnectionProperty { DataSource = "srv", MultipleActiveResultSets = "true", UserId = "u", Password = "pa;ss=1" };
            var read = new SqlConnectionStringBuilder(property.ConnectionString());
            Assert.Equal("srv", read.DataSource);
            Assert.Equal("u", read.UserID);
            Assert.Equal("pa;ss=1", read.Password);
            Assert.True(read.MultipleActiveResultSets);
            // InitialCatalog is never set, so its key must not appear in the string.
            Assert.DoesNotContain("initial catalog", property.ConnectionString());
        }
    }
}

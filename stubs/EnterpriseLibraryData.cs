// Stand-in for Enterprise Library's data block, which no registry here serves: DatabaseFactory and Database,
// with only the members that the page calls. It hands on to MySqlConnector, so MariaDB stands in for SQL Server.
using System.Data;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand command = connection.CreateCommand())
            {
                string[] names = new string[parameterValues.Length];
                for (int i = 0; i < parameterValues.Length; i++)
                {
                    names[i] = "@p" + i;
                    command.Parameters.AddWithValue(names[i], parameterValues[i]);
                }
                command.CommandText = "CALL " + storedProcedureName + "(" + string.Join(", ", names) + ")";

                DataSet dataSet = new DataSet();
                new MySqlDataAdapter(command).Fill(dataSet);
                return dataSet;
            }
        }
    }
}

using System.Data.SQLite;

namespace DB.Data.Connection
{
    public static class SQLiteConnectionExtension
    {
        public static void ChangePassword(this SQLiteConnection pConnection, string pNewPassword)
        {
            using (var command = pConnection.CreateCommand())
            {
                // For SQLCipher, the $-parameters are not properly quoted when used in PRAGMA KEY conext.
                command.CommandText = "SELECT quote($newPassword);";
                command.Parameters.AddWithValue("$newPassword", pNewPassword);

                // Retreive the quoted string form of the new password.
                command.CommandText = "PRAGMA rekey = " + command.ExecuteScalar();
                command.Parameters.Clear();

                // Setting the PRAGMA is not parsed correctly using the $-parameters, so the quoted value is concatenated.
                command.ExecuteNonQuery();
            }
        }
    }
}

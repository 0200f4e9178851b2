using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace BraveTix
{
    /// <summary>
    /// Runs stored procedures on the connectionStrings entry ConnStr. Each Hashtable entry is one
    /// parameter, its key already carrying the @. Exceptions propagate to the caller.
    /// </summary>
    public class DAL
    {
        /// <summary>
        /// Returns the procedure's return value: for sp_TPA_InsertServiceLog, the new row's id.
        /// </summary>
        public int execute_sprc_with_return(string procedure, Hashtable parameters)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnStr"].ConnectionString);
            try
            {
                SqlCommand cmd = new SqlCommand(procedure, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                foreach (DictionaryEntry p in parameters)
                    cmd.Parameters.AddWithValue((string)p.Key, p.Value);
                SqlParameter ret = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                ret.Direction = ParameterDirection.ReturnValue;
                conn.Open();
                cmd.ExecuteNonQuery();
                return (int)ret.Value;
            }
            finally
            {
                conn.Close();
            }
        }

        public void execute_sprc(string procedure, Hashtable parameters)
        {
            execute_sprc_with_return(procedure, parameters);
        }
    }
}

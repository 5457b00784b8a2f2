// Replacement for Microsoft's ADODB (COM, which does not exist here): the members eLeave calls,
// handed on to System.Data.SqlClient. Rows are read into memory, as ADO's client cursor does.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ADODB
{
    public enum DataTypeEnum { adVarChar = 200 }
    public enum ParameterDirectionEnum { adParamInput = 1 }

    public class Connection
    {
        internal SqlConnection Sql;

        public void Open(string ConnectionString)
        {
            Sql = new SqlConnection(ConnectionString);
            Sql.Open();
        }

        public void Close()
        {
            Sql.Close();
        }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options = -1)
        {
            return Run(new SqlCommand(CommandText, Sql), out RecordsAffected);
        }

        internal static Recordset Run(SqlCommand command, out object RecordsAffected)
        {
            Recordset rs = new Recordset();
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, Field> row = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = new Field { Value = reader.GetValue(i) };
                    rs.Rows.Add(row);
                }
                RecordsAffected = reader.RecordsAffected;
            }
            return rs;
        }
    }

    public class Field
    {
        public object Value { get; set; }
    }

    public class Recordset
    {
        internal List<Dictionary<string, Field>> Rows = new List<Dictionary<string, Field>>();
        int position;

        public bool EOF { get { return position >= Rows.Count; } }
        public int RecordCount { get { return Rows.Count; } }
        public Dictionary<string, Field> Fields { get { return Rows[position]; } }

        public void MoveNext()
        {
            position++;
        }

        public void Close()
        {
            Rows.Clear();
        }
    }

    public class Parameter
    {
        public string Name;
        public object Value;
    }

    public class Parameters : List<Parameter>
    {
        public void Append(Parameter parameter)
        {
            Add(parameter);
        }
    }

    public class Command
    {
        public Connection ActiveConnection { get; set; }
        public string CommandText { get; set; }
        public Parameters Parameters { get; } = new Parameters();

        public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
        {
            // Type, direction and size are dropped here; ADO keeps them on the parameter and binds
            // the value with that type and size.
            return new Parameter { Name = Name, Value = Value };
        }

        // ADO's "?" placeholders become @p1, @p2, ... in the order the parameters were appended.
        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options = -1)
        {
            // The Parameters argument is ignored, so values always come from the appended
            // parameters; in ADO, values passed there are used in their place.
            SqlCommand command = new SqlCommand("", ActiveConnection.Sql);
            string[] pieces = CommandText.Split('?');
            string text = pieces[0];
            for (int i = 1; i < pieces.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, this.Parameters[i - 1].Value ?? DBNull.Value);
                text += "@p" + i + pieces[i];
            }
            command.CommandText = text;
            return Connection.Run(command, out RecordsAffected);
        }
    }
}

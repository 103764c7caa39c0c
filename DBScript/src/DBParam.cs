/*
 * Supplies a DbParameter implementation that only stores each property in a backing field, with no
 * provider-specific behaviour. The defaults are DbType.String, Input direction,
 * DataRowVersion.Current and empty name and source-column strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using MySql.Data.MySqlClient;
using System.Data.SQLite;

namespace DBScript
{
    public class DBParam : DbParameter
    {
        #region DbParameter 成员
        private DbType _DbType = DbType.String;
        public override DbType DbType { get { return _DbType; } set { _DbType = value; } }

        private ParameterDirection _Direction = ParameterDirection.Input;
        public override ParameterDirection Direction { get { return _Direction; } set { _Direction = value; } }

        private bool _IsNullable;
        public override bool IsNullable { get { return _IsNullable; } set { _IsNullable = value; } }

        private string _ParameterName="";
        public override string ParameterName { get { return _ParameterName; } set { _ParameterName = value; } }

        private int _Size;
        public override int Size { get { return _Size; } set { _Size = value; } }

        private string _SourceColumn="";
        public override string SourceColumn { get { return _SourceColumn; } set { _SourceColumn = value; } }

        private bool _SourceColumnNullMapping;
        public override bool SourceColumnNullMapping { get { return _SourceColumnNullMapping; } set { _SourceColumnNullMapping = value; } }

        private DataRowVersion _SourceVersion = DataRowVersion.Current;
        public override DataRowVersion SourceVersion { get { return _SourceVersion; } set { _SourceVersion = value; } }

        /// <summary>
        /// Value is stored as given. Assigning it never converts the value or infers DbType, so
        /// callers set DbType themselves when String is wrong.
        /// </summary>
        private object _Value;
        public override object Value { get { return _Value; } set { _Value = value; } }


        /// <summary>
        /// This does nothing, so DbType keeps whatever was last assigned rather than going back to
        /// String.
        /// </summary>
        public override void ResetDbType()
        {
        }

        #endregion
    }
}

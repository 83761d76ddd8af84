/*
 * Builds a typed DataSet named VariableDs holding one table, Variable_TCL, with two string
 * columns, CodVariable and Variable. The DataSet constructor creates the table and registers it in
 * Tables, and the Variable_TCL property returns that same instance. The table makes its typed rows
 * through NewRowFromBuilder. Each row caches its table and reads or writes cells through the two
 * column fields. Getters cast the cell and throw on DBNull, so callers test IsCodVariableNull or
 * IsVariableNull first.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VariableDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VariableDs : DataSet
    {
        /// <summary>
        /// Set once in the constructor; the Variable_TCL property returns this same instance.
        /// </summary>
        private Variable_TCLDataTable tablaVariable_TCL;

        public VariableDs()
        {
            this.DataSetName = "VariableDs";
            this.tablaVariable_TCL = new Variable_TCLDataTable();
            // Registering the table makes it part of this DataSet. Tables.Add throws
            // ArgumentException for a table that already belongs to another DataSet.
            this.Tables.Add(this.tablaVariable_TCL);
        }

        public Variable_TCLDataTable Variable_TCL
        {
            get { return this.tablaVariable_TCL; }
        }

        [Serializable]
        public partial class Variable_TCLDataTable : TypedTableBase<Variable_TCLRow>
        {
            private DataColumn columnaCodVariable;
            private DataColumn columnaVariable;

            public Variable_TCLDataTable()
            {
                this.TableName = "Variable_TCL";
                // Both columns are strings with no default value, so every cell of a new row
                // starts as DBNull.
                this.columnaCodVariable = new DataColumn("CodVariable", typeof(string));
                this.Columns.Add(this.columnaCodVariable);
                this.columnaVariable = new DataColumn("Variable", typeof(string));
                this.Columns.Add(this.columnaVariable);
            }

            /// <summary>
            /// Deserialization path: the base restores the name, columns and rows from info. The
            /// two column fields are assigned only by the public constructor.
            /// </summary>
            protected Variable_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodVariableColumn
            {
                get { return this.columnaCodVariable; }
            }

            public DataColumn VariableColumn
            {
                get { return this.columnaVariable; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public Variable_TCLRow this[int index]
            {
                get { return (Variable_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast holds because NewRow calls NewRowFromBuilder below. The row stays detached
            /// until AddVariable_TCLRow adds it.
            /// </summary>
            public Variable_TCLRow NewVariable_TCLRow()
            {
                return (Variable_TCLRow)this.NewRow();
            }

            public void AddVariable_TCLRow(Variable_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so a copy keeps the typed table and its typed rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Variable_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Variable_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Variable_TCLRow);
            }
        }

        public partial class Variable_TCLRow : DataRow
        {
            private Variable_TCLDataTable tabla;

            internal Variable_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Variable_TCLDataTable)this.Table;
            }

            public string CodVariable
            {
                // Throws InvalidCastException when the cell holds DBNull, as on a new row before
                // any value is set; test IsCodVariableNull first.
                get { return (string)this[this.tabla.CodVariableColumn]; }
                set { this[this.tabla.CodVariableColumn] = value; }
            }

            public string Variable
            {
                get { return (string)this[this.tabla.VariableColumn]; }
                set { this[this.tabla.VariableColumn] = value; }
            }

            public bool IsCodVariableNull()
            {
                return this.IsNull(this.tabla.CodVariableColumn);
            }

            public void SetCodVariableNull()
            {
                this[this.tabla.CodVariableColumn] = DBNull.Value;
            }

            public bool IsVariableNull()
            {
                return this.IsNull(this.tabla.VariableColumn);
            }

            public void SetVariableNull()
            {
                this[this.tabla.VariableColumn] = DBNull.Value;
            }
        }
    }
}

/*
 * Holds a one-column in-memory table, Deshacer, whose rows each carry one string, Comando. The
 * DataSet builds and registers the table in its constructor, and callers reach it through the
 * Deshacer property. Rows are created with NewDeshacerRow, filled through Comando and attached
 * with AddDeshacerRow. Nothing here reads from or writes to a database.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovPeriodicaFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovPeriodicaFltDs : DataSet
    {
        private DeshacerDataTable tablaDeshacer;

        public NovPeriodicaFltDs()
        {
            this.DataSetName = "NovPeriodicaFltDs";
            // The field and the entry in Tables are the same instance, so rows added through the
            // Deshacer property are the rows Tables["Deshacer"] holds.
            this.tablaDeshacer = new DeshacerDataTable();
            this.Tables.Add(this.tablaDeshacer);
        }

        public DeshacerDataTable Deshacer
        {
            get { return this.tablaDeshacer; }
        }

        [Serializable]
        public partial class DeshacerDataTable : TypedTableBase<DeshacerRow>
        {
            private DataColumn columnaComando;

            public DeshacerDataTable()
            {
                this.TableName = "Deshacer";
                // Comando is the only column and it accepts DBNull.Value, which is why the row
                // offers IsComandoNull and SetComandoNull.
                this.columnaComando = new DataColumn("Comando", typeof(string));
                this.Columns.Add(this.columnaComando);
            }

            /// <summary>
            /// Rebuilds the table through the DataTable base; columnaComando is assigned only by
            /// the parameterless constructor.
            /// </summary>
            protected DeshacerDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ComandoColumn
            {
                get { return this.columnaComando; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public DeshacerRow this[int index]
            {
                get { return (DeshacerRow)this.Rows[index]; }
            }

            public DeshacerRow NewDeshacerRow()
            {
                // NewRow goes through NewRowFromBuilder below, so this cast to DeshacerRow holds;
                // the row stays detached and uncounted until AddDeshacerRow.
                return (DeshacerRow)this.NewRow();
            }

            public void AddDeshacerRow(DeshacerRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy create their new table through this override, so a copy is again a
            /// DeshacerDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DeshacerDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DeshacerRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DeshacerRow);
            }
        }

        public partial class DeshacerRow : DataRow
        {
            private DeshacerDataTable tabla;

            internal DeshacerRow(DataRowBuilder rb) : base(rb)
            {
                // Captured once, so each Comando access reuses the owning table's column without
                // casting again.
                this.tabla = (DeshacerDataTable)this.Table;
            }

            public string Comando
            {
                // An empty Comando comes back as DBNull.Value and the string cast throws
                // InvalidCastException, so check IsComandoNull first.
                get { return (string)this[this.tabla.ComandoColumn]; }
                set { this[this.tabla.ComandoColumn] = value; }
            }

            public bool IsComandoNull()
            {
                return this.IsNull(this.tabla.ComandoColumn);
            }

            public void SetComandoNull()
            {
                this[this.tabla.ComandoColumn] = DBNull.Value;
            }
        }
    }
}

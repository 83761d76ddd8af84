/*
 * Defines a typed DataSet with one table of employee profile rows. Each row holds four decimal
 * codes, a date and a text note. The DataSet constructor builds the table and keeps it in a field,
 * and the table constructor builds its six columns and keeps each one in a field. Each row caches
 * its table when it is created, so its typed properties index by those column objects. Rows come
 * out typed because the table overrides the row-factory hooks that DataTable.NewRow uses. A new
 * row holds DBNull in every column until a value is set.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado PerfilDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que PerfilBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class PerfilDs : DataSet
    {
        /// <summary>
        /// This is the same instance the constructor adds to Tables, so the PerfilEmpleado_TPP
        /// property and Tables["PerfilEmpleado_TPP"] reach one object.
        /// </summary>
        private PerfilEmpleado_TPPDataTable tablaPerfilEmpleado_TPP;

        public PerfilDs()
        {
            this.DataSetName = "PerfilDs";
            this.tablaPerfilEmpleado_TPP = new PerfilEmpleado_TPPDataTable();
            // Adding the table to Tables binds it to this DataSet. A DataTable can belong to only
            // one DataSet at a time, so this instance can't be added to another DataSet without
            // first being removed from this one.
            this.Tables.Add(this.tablaPerfilEmpleado_TPP);
        }

        public PerfilEmpleado_TPPDataTable PerfilEmpleado_TPP
        {
            get { return this.tablaPerfilEmpleado_TPP; }
        }

        [Serializable]
        public partial class PerfilEmpleado_TPPDataTable : TypedTableBase<PerfilEmpleado_TPPRow>
        {
            /// <summary>
            /// The column objects are kept so the row properties index by DataColumn, which skips a
            /// lookup by name on every read and write. The public constructor assigns them.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodAtributo;
            private DataColumn columnaCodPerfilNivelCalificacion;
            private DataColumn columnaCodPerfilVerificacion;
            private DataColumn columnaFecha;
            private DataColumn columnaObs;

            /// <summary>
            /// The columns get no AllowDBNull, unique or key settings. So every column accepts
            /// DBNull, and two rows with the same codes are both accepted.
            /// </summary>
            public PerfilEmpleado_TPPDataTable()
            {
                this.TableName = "PerfilEmpleado_TPP";
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodAtributo = new DataColumn("CodAtributo", typeof(decimal));
                this.Columns.Add(this.columnaCodAtributo);
                this.columnaCodPerfilNivelCalificacion = new DataColumn("CodPerfilNivelCalificacion", typeof(decimal));
                this.Columns.Add(this.columnaCodPerfilNivelCalificacion);
                this.columnaCodPerfilVerificacion = new DataColumn("CodPerfilVerificacion", typeof(decimal));
                this.Columns.Add(this.columnaCodPerfilVerificacion);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// Deserialization path: the base constructor rebuilds the schema and the rows from the
            /// serialized data.
            /// </summary>
            protected PerfilEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodAtributoColumn
            {
                get { return this.columnaCodAtributo; }
            }

            public DataColumn CodPerfilNivelCalificacionColumn
            {
                get { return this.columnaCodPerfilNivelCalificacion; }
            }

            public DataColumn CodPerfilVerificacionColumn
            {
                get { return this.columnaCodPerfilVerificacion; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// This counts every row in the collection. That includes rows marked Deleted until
            /// AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds for every row because NewRowFromBuilder makes each one a
            /// PerfilEmpleado_TPPRow. An index outside 0 to Count-1 throws.
            /// </summary>
            public PerfilEmpleado_TPPRow this[int index]
            {
                get { return (PerfilEmpleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with this table's schema and every column DBNull. The row
            /// isn't in Rows until AddPerfilEmpleado_TPPRow is called.
            /// </summary>
            public PerfilEmpleado_TPPRow NewPerfilEmpleado_TPPRow()
            {
                return (PerfilEmpleado_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row is already in a table or was created by another table's
            /// NewRow.
            /// </summary>
            public void AddPerfilEmpleado_TPPRow(PerfilEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when it needs a fresh table of the same type, as Clone and Copy
            /// do. That way copies keep the typed class and its column fields.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PerfilEmpleado_TPPDataTable();
            }

            /// <summary>
            /// NewRow and the load paths call this hook to build each row, which is what makes
            /// every row of this table a PerfilEmpleado_TPPRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PerfilEmpleado_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PerfilEmpleado_TPPRow);
            }
        }

        public partial class PerfilEmpleado_TPPRow : DataRow
        {
            private PerfilEmpleado_TPPDataTable tabla;

            internal PerfilEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // The table is cast once here, so each property reaches the column fields without
                // casting Table again on every read.
                this.tabla = (PerfilEmpleado_TPPDataTable)this.Table;
            }

            /// <summary>
            /// The getter unboxes the stored value. A column still holding DBNull throws
            /// InvalidCastException, as any column of a row fresh from NewRow does until it is set.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodAtributo
            {
                get { return (decimal)this[this.tabla.CodAtributoColumn]; }
                set { this[this.tabla.CodAtributoColumn] = value; }
            }

            public decimal CodPerfilNivelCalificacion
            {
                get { return (decimal)this[this.tabla.CodPerfilNivelCalificacionColumn]; }
                set { this[this.tabla.CodPerfilNivelCalificacionColumn] = value; }
            }

            public decimal CodPerfilVerificacion
            {
                get { return (decimal)this[this.tabla.CodPerfilVerificacionColumn]; }
                set { this[this.tabla.CodPerfilVerificacionColumn] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// Test this before reading Obs. For a DBNull note, the Obs getter throws rather than
            /// returning null, and no other column of this row has such a test.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }
        }
    }
}

/*
 * Holds process records in memory in a single typed table named "Proceso" with nine columns, so
 * callers read and write them through typed properties instead of column-name strings and casts.
 * The DataSet constructor creates the table, and the table's constructor defines its columns in a
 * fixed order. Each row built for the table keeps a reference to it, so its properties can index
 * by DataColumn object. A row comes from NewProcesoRow and only joins the table through
 * AddProcesoRow. No primary key is set, so two rows may share a CodProceso value.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ProcesoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ProcesoDs : DataSet
    {
        /// <summary>
        /// The one table instance, created in the constructor, exposed by Proceso and owned by this
        /// DataSet's Tables collection.
        /// </summary>
        private ProcesoDataTable tablaProceso;

        public ProcesoDs()
        {
            // The DataSet name and the table name become element names when the data is written or
            // read as XML, so renaming either one changes that XML shape.
            this.DataSetName = "ProcesoDs";
            this.tablaProceso = new ProcesoDataTable();
            // Adding the table attaches it to this DataSet, and a table can belong to only one
            // DataSet at a time.
            this.Tables.Add(this.tablaProceso);
        }

        public ProcesoDataTable Proceso
        {
            get { return this.tablaProceso; }
        }

        [Serializable]
        public partial class ProcesoDataTable : TypedTableBase<ProcesoRow>
        {
            private DataColumn columnaCodProceso;
            private DataColumn columnaProceso;
            private DataColumn columnaUsuario;
            private DataColumn columnaFecha;
            private DataColumn columnaProcesoTipo;
            private DataColumn columnaEstado;
            private DataColumn columnaEstadoDescripcion;
            private DataColumn columnaEstadoFecha;
            private DataColumn columnaPorc;

            public ProcesoDataTable()
            {
                this.TableName = "Proceso";
                // Columns get their ordinals in the order they are added: CodProceso is 0, Proceso
                // 1, Usuario 2 and so on up to Porc at 8, and a row's ItemArray uses the same
                // order. No column gets a default value, so a freshly created row holds DBNull in
                // all nine fields.
                this.columnaCodProceso = new DataColumn("CodProceso", typeof(decimal));
                this.Columns.Add(this.columnaCodProceso);
                this.columnaProceso = new DataColumn("Proceso", typeof(string));
                this.Columns.Add(this.columnaProceso);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaProcesoTipo = new DataColumn("ProcesoTipo", typeof(string));
                this.Columns.Add(this.columnaProcesoTipo);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaEstadoDescripcion = new DataColumn("EstadoDescripcion", typeof(string));
                this.Columns.Add(this.columnaEstadoDescripcion);
                this.columnaEstadoFecha = new DataColumn("EstadoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaEstadoFecha);
                this.columnaPorc = new DataColumn("Porc", typeof(decimal));
                this.Columns.Add(this.columnaPorc);
            }

            /// <summary>
            /// Deserialization constructor used with [Serializable]; the base DataTable rebuilds
            /// the table's contents from the serialized data.
            /// </summary>
            protected ProcesoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodProcesoColumn
            {
                get { return this.columnaCodProceso; }
            }

            public DataColumn ProcesoColumn
            {
                get { return this.columnaProceso; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn ProcesoTipoColumn
            {
                get { return this.columnaProcesoTipo; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn EstadoDescripcionColumn
            {
                get { return this.columnaEstadoDescripcion; }
            }

            public DataColumn EstadoFechaColumn
            {
                get { return this.columnaEstadoFecha; }
            }

            public DataColumn PorcColumn
            {
                get { return this.columnaPorc; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ProcesoRow this[int index]
            {
                // The cast holds because NewRowFromBuilder builds every row of this table as a
                // ProcesoRow. An index outside 0..Count-1 throws IndexOutOfRangeException.
                get { return (ProcesoRow)this.Rows[index]; }
            }

            public ProcesoRow NewProcesoRow()
            {
                // NewRow returns a detached row with this table's columns. Count does not include
                // it until it is passed to AddProcesoRow.
                return (ProcesoRow)this.NewRow();
            }

            public void AddProcesoRow(ProcesoRow row)
            {
                // Rows.Add throws ArgumentException if the row already belongs to a table, so each
                // new row can be added only once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this to get an empty table, which keeps their results typed
                // as ProcesoDataTable.
                return new ProcesoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // The base NewRow routes through this builder hook, which is how every row of the
                // table becomes a ProcesoRow.
                return new ProcesoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcesoRow);
            }
        }

        public partial class ProcesoRow : DataRow
        {
            /// <summary>
            /// The owning table, kept so each property can reach its DataColumn object without a
            /// lookup by name.
            /// </summary>
            private ProcesoDataTable tabla;

            internal ProcesoRow(DataRowBuilder rb) : base(rb)
            {
                // The builder ties the row to the table that created it, and that table is a
                // ProcesoDataTable, so this cast holds.
                this.tabla = (ProcesoDataTable)this.Table;
            }

            public decimal CodProceso
            {
                // A field that still holds DBNull, as on a new row, fails this cast with
                // InvalidCastException. This row type has no IsNull helpers, so callers check with
                // IsNull(column) before reading.
                get { return (decimal)this[this.tabla.CodProcesoColumn]; }
                set { this[this.tabla.CodProcesoColumn] = value; }
            }

            public string Proceso
            {
                get { return (string)this[this.tabla.ProcesoColumn]; }
                set { this[this.tabla.ProcesoColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }

            public DateTime Fecha
            {
                // Casting DBNull to DateTime throws, so an unset Fecha must be checked with
                // IsNull(FechaColumn) before it is read.
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string ProcesoTipo
            {
                get { return (string)this[this.tabla.ProcesoTipoColumn]; }
                set { this[this.tabla.ProcesoTipoColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string EstadoDescripcion
            {
                get { return (string)this[this.tabla.EstadoDescripcionColumn]; }
                set { this[this.tabla.EstadoDescripcionColumn] = value; }
            }

            public DateTime EstadoFecha
            {
                // Same rule as Fecha: an unset EstadoFecha throws on read until a value is
                // assigned.
                get { return (DateTime)this[this.tabla.EstadoFechaColumn]; }
                set { this[this.tabla.EstadoFechaColumn] = value; }
            }

            public decimal Porc
            {
                // Porc is a decimal column, so an unset value throws here instead of returning
                // zero.
                get { return (decimal)this[this.tabla.PorcColumn]; }
                set { this[this.tabla.PorcColumn] = value; }
            }
        }
    }
}

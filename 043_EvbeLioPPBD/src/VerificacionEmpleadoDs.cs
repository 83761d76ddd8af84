/*
 * Defines a typed ADO.NET DataSet whose constructor creates one table, VerificacionEmpleado_TPP,
 * and registers it in Tables. The table constructor fixes six columns with their names and CLR
 * types, and keeps each DataColumn in a field that a matching Column property returns. Rows hold a
 * reference to their typed table, so every property reads and writes through those cached
 * DataColumn objects instead of looking columns up by name. A row comes from
 * NewVerificacionEmpleado_TPPRow, which goes through DataTable.NewRow and the NewRowFromBuilder
 * override, and joins the table when it is passed to AddVerificacionEmpleado_TPPRow.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado VerificacionEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que VerificacionEmpleadoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class VerificacionEmpleadoDs : DataSet
    {
        /// <summary>
        /// The single table this DataSet creates. The same object is registered in Tables, so the
        /// property and Tables["VerificacionEmpleado_TPP"] reach the same rows.
        /// </summary>
        private VerificacionEmpleado_TPPDataTable tablaVerificacionEmpleado_TPP;

        public VerificacionEmpleadoDs()
        {
            // DataSetName becomes the root element name when the DataSet is written with WriteXml
            // or GetXml.
            this.DataSetName = "VerificacionEmpleadoDs";
            this.tablaVerificacionEmpleado_TPP = new VerificacionEmpleado_TPPDataTable();
            // A DataTable belongs to one DataSet at a time, so adding this instance to another
            // DataSet throws ArgumentException unless it is first removed here.
            this.Tables.Add(this.tablaVerificacionEmpleado_TPP);
        }

        public VerificacionEmpleado_TPPDataTable VerificacionEmpleado_TPP
        {
            get { return this.tablaVerificacionEmpleado_TPP; }
        }

        [Serializable]
        public partial class VerificacionEmpleado_TPPDataTable : TypedTableBase<VerificacionEmpleado_TPPRow>
        {
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodVerificacionTipo;
            private DataColumn columnaFecha;
            private DataColumn columnaCodVerificacionValor;
            private DataColumn columnaUsuario;
            private DataColumn columnaObs;

            public VerificacionEmpleado_TPPDataTable()
            {
                this.TableName = "VerificacionEmpleado_TPP";
                // Columns keep the DataColumn defaults, so each one accepts DBNull and none is a
                // key. The add order fixes the ordinals, from CodEmpleado at 0 to Obs at 5, and
                // ItemArray follows that order.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodVerificacionTipo = new DataColumn("CodVerificacionTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodVerificacionTipo);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaCodVerificacionValor = new DataColumn("CodVerificacionValor", typeof(decimal));
                this.Columns.Add(this.columnaCodVerificacionValor);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            protected VerificacionEmpleado_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodVerificacionTipoColumn
            {
                get { return this.columnaCodVerificacionTipo; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn CodVerificacionValorColumn
            {
                get { return this.columnaCodVerificacionValor; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Counts Rows, which still includes rows marked Deleted until AcceptChanges runs. With
            /// three rows added and one deleted, Count is still 3.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VerificacionEmpleado_TPPRow this[int index]
            {
                get { return (VerificacionEmpleado_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through the NewRowFromBuilder override, so the cast holds. The row is
            /// Detached, with every column DBNull, until its values are set and it is added.
            /// </summary>
            public VerificacionEmpleado_TPPRow NewVerificacionEmpleado_TPPRow()
            {
                return (VerificacionEmpleado_TPPRow)this.NewRow();
            }

            public void AddVerificacionEmpleado_TPPRow(VerificacionEmpleado_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so copies of the table keep the typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VerificacionEmpleado_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VerificacionEmpleado_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VerificacionEmpleado_TPPRow);
            }
        }

        public partial class VerificacionEmpleado_TPPRow : DataRow
        {
            private VerificacionEmpleado_TPPDataTable tabla;

            internal VerificacionEmpleado_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // base(rb) has already attached the row to its table. Caching the typed table lets
                // each property index by DataColumn instead of by name.
                this.tabla = (VerificacionEmpleado_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                // The getters cast directly, so a column holding DBNull throws
                // InvalidCastException. The decimal and DateTime setters cannot store DBNull.
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodVerificacionTipo
            {
                get { return (decimal)this[this.tabla.CodVerificacionTipoColumn]; }
                set { this[this.tabla.CodVerificacionTipoColumn] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public decimal CodVerificacionValor
            {
                get { return (decimal)this[this.tabla.CodVerificacionValorColumn]; }
                set { this[this.tabla.CodVerificacionValorColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// Obs is the only column given a null check here. For the other five, call IsNull with
            /// the matching Column property before reading.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }
        }
    }
}

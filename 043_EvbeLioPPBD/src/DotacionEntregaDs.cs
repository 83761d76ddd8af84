/*
 * Typed DataSet with one table, DotacionEntrega_TPP, where each row holds a string code, start and
 * end DateTime values and a string state. The table keeps its DataColumn objects in fields, and
 * each row keeps its owning table, so row properties index by column object rather than by name.
 * New rows come from NewDotacionEntrega_TPPRow and join the table only through
 * AddDotacionEntrega_TPPRow.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado DotacionEntregaDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que DotacionEntregaBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class DotacionEntregaDs : DataSet
    {
        /// <summary>
        /// The same instance the constructor adds to Tables, so the property and Tables[0] give one
        /// table.
        /// </summary>
        private DotacionEntrega_TPPDataTable tablaDotacionEntrega_TPP;

        public DotacionEntregaDs()
        {
            this.DataSetName = "DotacionEntregaDs";
            this.tablaDotacionEntrega_TPP = new DotacionEntrega_TPPDataTable();
            this.Tables.Add(this.tablaDotacionEntrega_TPP);
        }

        public DotacionEntrega_TPPDataTable DotacionEntrega_TPP
        {
            get { return this.tablaDotacionEntrega_TPP; }
        }

        [Serializable]
        public partial class DotacionEntrega_TPPDataTable : TypedTableBase<DotacionEntrega_TPPRow>
        {
            /// <summary>
            /// Set once in the constructor and read by the row accessors through the ...Column
            /// properties.
            /// </summary>
            private DataColumn columnaCodDotacionEntrega;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaEstado;

            public DotacionEntrega_TPPDataTable()
            {
                this.TableName = "DotacionEntrega_TPP";
                // The order of these adds fixes the ordinals: CodDotacionEntrega 0, FechaIni 1,
                // FechaFin 2, Estado 3.
                this.columnaCodDotacionEntrega = new DataColumn("CodDotacionEntrega", typeof(string));
                this.Columns.Add(this.columnaCodDotacionEntrega);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
            }

            /// <summary>
            /// Runs when the table is deserialized and hands the serialized data to DataTable's own
            /// serialization constructor.
            /// </summary>
            protected DotacionEntrega_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodDotacionEntregaColumn
            {
                get { return this.columnaCodDotacionEntrega; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            /// <summary>
            /// Number of rows currently in the collection, 0 for an empty table.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public DotacionEntrega_TPPRow this[int index]
            {
                get { return (DotacionEntrega_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the cast holds; the row stays detached
            /// until it is added.
            /// </summary>
            public DotacionEntrega_TPPRow NewDotacionEntrega_TPPRow()
            {
                return (DotacionEntrega_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table.
            /// </summary>
            public void AddDotacionEntrega_TPPRow(DotacionEntrega_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so their copies are again this typed table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DotacionEntrega_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DotacionEntrega_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DotacionEntrega_TPPRow);
            }
        }

        public partial class DotacionEntrega_TPPRow : DataRow
        {
            private DotacionEntrega_TPPDataTable tabla;

            /// <summary>
            /// The builder ties the row to its table before this body runs, so Table is already the
            /// owning DotacionEntrega_TPPDataTable.
            /// </summary>
            internal DotacionEntrega_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DotacionEntrega_TPPDataTable)this.Table;
            }

            public string CodDotacionEntrega
            {
                get { return (string)this[this.tabla.CodDotacionEntregaColumn]; }
                set { this[this.tabla.CodDotacionEntregaColumn] = value; }
            }

            public DateTime FechaIni
            {
                // A DBNull FechaIni makes this unbox throw InvalidCastException; test it first
                // with IsNull(tabla.FechaIniColumn).
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public string Estado
            {
                // Casting DBNull to string also throws, so a null Estado fails in the same way.
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }
        }
    }
}

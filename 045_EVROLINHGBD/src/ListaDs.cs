/*
 * Holds records of one kind in memory as a typed DataSet with a single table, Lista_TH, whose four
 * columns CodLista, Descripcion, Tipo and Usuario are all strings. The DataSet constructor builds
 * the table and registers it. The table constructor creates each column, adds it and keeps it in a
 * field. Every Lista_THRow reads and writes its cells through those fields on the table that owns
 * it. A caller gets a row from NewLista_THRow, fills it through the typed properties, then
 * attaches it with AddLista_THRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ListaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ListaDs : DataSet
    {
        /// <summary>
        /// Created once by the constructor and the same object that Tables holds, so Lista_TH and
        /// Tables["Lista_TH"] reach the same rows.
        /// </summary>
        private Lista_THDataTable tablaLista_TH;

        public ListaDs()
        {
            this.DataSetName = "ListaDs";
            this.tablaLista_TH = new Lista_THDataTable();
            this.Tables.Add(this.tablaLista_TH);
        }

        public Lista_THDataTable Lista_TH
        {
            get { return this.tablaLista_TH; }
        }

        [Serializable]
        public partial class Lista_THDataTable : TypedTableBase<Lista_THRow>
        {
            private DataColumn columnaCodLista;
            private DataColumn columnaDescripcion;
            private DataColumn columnaTipo;
            private DataColumn columnaUsuario;

            /// <summary>
            /// The order of the Columns.Add calls fixes the column positions: CodLista is 0,
            /// Descripcion 1, Tipo 2 and Usuario 3, both in Columns and in a row's ItemArray.
            /// </summary>
            public Lista_THDataTable()
            {
                this.TableName = "Lista_TH";
                this.columnaCodLista = new DataColumn("CodLista", typeof(string));
                this.Columns.Add(this.columnaCodLista);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
            }

            protected Lista_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodListaColumn
            {
                get { return this.columnaCodLista; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid indexes run from 0 to Count - 1; outside that range the row collection throws
            /// IndexOutOfRangeException.
            /// </summary>
            public Lista_THRow this[int index]
            {
                get { return (Lista_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// The base NewRow builds the row through the NewRowFromBuilder override below, which
            /// is why this cast holds. The row it returns is detached, and every cell starts as
            /// DBNull because no column sets a DefaultValue.
            /// </summary>
            public Lista_THRow NewLista_THRow()
            {
                return (Lista_THRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentException for a row that already belongs to a table,
            /// including this one.
            /// </summary>
            public void AddLista_THRow(Lista_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets the base DataTable produce a Lista_THDataTable rather than a plain DataTable
            /// when it makes a fresh instance, as Clone and Copy do.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Lista_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Lista_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Lista_THRow);
            }
        }

        public partial class Lista_THRow : DataRow
        {
            private Lista_THDataTable tabla;

            /// <summary>
            /// The builder has already tied the row to its table, so Table is the owning
            /// Lista_THDataTable; caching it avoids a cast on every property access.
            /// </summary>
            internal Lista_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Lista_THDataTable)this.Table;
            }

            public string CodLista
            {
                // A DBNull cell cannot be cast to string and throws InvalidCastException, so
                // reading CodLista on a fresh row fails until a value is assigned; the other three
                // getters behave the same way.
                get { return (string)this[this.tabla.CodListaColumn]; }
                set { this[this.tabla.CodListaColumn] = value; }
            }

            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            public string Tipo
            {
                get { return (string)this[this.tabla.TipoColumn]; }
                set { this[this.tabla.TipoColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }
        }
    }
}

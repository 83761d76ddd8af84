/*
 * A typed DataSet holding one table, ListaDet_TH, with five string columns: CodLista, Valor,
 * Etiqueta, Estado and Obs. The DataSet constructor builds the table, and the table's constructor
 * creates and registers its columns. The table overrides the row factory so that DataTable
 * produces ListaDet_THRow objects. Each row keeps a reference to its owning table and reads and
 * writes cells through that table's stored column objects. A caller gets a row from
 * NewListaDet_THRow, sets its fields, then adds it with AddListaDet_THRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ListaDetDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ListaDetDs : DataSet
    {
        private ListaDet_THDataTable tablaListaDet_TH;

        public ListaDetDs()
        {
            this.DataSetName = "ListaDetDs";
            // The same instance is kept in the field and added to Tables, so the ListaDet_TH
            // property and Tables["ListaDet_TH"] refer to one table.
            this.tablaListaDet_TH = new ListaDet_THDataTable();
            this.Tables.Add(this.tablaListaDet_TH);
        }

        public ListaDet_THDataTable ListaDet_TH
        {
            get { return this.tablaListaDet_TH; }
        }

        [Serializable]
        public partial class ListaDet_THDataTable : TypedTableBase<ListaDet_THRow>
        {
            private DataColumn columnaCodLista;
            private DataColumn columnaValor;
            private DataColumn columnaEtiqueta;
            private DataColumn columnaEstado;
            private DataColumn columnaObs;

            public ListaDet_THDataTable()
            {
                this.TableName = "ListaDet_TH";
                this.columnaCodLista = new DataColumn("CodLista", typeof(string));
                this.Columns.Add(this.columnaCodLista);
                this.columnaValor = new DataColumn("Valor", typeof(string));
                this.Columns.Add(this.columnaValor);
                this.columnaEtiqueta = new DataColumn("Etiqueta", typeof(string));
                this.Columns.Add(this.columnaEtiqueta);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// This deserialization path hands all work to the base and does not assign the column
            /// fields, so the ...Column properties return null on a table built this way.
            /// </summary>
            protected ListaDet_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodListaColumn
            {
                get { return this.columnaCodLista; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn EtiquetaColumn
            {
                get { return this.columnaEtiqueta; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            /// <summary>
            /// Rows.Count includes rows marked deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast succeeds for rows made through NewRowFromBuilder; an index outside
            /// 0..Count-1 throws from the Rows collection.
            /// </summary>
            public ListaDet_THRow this[int index]
            {
                get { return (ListaDet_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow calls NewRowFromBuilder below, so the result is a ListaDet_THRow. It is
            /// detached and not counted until it is passed to AddListaDet_THRow.
            /// </summary>
            public ListaDet_THRow NewListaDet_THRow()
            {
                return (ListaDet_THRow)this.NewRow();
            }

            public void AddListaDet_THRow(ListaDet_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when cloning or copying, so copies stay of this typed class and
            /// build their own columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ListaDet_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ListaDet_THRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ListaDet_THRow);
            }
        }

        public partial class ListaDet_THRow : DataRow
        {
            private ListaDet_THDataTable tabla;

            /// <summary>
            /// Table is already set by the builder here, and every property below resolves its
            /// column through this cached table.
            /// </summary>
            internal ListaDet_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ListaDet_THDataTable)this.Table;
            }

            public string CodLista
            {
                // The columns have no default value, so a new row's unset cell holds DBNull and
                // this cast throws InvalidCastException; the other getters behave the same way.
                get { return (string)this[this.tabla.CodListaColumn]; }
                set { this[this.tabla.CodListaColumn] = value; }
            }

            public string Valor
            {
                get { return (string)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public string Etiqueta
            {
                get { return (string)this[this.tabla.EtiquetaColumn]; }
                set { this[this.tabla.EtiquetaColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }
        }
    }
}

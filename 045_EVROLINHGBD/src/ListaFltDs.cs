/*
 * Holds filter entries in memory as a typed DataSet with one table, Filtro. Its columns are three
 * strings, Codigo, Descripcion and Tipo, and one decimal, Elementos. The constructors build the
 * table and add its columns in a fixed order, and each FiltroRow reaches its cells through the
 * column fields of the table that owns it. A caller gets a row with NewFiltroRow, sets its
 * properties and attaches it with AddFiltroRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ListaFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ListaFltDs : DataSet
    {
        /// <summary>
        /// Created in the constructor. It is the same instance held in Tables, so changes through
        /// Filtro show in Tables["Filtro"].
        /// </summary>
        private FiltroDataTable tablaFiltro;

        public ListaFltDs()
        {
            this.DataSetName = "ListaFltDs";
            this.tablaFiltro = new FiltroDataTable();
            this.Tables.Add(this.tablaFiltro);
        }

        public FiltroDataTable Filtro
        {
            get { return this.tablaFiltro; }
        }

        [Serializable]
        public partial class FiltroDataTable : TypedTableBase<FiltroRow>
        {
            private DataColumn columnaCodigo;
            private DataColumn columnaDescripcion;
            private DataColumn columnaTipo;
            private DataColumn columnaElementos;

            /// <summary>
            /// Column positions follow the order of the Add calls: Codigo 0, Descripcion 1, Tipo 2
            /// and Elementos 3.
            /// </summary>
            public FiltroDataTable()
            {
                this.TableName = "Filtro";
                this.columnaCodigo = new DataColumn("Codigo", typeof(string));
                this.Columns.Add(this.columnaCodigo);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
                // Elementos is the only non-string column, and its cells hold decimal values.
                this.columnaElementos = new DataColumn("Elementos", typeof(decimal));
                this.Columns.Add(this.columnaElementos);
            }

            protected FiltroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodigoColumn
            {
                get { return this.columnaCodigo; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            public DataColumn ElementosColumn
            {
                get { return this.columnaElementos; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index below 0 or at or above Count makes the row collection throw
            /// IndexOutOfRangeException.
            /// </summary>
            public FiltroRow this[int index]
            {
                get { return (FiltroRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose four cells start as DBNull. The row stays out of Rows
            /// until AddFiltroRow is called.
            /// </summary>
            public FiltroRow NewFiltroRow()
            {
                return (FiltroRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException if the row is already in a table, this one included.
            /// </summary>
            public void AddFiltroRow(FiltroRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiltroDataTable();
            }

            /// <summary>
            /// Called by the base NewRow, so every row the table creates is a FiltroRow; the casts
            /// in the indexer and in NewFiltroRow depend on this.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiltroRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiltroRow);
            }
        }

        public partial class FiltroRow : DataRow
        {
            private FiltroDataTable tabla;

            /// <summary>
            /// Caches the owning table so the properties below can reach its column fields
            /// directly.
            /// </summary>
            internal FiltroRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FiltroDataTable)this.Table;
            }

            public string Codigo
            {
                // The string cast throws InvalidCastException while the cell is DBNull, as it is
                // on a new row.
                get { return (string)this[this.tabla.CodigoColumn]; }
                set { this[this.tabla.CodigoColumn] = value; }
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

            public decimal Elementos
            {
                // This getter unboxes to decimal, so an Elementos cell that still holds DBNull
                // throws InvalidCastException here.
                get { return (decimal)this[this.tabla.ElementosColumn]; }
                set { this[this.tabla.ElementosColumn] = value; }
            }
        }
    }
}

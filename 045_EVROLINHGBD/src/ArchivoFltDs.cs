/*
 * Holds a serializable in-memory DataSet with one table, Filtro, whose four columns are a decimal
 * code, two strings and a DateTime. The DataSet constructor creates the table and registers it in
 * Tables. The table constructor defines the columns and keeps each DataColumn in a field.
 * FiltroRow reads those fields through its cached table reference to get and set typed cell
 * values. Rows come from NewFiltroRow, are filled through the properties and are attached with
 * AddFiltroRow.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ArchivoFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ArchivoFltDs : DataSet
    {
        private FiltroDataTable tablaFiltro;

        public ArchivoFltDs()
        {
            this.DataSetName = "ArchivoFltDs";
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
            private DataColumn columnaCodArchivo;
            private DataColumn columnaArchivoNombre;
            private DataColumn columnaFormato;
            private DataColumn columnaFecha;

            public FiltroDataTable()
            {
                this.TableName = "Filtro";
                // Ordinals follow this order: CodArchivo 0, ArchivoNombre 1, Formato 2, Fecha 3.
                // With no DefaultValue set, each cell of a new row starts as DBNull.
                this.columnaCodArchivo = new DataColumn("CodArchivo", typeof(decimal));
                this.Columns.Add(this.columnaCodArchivo);
                this.columnaArchivoNombre = new DataColumn("ArchivoNombre", typeof(string));
                this.Columns.Add(this.columnaArchivoNombre);
                this.columnaFormato = new DataColumn("Formato", typeof(string));
                this.Columns.Add(this.columnaFormato);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
            }

            protected FiltroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodArchivoColumn
            {
                get { return this.columnaCodArchivo; }
            }

            public DataColumn ArchivoNombreColumn
            {
                get { return this.columnaArchivoNombre; }
            }

            public DataColumn FormatoColumn
            {
                get { return this.columnaFormato; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            /// <summary>
            /// Rows.Count includes rows marked Deleted until AcceptChanges removes them, so Count
            /// can exceed the number of undeleted rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiltroRow this[int index]
            {
                // An index outside 0 to Count - 1 makes Rows[index] throw
                // IndexOutOfRangeException.
                get { return (FiltroRow)this.Rows[index]; }
            }

            public FiltroRow NewFiltroRow()
            {
                return (FiltroRow)this.NewRow();
            }

            public void AddFiltroRow(FiltroRow row)
            {
                // Rows.Add throws if the row already belongs to this or another table, so each
                // FiltroRow can be added only once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call CreateInstance to get the new table, so the copy is a
                // FiltroDataTable rather than a plain DataTable.
                return new FiltroDataTable();
            }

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

            internal FiltroRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FiltroDataTable)this.Table;
            }

            public decimal CodArchivo
            {
                // The cell holds a boxed decimal, so the unboxing cast works once a value is set.
                // A DBNull cell throws InvalidCastException.
                get { return (decimal)this[this.tabla.CodArchivoColumn]; }
                set { this[this.tabla.CodArchivoColumn] = value; }
            }

            public string ArchivoNombre
            {
                get { return (string)this[this.tabla.ArchivoNombreColumn]; }
                set { this[this.tabla.ArchivoNombreColumn] = value; }
            }

            public string Formato
            {
                get { return (string)this[this.tabla.FormatoColumn]; }
                set { this[this.tabla.FormatoColumn] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }
        }
    }
}

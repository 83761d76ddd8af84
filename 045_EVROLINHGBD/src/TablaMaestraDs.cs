/*
 * Holds a strongly typed in-memory table of eight string columns inside a DataSet. The DataSet
 * constructor builds the table, and the table's constructor creates the columns in a fixed order.
 * The table's overrides make every row it creates an instance of the typed row class. Each row
 * reaches its cells through the column objects of the table it caches. Only the Tabla column also
 * has methods to test for DBNull and to set it, so it is the one column that code here expects to
 * be empty. Callers create a row with the table's New method, fill it, then add it with the Add
 * method.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado TablaMaestraDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class TablaMaestraDs : DataSet
    {
        /// <summary>
        /// Assigned in the constructor; the ParametroEntrada property returns this instance, which
        /// is also the one registered in Tables.
        /// </summary>
        private ParametroEntradaDataTable tablaParametroEntrada;

        public TablaMaestraDs()
        {
            this.DataSetName = "TablaMaestraDs";
            this.tablaParametroEntrada = new ParametroEntradaDataTable();
            // Registering the table under its TableName makes Tables["ParametroEntrada"] return
            // this same object.
            this.Tables.Add(this.tablaParametroEntrada);
        }

        public ParametroEntradaDataTable ParametroEntrada
        {
            get { return this.tablaParametroEntrada; }
        }

        [Serializable]
        public partial class ParametroEntradaDataTable : TypedTableBase<ParametroEntradaRow>
        {
            /// <summary>
            /// The column objects are kept as fields so that the row properties index cells by
            /// DataColumn instead of looking each column up by name.
            /// </summary>
            private DataColumn columnaColumna;
            private DataColumn columnaValorXDefecto;
            private DataColumn columnaTipoDato;
            private DataColumn columnaControlVisual;
            private DataColumn columnaTabla;
            private DataColumn columnaCodigoCampo;
            private DataColumn columnaDescripcionCampo;
            private DataColumn columnaCondicion;

            public ParametroEntradaDataTable()
            {
                this.TableName = "ParametroEntrada";
                // Columns are added in this order, so their ordinals run from 0 for Columna to 7
                // for Condicion, matching the order of a row's ItemArray. No defaults are set, so
                // each cell of a new row starts as DBNull.
                this.columnaColumna = new DataColumn("Columna", typeof(string));
                this.Columns.Add(this.columnaColumna);
                this.columnaValorXDefecto = new DataColumn("ValorXDefecto", typeof(string));
                this.Columns.Add(this.columnaValorXDefecto);
                this.columnaTipoDato = new DataColumn("TipoDato", typeof(string));
                this.Columns.Add(this.columnaTipoDato);
                this.columnaControlVisual = new DataColumn("ControlVisual", typeof(string));
                this.Columns.Add(this.columnaControlVisual);
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaCodigoCampo = new DataColumn("CodigoCampo", typeof(string));
                this.Columns.Add(this.columnaCodigoCampo);
                this.columnaDescripcionCampo = new DataColumn("DescripcionCampo", typeof(string));
                this.Columns.Add(this.columnaDescripcionCampo);
                this.columnaCondicion = new DataColumn("Condicion", typeof(string));
                this.Columns.Add(this.columnaCondicion);
            }

            protected ParametroEntradaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ColumnaColumn
            {
                get { return this.columnaColumna; }
            }

            public DataColumn ValorXDefectoColumn
            {
                get { return this.columnaValorXDefecto; }
            }

            public DataColumn TipoDatoColumn
            {
                get { return this.columnaTipoDato; }
            }

            public DataColumn ControlVisualColumn
            {
                get { return this.columnaControlVisual; }
            }

            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn CodigoCampoColumn
            {
                get { return this.columnaCodigoCampo; }
            }

            public DataColumn DescripcionCampoColumn
            {
                get { return this.columnaDescripcionCampo; }
            }

            public DataColumn CondicionColumn
            {
                get { return this.columnaCondicion; }
            }

            /// <summary>
            /// Same value as Rows.Count, so rows that are marked deleted but not yet accepted are
            /// still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ParametroEntradaRow this[int index]
            {
                // Casts the row at the given position; an index outside 0 to Count-1 throws from
                // the DataRowCollection.
                get { return (ParametroEntradaRow)this.Rows[index]; }
            }

            public ParametroEntradaRow NewParametroEntradaRow()
            {
                // NewRow calls NewRowFromBuilder below, so the cast succeeds. The new row is
                // detached until it is passed to AddParametroEntradaRow.
                return (ParametroEntradaRow)this.NewRow();
            }

            public void AddParametroEntradaRow(ParametroEntradaRow row)
            {
                // Rows.Add throws if the row already belongs to a table or was created by a
                // different table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Used when the table is cloned or copied, so that the copy keeps the typed table
                // class.
                return new ParametroEntradaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParametroEntradaRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the typed row class to the base DataTable, matching what
                // NewRowFromBuilder creates.
                return typeof(ParametroEntradaRow);
            }
        }

        public partial class ParametroEntradaRow : DataRow
        {
            private ParametroEntradaDataTable tabla;

            internal ParametroEntradaRow(DataRowBuilder rb) : base(rb)
            {
                // The builder already sets Table on a detached row, so this cache is valid before
                // the row is added to Rows.
                this.tabla = (ParametroEntradaDataTable)this.Table;
            }

            public string Columna
            {
                // The getters cast the cell straight to string. A cell holding DBNull, such as any
                // unset cell of a new row, makes the getter throw InvalidCastException instead of
                // returning null.
                get { return (string)this[this.tabla.ColumnaColumn]; }
                set { this[this.tabla.ColumnaColumn] = value; }
            }

            public string ValorXDefecto
            {
                get { return (string)this[this.tabla.ValorXDefectoColumn]; }
                set { this[this.tabla.ValorXDefectoColumn] = value; }
            }

            public string TipoDato
            {
                get { return (string)this[this.tabla.TipoDatoColumn]; }
                set { this[this.tabla.TipoDatoColumn] = value; }
            }

            public string ControlVisual
            {
                get { return (string)this[this.tabla.ControlVisualColumn]; }
                set { this[this.tabla.ControlVisualColumn] = value; }
            }

            public string Tabla
            {
                // Throws InvalidCastException when the cell is DBNull, so check IsTablaNull first.
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            public bool IsTablaNull()
            {
                return this.IsNull(this.tabla.TablaColumn);
            }

            /// <summary>
            /// Writes Convert.DBNull, which is DBNull.Value. Afterwards IsTablaNull returns true
            /// and the Tabla getter throws until a string is assigned again.
            /// </summary>
            public void SetTablaNull()
            {
                this[this.tabla.TablaColumn] = Convert.DBNull;
            }

            public string CodigoCampo
            {
                // Like the other getters, this one has no null test method, so a DBNull cell here
                // can only be detected through the row's general IsNull with CodigoCampoColumn.
                get { return (string)this[this.tabla.CodigoCampoColumn]; }
                set { this[this.tabla.CodigoCampoColumn] = value; }
            }

            public string DescripcionCampo
            {
                get { return (string)this[this.tabla.DescripcionCampoColumn]; }
                set { this[this.tabla.DescripcionCampoColumn] = value; }
            }

            public string Condicion
            {
                get { return (string)this[this.tabla.CondicionColumn]; }
                set { this[this.tabla.CondicionColumn] = value; }
            }
        }
    }
}

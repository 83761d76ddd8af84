/*
 * Holds rows of objective and goal texts, with two dates and a percentage weight, in one typed
 * table inside a DataSet. The DataSet constructor builds the table, which creates each column and
 * keeps a field for it, and the typed rows read and write through those fields.
 * NewObjetivoEvaluacionEmpleado_TEDRow creates a row detached,
 * AddObjetivoEvaluacionEmpleado_TEDRow puts it in the table, and the indexer reads rows back by
 * position up to Count.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado ObjetivoEvaluacionEmpleadoDs de ObjetivoEvaluacionEmpleadoBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ObjetivoEvaluacionEmpleadoDs : DataSet
    {
        /// <summary>
        /// Created once, added to Tables, and returned unchanged by the typed property.
        /// </summary>
        private ObjetivoEvaluacionEmpleado_TEDDataTable tablaObjetivoEvaluacionEmpleado_TED;

        public ObjetivoEvaluacionEmpleadoDs()
        {
            this.DataSetName = "ObjetivoEvaluacionEmpleadoDs";
            this.tablaObjetivoEvaluacionEmpleado_TED = new ObjetivoEvaluacionEmpleado_TEDDataTable();
            this.Tables.Add(this.tablaObjetivoEvaluacionEmpleado_TED);
        }

        public ObjetivoEvaluacionEmpleado_TEDDataTable ObjetivoEvaluacionEmpleado_TED
        {
            get { return this.tablaObjetivoEvaluacionEmpleado_TED; }
        }

        [Serializable]
        public partial class ObjetivoEvaluacionEmpleado_TEDDataTable : TypedTableBase<ObjetivoEvaluacionEmpleado_TEDRow>
        {
            /// <summary>
            /// Kept so the accessors and row properties share the table's DataColumn objects.
            /// </summary>
            private DataColumn columnaDescMeta;
            private DataColumn columnaFechaConcertacion;
            private DataColumn columnaFechaMeta;
            private DataColumn columnaMeta;
            private DataColumn columnaObjetivo;
            private DataColumn columnaPesoPorcentual;

            public ObjetivoEvaluacionEmpleado_TEDDataTable()
            {
                this.TableName = "ObjetivoEvaluacionEmpleado_TED";
                this.columnaDescMeta = new DataColumn("DescMeta", typeof(string));
                this.Columns.Add(this.columnaDescMeta);
                // FechaConcertacion and FechaMeta are DateTime columns; like the rest, they are
                // DBNull on a new row until set.
                this.columnaFechaConcertacion = new DataColumn("FechaConcertacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaConcertacion);
                this.columnaFechaMeta = new DataColumn("FechaMeta", typeof(DateTime));
                this.Columns.Add(this.columnaFechaMeta);
                this.columnaMeta = new DataColumn("Meta", typeof(string));
                this.Columns.Add(this.columnaMeta);
                this.columnaObjetivo = new DataColumn("Objetivo", typeof(string));
                this.Columns.Add(this.columnaObjetivo);
                // PesoPorcentual is decimal, so a weight such as 12.5 is held exactly as 12.5m.
                this.columnaPesoPorcentual = new DataColumn("PesoPorcentual", typeof(decimal));
                this.Columns.Add(this.columnaPesoPorcentual);
            }

            /// <summary>
            /// Deserialization constructor: the base rebuilds the table from info.
            /// </summary>
            protected ObjetivoEvaluacionEmpleado_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn DescMetaColumn
            {
                get { return this.columnaDescMeta; }
            }

            public DataColumn FechaConcertacionColumn
            {
                get { return this.columnaFechaConcertacion; }
            }

            public DataColumn FechaMetaColumn
            {
                get { return this.columnaFechaMeta; }
            }

            public DataColumn MetaColumn
            {
                get { return this.columnaMeta; }
            }

            public DataColumn ObjetivoColumn
            {
                get { return this.columnaObjetivo; }
            }

            public DataColumn PesoPorcentualColumn
            {
                get { return this.columnaPesoPorcentual; }
            }

            /// <summary>
            /// Includes rows marked deleted until changes are accepted, so indexing up to Count can
            /// reach such rows, whose fields then throw DeletedRowInaccessibleException when read.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index outside 0 to Count - 1 throws IndexOutOfRangeException from Rows.
            /// </summary>
            public ObjetivoEvaluacionEmpleado_TEDRow this[int index]
            {
                get { return (ObjetivoEvaluacionEmpleado_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row carries this table's columns but stays detached until it is added.
            /// </summary>
            public ObjetivoEvaluacionEmpleado_TEDRow NewObjetivoEvaluacionEmpleado_TEDRow()
            {
                return (ObjetivoEvaluacionEmpleado_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException if the row already belongs to a table.
            /// </summary>
            public void AddObjetivoEvaluacionEmpleado_TEDRow(ObjetivoEvaluacionEmpleado_TEDRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new ObjetivoEvaluacionEmpleado_TEDDataTable();
            }

            /// <summary>
            /// Every row the table creates passes through here, so the casts in
            /// NewObjetivoEvaluacionEmpleado_TEDRow and in the indexer hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ObjetivoEvaluacionEmpleado_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ObjetivoEvaluacionEmpleado_TEDRow);
            }
        }

        public partial class ObjetivoEvaluacionEmpleado_TEDRow : DataRow
        {
            private ObjetivoEvaluacionEmpleado_TEDDataTable tabla;

            internal ObjetivoEvaluacionEmpleado_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The DataRow base sets Table from the builder, so this cast holds for rows this
                // table built.
                this.tabla = (ObjetivoEvaluacionEmpleado_TEDDataTable)this.Table;
            }

            public string DescMeta
            {
                get { return (string)this[this.tabla.DescMetaColumn]; }
                set { this[this.tabla.DescMetaColumn] = value; }
            }

            /// <summary>
            /// Reading a date that was never set throws InvalidCastException, since the field is
            /// DBNull.
            /// </summary>
            public DateTime FechaConcertacion
            {
                get { return (DateTime)this[this.tabla.FechaConcertacionColumn]; }
                set { this[this.tabla.FechaConcertacionColumn] = value; }
            }

            public DateTime FechaMeta
            {
                get { return (DateTime)this[this.tabla.FechaMetaColumn]; }
                set { this[this.tabla.FechaMetaColumn] = value; }
            }

            public string Meta
            {
                get { return (string)this[this.tabla.MetaColumn]; }
                set { this[this.tabla.MetaColumn] = value; }
            }

            public string Objetivo
            {
                get { return (string)this[this.tabla.ObjetivoColumn]; }
                set { this[this.tabla.ObjetivoColumn] = value; }
            }

            /// <summary>
            /// The row has no typed null checks. Before reading a field that may be DBNull, use
            /// IsNull with the table's PesoPorcentualColumn or the matching ...Column accessor.
            /// </summary>
            public decimal PesoPorcentual
            {
                get { return (decimal)this[this.tabla.PesoPorcentualColumn]; }
                set { this[this.tabla.PesoPorcentualColumn] = value; }
            }

        }
    }
}

/*
 * Defines a DataSet with one typed table, CalificacionEvaluacion2_TED, of two decimal columns,
 * Calificacion and CodAtributoTipo, and a row class with a property for each. The DataSet keeps
 * the table in a field and exposes it as a property. The table adds a row count, a typed indexer
 * and methods to create and add rows. To add data, a caller builds a row with
 * NewCalificacionEvaluacion2_TEDRow, sets both values, and then adds it with
 * AddCalificacionEvaluacion2_TEDRow.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacion2Ds de CalificacionEvaluacion2BD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacion2Ds : DataSet
    {
        /// <summary>
        /// The same table object is both added to Tables and returned by the property, so both
        /// paths reach the same rows.
        /// </summary>
        private CalificacionEvaluacion2_TEDDataTable tablaCalificacionEvaluacion2_TED;

        public CalificacionEvaluacion2Ds()
        {
            this.DataSetName = "CalificacionEvaluacion2Ds";
            this.tablaCalificacionEvaluacion2_TED = new CalificacionEvaluacion2_TEDDataTable();
            this.Tables.Add(this.tablaCalificacionEvaluacion2_TED);
        }

        public CalificacionEvaluacion2_TEDDataTable CalificacionEvaluacion2_TED
        {
            get { return this.tablaCalificacionEvaluacion2_TED; }
        }

        [Serializable]
        public partial class CalificacionEvaluacion2_TEDDataTable : TypedTableBase<CalificacionEvaluacion2_TEDRow>
        {
            private DataColumn columnaCalificacion;
            private DataColumn columnaCodAtributoTipo;

            public CalificacionEvaluacion2_TEDDataTable()
            {
                this.TableName = "CalificacionEvaluacion2_TED";
                this.columnaCalificacion = new DataColumn("Calificacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacion);
                this.columnaCodAtributoTipo = new DataColumn("CodAtributoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodAtributoTipo);
            }

            protected CalificacionEvaluacion2_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CalificacionColumn
            {
                get { return this.columnaCalificacion; }
            }

            public DataColumn CodAtributoTipoColumn
            {
                get { return this.columnaCodAtributoTipo; }
            }

            /// <summary>
            /// Counts the entries in Rows, which include rows marked deleted until their changes
            /// are accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CalificacionEvaluacion2_TEDRow this[int index]
            {
                // The index runs from 0 to Count minus 1, and the collection throws outside that
                // range; with three rows, this[2] is the last one.
                get { return (CalificacionEvaluacion2_TEDRow)this.Rows[index]; }
            }

            public CalificacionEvaluacion2_TEDRow NewCalificacionEvaluacion2_TEDRow()
            {
                // NewRow returns a detached row built by NewRowFromBuilder, so the cast succeeds;
                // the row is not in the table until it is added.
                return (CalificacionEvaluacion2_TEDRow)this.NewRow();
            }

            public void AddCalificacionEvaluacion2_TEDRow(CalificacionEvaluacion2_TEDRow row)
            {
                // Rows.Add attaches a detached row, and throws if the row already belongs to a
                // table.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new CalificacionEvaluacion2_TEDDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CalificacionEvaluacion2_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CalificacionEvaluacion2_TEDRow);
            }
        }

        public partial class CalificacionEvaluacion2_TEDRow : DataRow
        {
            private CalificacionEvaluacion2_TEDDataTable tabla;

            internal CalificacionEvaluacion2_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CalificacionEvaluacion2_TEDDataTable)this.Table;
            }

            public decimal Calificacion
            {
                // Both properties unbox the cell as decimal, so a DBNull cell, such as one never
                // set on a new row, throws on read.
                get { return (decimal)this[this.tabla.CalificacionColumn]; }
                set { this[this.tabla.CalificacionColumn] = value; }
            }

            public decimal CodAtributoTipo
            {
                get { return (decimal)this[this.tabla.CodAtributoTipoColumn]; }
                set { this[this.tabla.CodAtributoTipoColumn] = value; }
            }

        }
    }
}

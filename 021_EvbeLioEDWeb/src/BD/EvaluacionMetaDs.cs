/*
 * Declares an in-memory typed DataSet holding one table, EvaluacionMeta_TED, with five columns,
 * plus a typed row class whose properties read and write those columns through cached DataColumn
 * objects. The DataSet constructor builds the table, whose own constructor creates the columns,
 * and then registers it in Tables, so a lookup by the name EvaluacionMeta_TED finds this typed
 * instance. Rows are created through the table's NewRowFromBuilder override. That makes every row
 * an EvaluacionMeta_TEDRow and lets each row cache its owning table. Nothing here touches a
 * database; the table only holds what a caller loads into it.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionMetaDs de EvaluacionMetaBD, en su forma mas simple: la tabla EvaluacionMeta_TED con las columnas y la fila tipada que leen sus
    /// pantallas; Motor.CargarDatos la llena.
    /// </summary>
    [Serializable]
    public partial class EvaluacionMetaDs : DataSet
    {
        /// <summary>
        /// This is the same instance the constructor adds to Tables, and the typed property returns
        /// it without a lookup by name.
        /// </summary>
        private EvaluacionMeta_TEDDataTable tablaEvaluacionMeta_TED;

        public EvaluacionMetaDs()
        {
            this.DataSetName = "EvaluacionMetaDs";
            // The table is created before Tables.Add, so when it is registered under
            // EvaluacionMeta_TED it already has its name and all five columns.
            this.tablaEvaluacionMeta_TED = new EvaluacionMeta_TEDDataTable();
            this.Tables.Add(this.tablaEvaluacionMeta_TED);
        }

        public EvaluacionMeta_TEDDataTable EvaluacionMeta_TED
        {
            get { return this.tablaEvaluacionMeta_TED; }
        }

        [Serializable]
        public partial class EvaluacionMeta_TEDDataTable : TypedTableBase<EvaluacionMeta_TEDRow>
        {
            /// <summary>
            /// The column objects are kept in fields so that row properties and callers reach a
            /// column directly instead of looking it up by name in Columns.
            /// </summary>
            private DataColumn columnaCodEvaluacionMeta;
            private DataColumn columnaEvaluacionMeta;
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCalificacion;

            public EvaluacionMeta_TEDDataTable()
            {
                this.TableName = "EvaluacionMeta_TED";
                // Columns are added in this order, so their ordinals run from CodEvaluacionMeta at
                // 0 to Calificacion at 4, which matters to any code that reads cells by position.
                this.columnaCodEvaluacionMeta = new DataColumn("CodEvaluacionMeta", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacionMeta);
                this.columnaEvaluacionMeta = new DataColumn("EvaluacionMeta", typeof(string));
                this.Columns.Add(this.columnaEvaluacionMeta);
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCalificacion = new DataColumn("Calificacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacion);
            }

            protected EvaluacionMeta_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEvaluacionMetaColumn
            {
                get { return this.columnaCodEvaluacionMeta; }
            }

            public DataColumn EvaluacionMetaColumn
            {
                get { return this.columnaEvaluacionMeta; }
            }

            public DataColumn CodEvaluacionColumn
            {
                get { return this.columnaCodEvaluacion; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CalificacionColumn
            {
                get { return this.columnaCalificacion; }
            }

            /// <summary>
            /// DataTable calls this when it clones or copies itself, so the copy is again an
            /// EvaluacionMeta_TEDDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvaluacionMeta_TEDDataTable();
            }

            /// <summary>
            /// Each row the table creates, including rows added by NewRow, comes through here, so
            /// casting any row of this table to EvaluacionMeta_TEDRow succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionMeta_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvaluacionMeta_TEDRow);
            }
        }

        public partial class EvaluacionMeta_TEDRow : DataRow
        {
            private EvaluacionMeta_TEDDataTable tabla;

            internal EvaluacionMeta_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The base constructor has already attached the row to its table. This cast holds
                // because only this table's NewRowFromBuilder builds these rows.
                this.tabla = (EvaluacionMeta_TEDDataTable)this.Table;
            }

            public decimal CodEvaluacionMeta
            {
                // The getters cast the cell directly, so a DBNull cell, such as one in a row that
                // was added but never filled, throws InvalidCastException. Where a cell may be
                // empty, test the column with IsNull before reading it.
                get { return (decimal)this[this.tabla.CodEvaluacionMetaColumn]; }
                set { this[this.tabla.CodEvaluacionMetaColumn] = value; }
            }

            public string EvaluacionMeta
            {
                get { return (string)this[this.tabla.EvaluacionMetaColumn]; }
                set { this[this.tabla.EvaluacionMetaColumn] = value; }
            }

            public decimal CodEvaluacion
            {
                get { return (decimal)this[this.tabla.CodEvaluacionColumn]; }
                set { this[this.tabla.CodEvaluacionColumn] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Calificacion
            {
                get { return (decimal)this[this.tabla.CalificacionColumn]; }
                set { this[this.tabla.CalificacionColumn] = value; }
            }

        }
    }
}

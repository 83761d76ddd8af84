/*
 * Holds one typed table, CalificacionEvaluacionDet_TED, which the DataSet constructor creates and
 * registers, and which the property hands back as that same instance. The table declares no
 * columns of its own. Any columns come from outside, and their values are read through the plain
 * DataRow indexer. The table's overrides make NewRow and cloning produce the typed row and table
 * classes. Each row keeps a reference to its owning table from the moment it is built.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacionDetDs de CalificacionEvaluacionDetBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacionDetDs : DataSet
    {
        private CalificacionEvaluacionDet_TEDDataTable tablaCalificacionEvaluacionDet_TED;

        public CalificacionEvaluacionDetDs()
        {
            this.DataSetName = "CalificacionEvaluacionDetDs";
            // The table is created and added here, so the property below returns a live table for
            // any DataSet built with this constructor.
            this.tablaCalificacionEvaluacionDet_TED = new CalificacionEvaluacionDet_TEDDataTable();
            this.Tables.Add(this.tablaCalificacionEvaluacionDet_TED);
        }

        public CalificacionEvaluacionDet_TEDDataTable CalificacionEvaluacionDet_TED
        {
            get { return this.tablaCalificacionEvaluacionDet_TED; }
        }

        [Serializable]
        public partial class CalificacionEvaluacionDet_TEDDataTable : TypedTableBase<CalificacionEvaluacionDet_TEDRow>
        {

            public CalificacionEvaluacionDet_TEDDataTable()
            {
                this.TableName = "CalificacionEvaluacionDet_TED";
            }

            protected CalificacionEvaluacionDet_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CalificacionEvaluacionDet_TEDRow this[int index]
            {
                get { return (CalificacionEvaluacionDet_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached and every value in it is DBNull. It joins Rows only when
            /// AddCalificacionEvaluacionDet_TEDRow is called, so Count does not change until then.
            /// </summary>
            public CalificacionEvaluacionDet_TEDRow NewCalificacionEvaluacionDet_TEDRow()
            {
                return (CalificacionEvaluacionDet_TEDRow)this.NewRow();
            }

            public void AddCalificacionEvaluacionDet_TEDRow(CalificacionEvaluacionDet_TEDRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new CalificacionEvaluacionDet_TEDDataTable();
            }

            /// <summary>
            /// Without this override, NewRow would build a plain DataRow and the cast in
            /// NewCalificacionEvaluacionDet_TEDRow would throw InvalidCastException.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CalificacionEvaluacionDet_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CalificacionEvaluacionDet_TEDRow);
            }
        }

        public partial class CalificacionEvaluacionDet_TEDRow : DataRow
        {
            private CalificacionEvaluacionDet_TEDDataTable tabla;

            /// <summary>
            /// When this runs through the table's NewRowFromBuilder, Table is already this typed
            /// table, so the cast succeeds. A row stays bound to the table that built it, so the
            /// cached reference stays valid.
            /// </summary>
            internal CalificacionEvaluacionDet_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CalificacionEvaluacionDet_TEDDataTable)this.Table;
            }

        }
    }
}

/*
 * Holds a list of evidence texts as a one-column typed table inside a DataSet. The DataSet builds
 * the table, the table creates its string column Evidencia and keeps it in a field, and each typed
 * row reads and writes through that field.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvidenciaEvaluacionDs de EvidenciaEvaluacionBD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvidenciaEvaluacionDs : DataSet
    {
        /// <summary>
        /// Created once, added to Tables, and returned unchanged by EvidenciaEvaluacion_TED.
        /// </summary>
        private EvidenciaEvaluacion_TEDDataTable tablaEvidenciaEvaluacion_TED;

        public EvidenciaEvaluacionDs()
        {
            this.DataSetName = "EvidenciaEvaluacionDs";
            this.tablaEvidenciaEvaluacion_TED = new EvidenciaEvaluacion_TEDDataTable();
            this.Tables.Add(this.tablaEvidenciaEvaluacion_TED);
        }

        public EvidenciaEvaluacion_TEDDataTable EvidenciaEvaluacion_TED
        {
            get { return this.tablaEvidenciaEvaluacion_TED; }
        }

        [Serializable]
        public partial class EvidenciaEvaluacion_TEDDataTable : TypedTableBase<EvidenciaEvaluacion_TEDRow>
        {
            private DataColumn columnaEvidencia;

            public EvidenciaEvaluacion_TEDDataTable()
            {
                this.TableName = "EvidenciaEvaluacion_TED";
                // With no default value, Evidencia is DBNull on a new row until it is set.
                this.columnaEvidencia = new DataColumn("Evidencia", typeof(string));
                this.Columns.Add(this.columnaEvidencia);
            }

            /// <summary>
            /// Deserialization constructor: the DataTable base restores the table from info.
            /// </summary>
            protected EvidenciaEvaluacion_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn EvidenciaColumn
            {
                get { return this.columnaEvidencia; }
            }

            protected override DataTable CreateInstance()
            {
                return new EvidenciaEvaluacion_TEDDataTable();
            }

            /// <summary>
            /// Every row the table creates goes through here, so rows are
            /// EvidenciaEvaluacion_TEDRow and the cast in the row constructor holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvidenciaEvaluacion_TEDRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EvidenciaEvaluacion_TEDRow);
            }
        }

        public partial class EvidenciaEvaluacion_TEDRow : DataRow
        {
            private EvidenciaEvaluacion_TEDDataTable tabla;

            internal EvidenciaEvaluacion_TEDRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EvidenciaEvaluacion_TEDDataTable)this.Table;
            }

            /// <summary>
            /// The getter casts directly and throws InvalidCastException on DBNull. When the value
            /// may be empty, test IsNull(EvidenciaColumn) first.
            /// </summary>
            public string Evidencia
            {
                get { return (string)this[this.tabla.EvidenciaColumn]; }
                set { this[this.tabla.EvidenciaColumn] = value; }
            }
        }
    }
}

/*
 * Wraps one typed table, FiltroEvidencias, that has a single decimal column, CodAtributo. The
 * DataSet constructor creates the table and exposes that same instance through a property. The
 * table has no Count, indexer or New/Add helpers. Callers create rows with NewRow, which the
 * table's override turns into FiltroEvidenciasRow, and add them through Rows.Add. Each row caches
 * its typed table and reaches CodAtributo through the stored DataColumn.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvidenciasFltDs de CalificacionEvaluacion2BD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvidenciasFltDs : DataSet
    {
        private FiltroEvidenciasDataTable tablaFiltroEvidencias;

        public CalificacionEvidenciasFltDs()
        {
            this.DataSetName = "CalificacionEvidenciasFltDs";
            this.tablaFiltroEvidencias = new FiltroEvidenciasDataTable();
            this.Tables.Add(this.tablaFiltroEvidencias);
        }

        public FiltroEvidenciasDataTable FiltroEvidencias
        {
            get { return this.tablaFiltroEvidencias; }
        }

        [Serializable]
        public partial class FiltroEvidenciasDataTable : TypedTableBase<FiltroEvidenciasRow>
        {
            private DataColumn columnaCodAtributo;

            public FiltroEvidenciasDataTable()
            {
                this.TableName = "FiltroEvidencias";
                // CodAtributo is the table's only column, at ordinal 0.
                this.columnaCodAtributo = new DataColumn("CodAtributo", typeof(decimal));
                this.Columns.Add(this.columnaCodAtributo);
            }

            protected FiltroEvidenciasDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodAtributoColumn
            {
                get { return this.columnaCodAtributo; }
            }

            protected override DataTable CreateInstance()
            {
                return new FiltroEvidenciasDataTable();
            }

            /// <summary>
            /// This override makes NewRow return FiltroEvidenciasRow, so casting NewRow's result to
            /// FiltroEvidenciasRow works.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FiltroEvidenciasRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiltroEvidenciasRow);
            }
        }

        public partial class FiltroEvidenciasRow : DataRow
        {
            private FiltroEvidenciasDataTable tabla;

            /// <summary>
            /// The cast succeeds because this constructor is reached through this table's
            /// NewRowFromBuilder.
            /// </summary>
            internal FiltroEvidenciasRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FiltroEvidenciasDataTable)this.Table;
            }

            /// <summary>
            /// The getter throws InvalidCastException while the value is DBNull, which is the state
            /// of any new row. No IsNull helper exists here, so check IsNull(CodAtributoColumn) on
            /// the row instead.
            /// </summary>
            public decimal CodAtributo
            {
                get { return (decimal)this[this.tabla.CodAtributoColumn]; }
                set { this[this.tabla.CodAtributoColumn] = value; }
            }
        }
    }
}

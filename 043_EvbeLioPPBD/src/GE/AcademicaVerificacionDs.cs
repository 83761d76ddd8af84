/*
 * Keeps the verifications of employee studies in a typed DataSet with one table of six columns:
 * the employee and study keys, a verification state code, the date, the means used and optional
 * notes. The DataSet constructor creates the table and adds it to Tables. The table's overrides
 * make every row an AcademicaVerificacion_TPPRow, whose properties reach their columns through the
 * table's column properties, which look columns up by name. AcademicaVerificacionBD.CargarFiltro
 * fills a standalone instance of this table, outside any DataSet.
 */
using System;
using System.Data;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// DataSet tipado AcademicaVerificacionDs en su forma mas simple: la tabla AcademicaVerificacion_TPP (verificaciones del titulo de un estudio) como la lee 055 AcademicaUC.
    /// </summary>
    [Serializable]
    public partial class AcademicaVerificacionDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor, so the property and the entry in Tables always refer to
        /// the same table.
        /// </summary>
        private AcademicaVerificacion_TPPDataTable tablaAcademicaVerificacion_TPP;

        public AcademicaVerificacionDs()
        {
            this.DataSetName = "AcademicaVerificacionDs";
            this.tablaAcademicaVerificacion_TPP = new AcademicaVerificacion_TPPDataTable();
            this.Tables.Add(this.tablaAcademicaVerificacion_TPP);
        }

        public AcademicaVerificacion_TPPDataTable AcademicaVerificacion_TPP
        {
            get { return this.tablaAcademicaVerificacion_TPP; }
        }

        [Serializable]
        public partial class AcademicaVerificacion_TPPDataTable : TypedTableBase<AcademicaVerificacion_TPPRow>
        {
            /// <summary>
            /// No column is marked non-null or set as a key, so rows that repeat a CodEmpleado,
            /// Consecutivo and Fecha triple are not rejected in memory. Rows appear in the order
            /// they are loaded, which for CargarFiltro is newest Fecha first.
            /// </summary>
            public AcademicaVerificacion_TPPDataTable()
            {
                this.TableName = "AcademicaVerificacion_TPP";
                this.Columns.Add(new DataColumn("CodEmpleado", typeof(decimal)));
                this.Columns.Add(new DataColumn("Consecutivo", typeof(decimal)));
                this.Columns.Add(new DataColumn("CodAcademicaEstadoVerifica", typeof(decimal)));
                // Fecha is both data and the third key that AcademicaVerificacionBD uses to update
                // or delete one check, so its loaded value, including any time part, has to be
                // passed back unchanged.
                this.Columns.Add(new DataColumn("Fecha", typeof(DateTime)));
                this.Columns.Add(new DataColumn("Medio", typeof(string)));
                this.Columns.Add(new DataColumn("Observaciones", typeof(string)));
            }

            /// <summary>
            /// Columns are looked up by name on every call. A name changed in only one place makes
            /// this return null, and the row accessors using it then fail.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.Columns["CodEmpleado"]; }
            }

            public DataColumn ConsecutivoColumn
            {
                get { return this.Columns["Consecutivo"]; }
            }

            public DataColumn CodAcademicaEstadoVerificaColumn
            {
                get { return this.Columns["CodAcademicaEstadoVerifica"]; }
            }

            public DataColumn FechaColumn
            {
                get { return this.Columns["Fecha"]; }
            }

            public DataColumn MedioColumn
            {
                get { return this.Columns["Medio"]; }
            }

            public DataColumn ObservacionesColumn
            {
                get { return this.Columns["Observaciones"]; }
            }

            /// <summary>
            /// Clone and Copy get their new table through this override, so copies keep this typed
            /// class and its six columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new AcademicaVerificacion_TPPDataTable();
            }

            /// <summary>
            /// Every row that is created or loaded is an AcademicaVerificacion_TPPRow, which is
            /// what lets TypedTableBase enumerate the rows typed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AcademicaVerificacion_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(AcademicaVerificacion_TPPRow);
            }
        }

        public partial class AcademicaVerificacion_TPPRow : DataRow
        {
            private AcademicaVerificacion_TPPDataTable tabla;

            /// <summary>
            /// The cast holds because rows come only from the builder override above; storing the
            /// table saves repeating the cast on each property access.
            /// </summary>
            internal AcademicaVerificacion_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (AcademicaVerificacion_TPPDataTable)this.Table;
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal Consecutivo
            {
                get { return (decimal)this[this.tabla.ConsecutivoColumn]; }
                set { this[this.tabla.ConsecutivoColumn] = value; }
            }

            public decimal CodAcademicaEstadoVerifica
            {
                get { return (decimal)this[this.tabla.CodAcademicaEstadoVerificaColumn]; }
                set { this[this.tabla.CodAcademicaEstadoVerificaColumn] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string Medio
            {
                get { return (string)this[this.tabla.MedioColumn]; }
                set { this[this.tabla.MedioColumn] = value; }
            }

            /// <summary>
            /// Insertar and Actualizar store DBNull for blank notes, so this direct cast throws
            /// InvalidCastException on such rows. Call IsObservacionesNull first.
            /// </summary>
            public string Observaciones
            {
                get { return (string)this[this.tabla.ObservacionesColumn]; }
                set { this[this.tabla.ObservacionesColumn] = value; }
            }

            /// <summary>
            /// This is the only null check in the row class. It reports DBNull without casting; the
            /// other getters cast directly.
            /// </summary>
            public bool IsObservacionesNull()
            {
                return this.IsNull(this.tabla.ObservacionesColumn);
            }
        }
    }
}

/*
 * Defines a DataSet with one table of medical consultation rows, eleven typed columns and a row
 * class whose properties read and write those cells by column object. The DataSet constructor
 * creates the table. The table constructor creates each column and keeps it in a field. The row
 * constructor caches its owning table, so every property goes straight to the right column. Codes
 * are decimal, the date is DateTime and the text fields are string. Getters cast the stored
 * object, so a cell holding DBNull throws on read unless the caller first checks it with one of
 * the four Is...Null methods.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado ConsultaMedicaDs de ConsultaMedicaBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ConsultaMedicaDs : DataSet
    {
        /// <summary>
        /// The DataSet starts with exactly this one table, so callers can reach it by the name
        /// "ConsultaMedica_TSS" right after construction.
        /// </summary>
        public ConsultaMedicaDs()
        {
            // DataSetName is the name the DataSet carries in its XML form, such as the root
            // element written by WriteXml.
            this.DataSetName = "ConsultaMedicaDs";
            this.Tables.Add(new ConsultaMedica_TSSDataTable());
        }

        [Serializable]
        public partial class ConsultaMedica_TSSDataTable : TypedTableBase<ConsultaMedica_TSSRow>
        {
            /// <summary>
            /// One field per column, filled once in the constructor and returned by the matching
            /// ...Column property; the row class indexes cells through these objects instead of by
            /// name.
            /// </summary>
            private DataColumn columnaCodAreaMedica;
            private DataColumn columnaCodConsultaMedicaRemite;
            private DataColumn columnaCodConsultaMotivo;
            private DataColumn columnaCodConsultaTipo;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodEmpleadoAutoriza;
            private DataColumn columnaFecha;
            private DataColumn columnaImpresionDiagnostica;
            private DataColumn columnaObs;
            private DataColumn columnaRegistroMedico;
            private DataColumn columnaRemitido;

            public ConsultaMedica_TSSDataTable()
            {
                // The order of the Columns.Add calls below fixes each column's ordinal:
                // CodAreaMedica is 0, CodConsultaMedicaRemite is 1, and so on up to Remitido at
                // 10, which is also the order of values in a row's ItemArray.
                this.TableName = "ConsultaMedica_TSS";
                // None of these columns changes AllowDBNull or DefaultValue, so they accept
                // DBNull, and a newly created row holds DBNull in every cell until it is set.
                this.columnaCodAreaMedica = new DataColumn("CodAreaMedica", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaMedica);
                this.columnaCodConsultaMedicaRemite = new DataColumn("CodConsultaMedicaRemite", typeof(decimal));
                this.Columns.Add(this.columnaCodConsultaMedicaRemite);
                this.columnaCodConsultaMotivo = new DataColumn("CodConsultaMotivo", typeof(decimal));
                this.Columns.Add(this.columnaCodConsultaMotivo);
                this.columnaCodConsultaTipo = new DataColumn("CodConsultaTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodConsultaTipo);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodEmpleadoAutoriza = new DataColumn("CodEmpleadoAutoriza", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoAutoriza);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaImpresionDiagnostica = new DataColumn("ImpresionDiagnostica", typeof(string));
                this.Columns.Add(this.columnaImpresionDiagnostica);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaRegistroMedico = new DataColumn("RegistroMedico", typeof(string));
                this.Columns.Add(this.columnaRegistroMedico);
                this.columnaRemitido = new DataColumn("Remitido", typeof(string));
                this.Columns.Add(this.columnaRemitido);
            }

            /// <summary>
            /// Deserialization is handed entirely to the base constructor, which rebuilds the table
            /// from the serialized data.
            /// </summary>
            protected ConsultaMedica_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodAreaMedicaColumn
            {
                get { return this.columnaCodAreaMedica; }
            }

            public DataColumn CodConsultaMedicaRemiteColumn
            {
                get { return this.columnaCodConsultaMedicaRemite; }
            }

            public DataColumn CodConsultaMotivoColumn
            {
                get { return this.columnaCodConsultaMotivo; }
            }

            public DataColumn CodConsultaTipoColumn
            {
                get { return this.columnaCodConsultaTipo; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodEmpleadoAutorizaColumn
            {
                get { return this.columnaCodEmpleadoAutoriza; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn ImpresionDiagnosticaColumn
            {
                get { return this.columnaImpresionDiagnostica; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn RegistroMedicoColumn
            {
                get { return this.columnaRegistroMedico; }
            }

            public DataColumn RemitidoColumn
            {
                get { return this.columnaRemitido; }
            }

            /// <summary>
            /// DataTable calls this when it needs a new table of the same kind, as in Clone or
            /// Copy, so the copy is again this typed table rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ConsultaMedica_TSSDataTable();
            }

            /// <summary>
            /// NewRow reaches this, which is why rows from this table are ConsultaMedica_TSSRow and
            /// the cast in the row constructor succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConsultaMedica_TSSRow(builder);
            }

            /// <summary>
            /// Reports the row class to the base table, which uses it when it creates arrays of
            /// rows.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ConsultaMedica_TSSRow);
            }
        }

        public partial class ConsultaMedica_TSSRow : DataRow
        {
            /// <summary>
            /// The owning table, cast once so each property reaches its column without a lookup by
            /// name.
            /// </summary>
            private ConsultaMedica_TSSDataTable tabla;

            /// <summary>
            /// Internal, so callers get rows only through the table's NewRow path via
            /// NewRowFromBuilder.
            /// </summary>
            internal ConsultaMedica_TSSRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ConsultaMedica_TSSDataTable)this.Table;
            }

            public decimal CodAreaMedica
            {
                // The unboxing cast throws InvalidCastException when the cell holds DBNull; this
                // column has no Is...Null helper, so a caller unsure of the value can test
                // row.IsNull on CodAreaMedicaColumn.
                get { return (decimal)this[this.tabla.CodAreaMedicaColumn]; }
                set { this[this.tabla.CodAreaMedicaColumn] = value; }
            }

            public decimal CodConsultaMedicaRemite
            {
                // Call IsCodConsultaMedicaRemiteNull before reading; otherwise a DBNull cell
                // throws on this cast.
                get { return (decimal)this[this.tabla.CodConsultaMedicaRemiteColumn]; }
                set { this[this.tabla.CodConsultaMedicaRemiteColumn] = value; }
            }

            public decimal CodConsultaMotivo
            {
                get { return (decimal)this[this.tabla.CodConsultaMotivoColumn]; }
                set { this[this.tabla.CodConsultaMotivoColumn] = value; }
            }

            public decimal CodConsultaTipo
            {
                get { return (decimal)this[this.tabla.CodConsultaTipoColumn]; }
                set { this[this.tabla.CodConsultaTipoColumn] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodEmpleadoAutoriza
            {
                get { return (decimal)this[this.tabla.CodEmpleadoAutorizaColumn]; }
                set { this[this.tabla.CodEmpleadoAutorizaColumn] = value; }
            }

            public DateTime Fecha
            {
                // Same rule for the date: a DBNull cell throws on the DateTime cast instead of
                // yielding a default value.
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string ImpresionDiagnostica
            {
                // Reading a DBNull cell throws here just as with the numbers, and does not return
                // null; IsImpresionDiagnosticaNull tells an empty cell apart from a value.
                get { return (string)this[this.tabla.ImpresionDiagnosticaColumn]; }
                set { this[this.tabla.ImpresionDiagnosticaColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string RegistroMedico
            {
                get { return (string)this[this.tabla.RegistroMedicoColumn]; }
                set { this[this.tabla.RegistroMedicoColumn] = value; }
            }

            public string Remitido
            {
                get { return (string)this[this.tabla.RemitidoColumn]; }
                set { this[this.tabla.RemitidoColumn] = value; }
            }

            /// <summary>
            /// Only four columns have a null check. Each one asks DataRow.IsNull with the column
            /// object, which returns true for a DBNull cell.
            /// </summary>
            public bool IsCodConsultaMedicaRemiteNull()
            {
                return this.IsNull(this.tabla.CodConsultaMedicaRemiteColumn);
            }

            public bool IsImpresionDiagnosticaNull()
            {
                return this.IsNull(this.tabla.ImpresionDiagnosticaColumn);
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public bool IsRegistroMedicoNull()
            {
                return this.IsNull(this.tabla.RegistroMedicoColumn);
            }
        }
    }
}

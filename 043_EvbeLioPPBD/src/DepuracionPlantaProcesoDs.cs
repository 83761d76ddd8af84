/*
 * Declares a DataSet of fifteen tables: three typed ones with fixed columns and their own row
 * classes, and twelve that have only a name. The constructor creates every table and adds it to
 * Tables. There is no typed property per table, so callers reach a table through Tables by name or
 * index and cast it to the nested class to get typed rows. Each typed table overrides GetRowType
 * and NewRowFromBuilder so that its rows are built as its own row class, which is what lets its
 * indexer cast them. Row properties read the cell by column name and cast it, so a DBNull cell has
 * to be tested before it is read.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de la depuración de planta (procesos, empleados y dependencias), en su forma más simple: las tablas que llenan DepuracionPlantaProcesoBD, DepuracionEmpleadoBD y DepuracionDependenciaBD, con filas tipadas donde sus llamadores las leen.
    /// </summary>
    public class DepuracionPlantaProcesoDs : DataSet
    {
        public DepuracionPlantaProcesoDs()
        {
            // DataSetName is also the root element name when the set is written with WriteXml.
            DataSetName = "DepuracionPlantaProcesoDs";
            // The order of these Add calls sets each table's index in Tables, from 0 for
            // DepuracionProceso_TPP to 14 for DepuracionDependenciaFiltro. Names must stay
            // distinct: adding a second table with the same name throws DuplicateNameException.
            Tables.Add(new DepuracionProceso_TPPDataTable());
            Tables.Add(new DepuracionProcesoColumna_TPPDataTable());
            Tables.Add(new ProcesoPasoValidacion_TPPDataTable());
            Tables.Add(new ActualizacionEmpleadosDataTable());
            Tables.Add(new ActualizacionFamiliaresDataTable());
            Tables.Add(new ActualizacionMasivaDataTable());
            Tables.Add(new DepuracionEmpleadoDataTable());
            Tables.Add(new DepuracionEmpleadoFiltroDataTable());
            Tables.Add(new DepuracionEmpleadoColumnaDataTable());
            Tables.Add(new FiltroFamiliarDataTable());
            Tables.Add(new FamiliarColumnaDataTable());
            Tables.Add(new FiltroVinculacionDetHistoriaDataTable());
            Tables.Add(new VinculacionDetColumnaDataTable());
            Tables.Add(new DepuracionDependenciaDataTable());
            Tables.Add(new DepuracionDependenciaFiltroDataTable());
        }

        /// <summary>
        /// Typed table for process header rows. All thirteen columns are added with default
        /// settings, so every one allows DBNull and no primary key or constraint is declared.
        /// </summary>
        public class DepuracionProceso_TPPDataTable : TypedTableBase<DepuracionProceso_TPPRow>
        {
            public DepuracionProceso_TPPDataTable() : base()
            {
                // The parameterless base constructor leaves TableName empty, so it is set here;
                // Tables lookups by name and XML output depend on this exact string.
                TableName = "DepuracionProceso_TPP";
                Columns.Add("CodDepuracionProceso", typeof(string));
                Columns.Add("DepuracionProceso", typeof(string));
                // FechaCorte is the only date column without an Is...Null helper on the row; the
                // other four dates each have one.
                Columns.Add("FechaCorte", typeof(DateTime));
                Columns.Add("FechaInicio", typeof(DateTime));
                Columns.Add("FechaReporte", typeof(DateTime));
                Columns.Add("FechaRevision", typeof(DateTime));
                Columns.Add("FechaCierre", typeof(DateTime));
                // Codes are stored as decimal, so a comparison such as row.CodTipoProceso == 2
                // works through C# implicit conversion to 2m.
                Columns.Add("CodTipoProceso", typeof(decimal));
                Columns.Add("Correos", typeof(string));
                Columns.Add("EsRestrictivo", typeof(string));
                Columns.Add("MensajeInicial", typeof(string));
                Columns.Add("MensajeRestriccion", typeof(string));
                Columns.Add("CodDepuracionEstado", typeof(decimal));
            }

            /// <summary>
            /// The cast holds because every row of this table is built by NewRowFromBuilder below.
            /// An index outside 0..Rows.Count-1 throws IndexOutOfRangeException.
            /// </summary>
            public DepuracionProceso_TPPRow this[int index]
            {
                get { return (DepuracionProceso_TPPRow)Rows[index]; }
            }

            /// <summary>
            /// Tells DataTable which class its rows are. It names the same class that
            /// NewRowFromBuilder constructs.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(DepuracionProceso_TPPRow);
            }

            /// <summary>
            /// DataTable calls this for every row it creates, whether through NewRow, Rows.Add with
            /// values, or a load. That is why each row of this table is a DepuracionProceso_TPPRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DepuracionProceso_TPPRow(builder);
            }
        }

        /// <summary>
        /// Each property indexes the cell by a column-name string. If a column is renamed in the
        /// table constructor but not here, the access throws ArgumentException at runtime.
        /// </summary>
        public class DepuracionProceso_TPPRow : DataRow
        {
            /// <summary>
            /// Internal, so rows come only from the table's NewRowFromBuilder; outside code obtains
            /// them through NewRow or the indexer.
            /// </summary>
            internal DepuracionProceso_TPPRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The getter casts the raw cell, so a DBNull value throws InvalidCastException. This
            /// column has no Is...Null helper; the row's own IsNull("CodDepuracionProceso") is the
            /// check that exists.
            /// </summary>
            public string CodDepuracionProceso
            {
                get { return (string)this["CodDepuracionProceso"]; }
                set { this["CodDepuracionProceso"] = value; }
            }

            public string DepuracionProceso
            {
                get { return (string)this["DepuracionProceso"]; }
                set { this["DepuracionProceso"] = value; }
            }

            public DateTime FechaCorte
            {
                get { return (DateTime)this["FechaCorte"]; }
                set { this["FechaCorte"] = value; }
            }

            public DateTime FechaInicio
            {
                get { return (DateTime)this["FechaInicio"]; }
                set { this["FechaInicio"] = value; }
            }

            /// <summary>
            /// Wraps DataRow.IsNull on the same column name. For example, a process loaded with
            /// FechaInicio as DBNull returns true here, and reading FechaInicio would throw.
            /// </summary>
            public bool IsFechaInicioNull()
            {
                return IsNull("FechaInicio");
            }

            public DateTime FechaReporte
            {
                get { return (DateTime)this["FechaReporte"]; }
                set { this["FechaReporte"] = value; }
            }

            public bool IsFechaReporteNull()
            {
                return IsNull("FechaReporte");
            }

            public DateTime FechaRevision
            {
                get { return (DateTime)this["FechaRevision"]; }
                set { this["FechaRevision"] = value; }
            }

            public bool IsFechaRevisionNull()
            {
                return IsNull("FechaRevision");
            }

            public DateTime FechaCierre
            {
                get { return (DateTime)this["FechaCierre"]; }
                set { this["FechaCierre"] = value; }
            }

            public bool IsFechaCierreNull()
            {
                return IsNull("FechaCierre");
            }

            public decimal CodTipoProceso
            {
                get { return (decimal)this["CodTipoProceso"]; }
                set { this["CodTipoProceso"] = value; }
            }

            public bool IsCodTipoProcesoNull()
            {
                return IsNull("CodTipoProceso");
            }

            public string Correos
            {
                get { return (string)this["Correos"]; }
                set { this["Correos"] = value; }
            }

            public bool IsCorreosNull()
            {
                return IsNull("Correos");
            }

            /// <summary>
            /// EsRestrictivo is a string column, not a bool, so the getter returns whatever text
            /// was loaded.
            /// </summary>
            public string EsRestrictivo
            {
                get { return (string)this["EsRestrictivo"]; }
                set { this["EsRestrictivo"] = value; }
            }

            public bool IsEsRestrictivoNull()
            {
                return IsNull("EsRestrictivo");
            }

            public string MensajeInicial
            {
                get { return (string)this["MensajeInicial"]; }
                set { this["MensajeInicial"] = value; }
            }

            public bool IsMensajeInicialNull()
            {
                return IsNull("MensajeInicial");
            }

            public string MensajeRestriccion
            {
                get { return (string)this["MensajeRestriccion"]; }
                set { this["MensajeRestriccion"] = value; }
            }

            public bool IsMensajeRestriccionNull()
            {
                return IsNull("MensajeRestriccion");
            }

            /// <summary>
            /// Same pattern as the other codes: a decimal cast guarded by its own Is...Null helper
            /// below.
            /// </summary>
            public decimal CodDepuracionEstado
            {
                get { return (decimal)this["CodDepuracionEstado"]; }
                set { this["CodDepuracionEstado"] = value; }
            }

            public bool IsCodDepuracionEstadoNull()
            {
                return IsNull("CodDepuracionEstado");
            }
        }

        /// <summary>
        /// Untyped table that has only a name. It starts with no columns, and its rows are plain
        /// DataRow objects; its columns are whatever a load or a caller adds.
        /// </summary>
        public class DepuracionProcesoColumna_TPPDataTable : DataTable
        {
            public DepuracionProcesoColumna_TPPDataTable() : base("DepuracionProcesoColumna_TPP")
            {
            }
        }

        /// <summary>
        /// Like the table above, this one has only a name and no columns until data or a caller
        /// supplies them.
        /// </summary>
        public class ProcesoPasoValidacion_TPPDataTable : DataTable
        {
            public ProcesoPasoValidacion_TPPDataTable() : base("ProcesoPasoValidacion_TPP")
            {
            }
        }

        public class ActualizacionEmpleadosDataTable : DataTable
        {
            public ActualizacionEmpleadosDataTable() : base("ActualizacionEmpleados")
            {
            }
        }

        public class ActualizacionFamiliaresDataTable : DataTable
        {
            public ActualizacionFamiliaresDataTable() : base("ActualizacionFamiliares")
            {
            }
        }

        public class ActualizacionMasivaDataTable : DataTable
        {
            public ActualizacionMasivaDataTable() : base("ActualizacionMasiva")
            {
            }
        }

        /// <summary>
        /// Typed table for employee rows, with twelve columns. No primary key or unique constraint
        /// is declared, so rows that repeat the same CodDepuracionProceso, CodDependencia and
        /// CodEmpleado are all kept.
        /// </summary>
        public class DepuracionEmpleadoDataTable : TypedTableBase<DepuracionEmpleadoRow>
        {
            public DepuracionEmpleadoDataTable() : base()
            {
                TableName = "DepuracionEmpleado";
                Columns.Add("CodDepuracionProceso", typeof(string));
                Columns.Add("CodDependencia", typeof(string));
                // CodEmpleado is decimal, while both code columns above are strings. A
                // DataRelation joining on these columns needs a column of the same type in the
                // other table.
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("ObservacionRector", typeof(string));
                Columns.Add("ObservacionInconsistencias", typeof(string));
                Columns.Add("NumVinculacion", typeof(decimal));
                Columns.Add("VinculacionDet", typeof(decimal));
                Columns.Add("CodDepuracionEstadoEmp", typeof(decimal));
                Columns.Add("CodDepuracionEstadoMotivo", typeof(decimal));
                Columns.Add("MotivoOtros", typeof(string));
                Columns.Add("CodEstadoEmpFinal", typeof(decimal));
                Columns.Add("CodDepuracionEstadoOri", typeof(decimal));
            }

            /// <summary>
            /// Same cast as the process table: every row comes from NewRowFromBuilder, and an
            /// out-of-range index throws IndexOutOfRangeException.
            /// </summary>
            public DepuracionEmpleadoRow this[int index]
            {
                get { return (DepuracionEmpleadoRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(DepuracionEmpleadoRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DepuracionEmpleadoRow(builder);
            }
        }

        /// <summary>
        /// Six of the twelve properties have Is...Null helpers. CodDepuracionProceso,
        /// CodDependencia, CodEmpleado, CodDepuracionEstadoEmp, CodEstadoEmpFinal and
        /// CodDepuracionEstadoOri have none.
        /// </summary>
        public class DepuracionEmpleadoRow : DataRow
        {
            internal DepuracionEmpleadoRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// A DBNull cell makes this getter throw InvalidCastException;
            /// IsNull("CodDepuracionProceso") on the row detects that case.
            /// </summary>
            public string CodDepuracionProceso
            {
                get { return (string)this["CodDepuracionProceso"]; }
                set { this["CodDepuracionProceso"] = value; }
            }

            public string CodDependencia
            {
                get { return (string)this["CodDependencia"]; }
                set { this["CodDependencia"] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public string ObservacionRector
            {
                get { return (string)this["ObservacionRector"]; }
                set { this["ObservacionRector"] = value; }
            }

            public bool IsObservacionRectorNull()
            {
                return IsNull("ObservacionRector");
            }

            public string ObservacionInconsistencias
            {
                get { return (string)this["ObservacionInconsistencias"]; }
                set { this["ObservacionInconsistencias"] = value; }
            }

            public bool IsObservacionInconsistenciasNull()
            {
                return IsNull("ObservacionInconsistencias");
            }

            /// <summary>
            /// NumVinculacion and VinculacionDet are decimals, each with its own Is...Null helper
            /// below.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return IsNull("NumVinculacion");
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this["VinculacionDet"]; }
                set { this["VinculacionDet"] = value; }
            }

            public bool IsVinculacionDetNull()
            {
                return IsNull("VinculacionDet");
            }

            /// <summary>
            /// This column has no helper, so reading a DBNull cell here throws
            /// InvalidCastException.
            /// </summary>
            public decimal CodDepuracionEstadoEmp
            {
                get { return (decimal)this["CodDepuracionEstadoEmp"]; }
                set { this["CodDepuracionEstadoEmp"] = value; }
            }

            public decimal CodDepuracionEstadoMotivo
            {
                get { return (decimal)this["CodDepuracionEstadoMotivo"]; }
                set { this["CodDepuracionEstadoMotivo"] = value; }
            }

            public bool IsCodDepuracionEstadoMotivoNull()
            {
                return IsNull("CodDepuracionEstadoMotivo");
            }

            public string MotivoOtros
            {
                get { return (string)this["MotivoOtros"]; }
                set { this["MotivoOtros"] = value; }
            }

            public bool IsMotivoOtrosNull()
            {
                return IsNull("MotivoOtros");
            }

            /// <summary>
            /// Decimal cast with no Is...Null helper, the same as CodDepuracionEstadoEmp above.
            /// </summary>
            public decimal CodEstadoEmpFinal
            {
                get { return (decimal)this["CodEstadoEmpFinal"]; }
                set { this["CodEstadoEmpFinal"] = value; }
            }

            public decimal CodDepuracionEstadoOri
            {
                get { return (decimal)this["CodDepuracionEstadoOri"]; }
                set { this["CodDepuracionEstadoOri"] = value; }
            }
        }

        /// <summary>
        /// Filter table with only a name: it has no schema of its own until data is loaded into it
        /// or a caller adds columns.
        /// </summary>
        public class DepuracionEmpleadoFiltroDataTable : DataTable
        {
            public DepuracionEmpleadoFiltroDataTable() : base("DepuracionEmpleadoFiltro")
            {
            }
        }

        public class DepuracionEmpleadoColumnaDataTable : DataTable
        {
            public DepuracionEmpleadoColumnaDataTable() : base("DepuracionEmpleadoColumna")
            {
            }
        }

        public class FiltroFamiliarDataTable : DataTable
        {
            public FiltroFamiliarDataTable() : base("FiltroFamiliar")
            {
            }
        }

        public class FamiliarColumnaDataTable : DataTable
        {
            public FamiliarColumnaDataTable() : base("FamiliarColumna")
            {
            }
        }

        public class FiltroVinculacionDetHistoriaDataTable : DataTable
        {
            public FiltroVinculacionDetHistoriaDataTable() : base("FiltroVinculacionDetHistoria")
            {
            }
        }

        public class VinculacionDetColumnaDataTable : DataTable
        {
            public VinculacionDetColumnaDataTable() : base("VinculacionDetColumna")
            {
            }
        }

        /// <summary>
        /// Typed table for dependency rows, with four columns. None of the four has an Is...Null
        /// helper on the row class.
        /// </summary>
        public class DepuracionDependenciaDataTable : TypedTableBase<DepuracionDependenciaRow>
        {
            public DepuracionDependenciaDataTable() : base()
            {
                TableName = "DepuracionDependencia";
                Columns.Add("CodDepuracionProceso", typeof(string));
                Columns.Add("CodDependencia", typeof(string));
                Columns.Add("CodEmpleadoResponsable", typeof(decimal));
                Columns.Add("CodDepuracionEstado", typeof(decimal));
            }

            /// <summary>
            /// The cast is valid because NewRowFromBuilder builds every row; an index outside
            /// 0..Rows.Count-1 throws IndexOutOfRangeException.
            /// </summary>
            public DepuracionDependenciaRow this[int index]
            {
                get { return (DepuracionDependenciaRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(DepuracionDependenciaRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DepuracionDependenciaRow(builder);
            }
        }

        /// <summary>
        /// Every property casts its cell directly, so any DBNull among the four columns throws when
        /// it is read.
        /// </summary>
        public class DepuracionDependenciaRow : DataRow
        {
            internal DepuracionDependenciaRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CodDepuracionProceso
            {
                get { return (string)this["CodDepuracionProceso"]; }
                set { this["CodDepuracionProceso"] = value; }
            }

            public string CodDependencia
            {
                get { return (string)this["CodDependencia"]; }
                set { this["CodDependencia"] = value; }
            }

            /// <summary>
            /// A row whose CodEmpleadoResponsable is DBNull throws InvalidCastException here;
            /// IsNull("CodEmpleadoResponsable") tests for that first.
            /// </summary>
            public decimal CodEmpleadoResponsable
            {
                get { return (decimal)this["CodEmpleadoResponsable"]; }
                set { this["CodEmpleadoResponsable"] = value; }
            }

            public decimal CodDepuracionEstado
            {
                get { return (decimal)this["CodDepuracionEstado"]; }
                set { this["CodDepuracionEstado"] = value; }
            }
        }

        /// <summary>
        /// The last table added by the constructor, at index 14 of Tables.
        /// </summary>
        public class DepuracionDependenciaFiltroDataTable : DataTable
        {
            public DepuracionDependenciaFiltroDataTable() : base("DepuracionDependenciaFiltro")
            {
            }
        }
    }
}

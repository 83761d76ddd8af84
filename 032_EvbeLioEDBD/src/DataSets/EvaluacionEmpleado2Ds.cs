/*
 * Defines a DataSet with one typed table, EvaluacionEmpleado2_TED, of 30 columns: 9 strings, 14
 * decimals and 7 dates. The DataSet constructor creates the table, whose constructor builds and
 * registers every column in a fixed order; it then adds the table to Tables, so the
 * EvaluacionEmpleado2_TED property and a lookup by name share one instance. Typed rows come from
 * the table's NewRowFromBuilder override. Each row caches its table and reads every cell through
 * the stored DataColumn with a cast. Nine columns have Is*Null/Set*Null pairs; the other typed
 * getters throw on an empty cell.
 */
using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleado2Ds de EvaluacionEmpleado2BD, en su forma mas simple: tablas, columnas y filas tipadas;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleado2Ds : DataSet
    {
        /// <summary>
        /// Assigned once in the constructor and exposed read-only, so callers always reach the same
        /// table that Tables holds.
        /// </summary>
        private EvaluacionEmpleado2_TEDDataTable tablaEvaluacionEmpleado2_TED;

        public EvaluacionEmpleado2Ds()
        {
            this.DataSetName = "EvaluacionEmpleado2Ds";
            this.tablaEvaluacionEmpleado2_TED = new EvaluacionEmpleado2_TEDDataTable();
            // Adding the table links it to this DataSet. After this,
            // Tables["EvaluacionEmpleado2_TED"] and the property return the same object.
            this.Tables.Add(this.tablaEvaluacionEmpleado2_TED);
        }

        public EvaluacionEmpleado2_TEDDataTable EvaluacionEmpleado2_TED
        {
            get { return this.tablaEvaluacionEmpleado2_TED; }
        }

        [Serializable]
        public partial class EvaluacionEmpleado2_TEDDataTable : TypedTableBase<EvaluacionEmpleado2_TEDRow>
        {
            /// <summary>
            /// Thirty column fields, one per Columns.Add below. Rows and the *Column accessors use
            /// these objects directly, so a cell is reached without a lookup by column name.
            /// </summary>
            private DataColumn columnaAreaEvaluador;
            private DataColumn columnaAreaJefeInmediato;
            private DataColumn columnaCalificacionControlInterno;
            private DataColumn columnaCalificacionEvaluacion;
            private DataColumn columnaCalificacionFinal;
            private DataColumn columnaCodCargoEmpresaEval;
            private DataColumn columnaCodCiudad;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodEmpleadoEvaluador;
            private DataColumn columnaCodEmpleadoJefeInmediato;
            private DataColumn columnaCodEvaluacion;
            private DataColumn columnaCodEvaluacionMotivo;
            private DataColumn columnaCodEvaluacionOrigen;
            private DataColumn columnaDias;
            private DataColumn columnaEmpleoEvaluador;
            private DataColumn columnaEmpleoJefeInmediato;
            private DataColumn columnaEstado;
            private DataColumn columnaFechaCompromisos;
            private DataColumn columnaFechaCorte;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaFirma;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaNotificacion;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaObs;
            private DataColumn columnaPlanMejoramiento;
            private DataColumn columnaTipo;
            private DataColumn columnaVinculacionDet;
            /// <summary>
            /// Secuencia and FechaNotiResultados are declared after the alphabetical run; only the
            /// order of Columns.Add in the constructor decides ordinals.
            /// </summary>
            private DataColumn columnaSecuencia;
            private DataColumn columnaFechaNotiResultados;

            public EvaluacionEmpleado2_TEDDataTable()
            {
                // Code that finds the table through Tables by name depends on this exact string;
                // the typed property does not.
                this.TableName = "EvaluacionEmpleado2_TED";
                // Add order sets the ordinals: AreaEvaluador 0, AreaJefeInmediato 1, the three
                // Calificacion* columns 2 to 4, CodCargoEmpresaEval 5, and so on to VinculacionDet
                // 27, Secuencia 28 and FechaNotiResultados 29, giving an ItemArray of 30 entries.
                this.columnaAreaEvaluador = new DataColumn("AreaEvaluador", typeof(string));
                this.Columns.Add(this.columnaAreaEvaluador);
                this.columnaAreaJefeInmediato = new DataColumn("AreaJefeInmediato", typeof(string));
                this.Columns.Add(this.columnaAreaJefeInmediato);
                // CalificacionFinal, like the other two Calificacion* columns, is a plain stored
                // decimal. No Expression is set, so it holds whatever is written, not a value
                // computed from CalificacionEvaluacion or CalificacionControlInterno.
                this.columnaCalificacionControlInterno = new DataColumn("CalificacionControlInterno", typeof(decimal));
                this.Columns.Add(this.columnaCalificacionControlInterno);
                this.columnaCalificacionEvaluacion = new DataColumn("CalificacionEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacionEvaluacion);
                this.columnaCalificacionFinal = new DataColumn("CalificacionFinal", typeof(decimal));
                this.Columns.Add(this.columnaCalificacionFinal);
                // CodCargoEmpresaEval is typed string, unlike the decimal Cod* columns, so its
                // getter and setter use text.
                this.columnaCodCargoEmpresaEval = new DataColumn("CodCargoEmpresaEval", typeof(string));
                this.Columns.Add(this.columnaCodCargoEmpresaEval);
                this.columnaCodCiudad = new DataColumn("CodCiudad", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudad);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodEmpleadoEvaluador = new DataColumn("CodEmpleadoEvaluador", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoEvaluador);
                this.columnaCodEmpleadoJefeInmediato = new DataColumn("CodEmpleadoJefeInmediato", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleadoJefeInmediato);
                this.columnaCodEvaluacion = new DataColumn("CodEvaluacion", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacion);
                this.columnaCodEvaluacionMotivo = new DataColumn("CodEvaluacionMotivo", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacionMotivo);
                this.columnaCodEvaluacionOrigen = new DataColumn("CodEvaluacionOrigen", typeof(decimal));
                this.Columns.Add(this.columnaCodEvaluacionOrigen);
                // Dias is decimal, not int, so the setter takes a decimal and fractional values
                // are stored as given.
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
                this.columnaEmpleoEvaluador = new DataColumn("EmpleoEvaluador", typeof(string));
                this.Columns.Add(this.columnaEmpleoEvaluador);
                this.columnaEmpleoJefeInmediato = new DataColumn("EmpleoJefeInmediato", typeof(string));
                this.Columns.Add(this.columnaEmpleoJefeInmediato);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaFechaCompromisos = new DataColumn("FechaCompromisos", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCompromisos);
                this.columnaFechaCorte = new DataColumn("FechaCorte", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCorte);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaFirma = new DataColumn("FechaFirma", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFirma);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaNotificacion = new DataColumn("FechaNotificacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNotificacion);
                // NumVinculacion and VinculacionDet are both decimal, and no relation or
                // constraint ties them to each other or to CodEmpleado.
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaPlanMejoramiento = new DataColumn("PlanMejoramiento", typeof(string));
                this.Columns.Add(this.columnaPlanMejoramiento);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                // Added last, after VinculacionDet, so they sit at ordinals 28 and 29. Code that
                // reads ItemArray by position finds them at the end, not in name order.
                this.columnaSecuencia = new DataColumn("Secuencia", typeof(decimal));
                this.Columns.Add(this.columnaSecuencia);
                this.columnaFechaNotiResultados = new DataColumn("FechaNotiResultados", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNotiResultados);
            }

            /// <summary>
            /// Deserialization goes through the DataTable base. The columna* fields are assigned
            /// only in the public constructor.
            /// </summary>
            protected EvaluacionEmpleado2_TEDDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each *Column accessor returns the stored DataColumn, so callers can test a cell with
            /// DataRow.IsNull(table.XColumn) even where no Is*Null helper exists.
            /// </summary>
            public DataColumn AreaEvaluadorColumn
            {
                get { return this.columnaAreaEvaluador; }
            }

            public DataColumn AreaJefeInmediatoColumn
            {
                get { return this.columnaAreaJefeInmediato; }
            }

            public DataColumn CalificacionControlInternoColumn
            {
                get { return this.columnaCalificacionControlInterno; }
            }

            public DataColumn CalificacionEvaluacionColumn
            {
                get { return this.columnaCalificacionEvaluacion; }
            }

            public DataColumn CalificacionFinalColumn
            {
                get { return this.columnaCalificacionFinal; }
            }

            public DataColumn CodCargoEmpresaEvalColumn
            {
                get { return this.columnaCodCargoEmpresaEval; }
            }

            public DataColumn CodCiudadColumn
            {
                get { return this.columnaCodCiudad; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodEmpleadoEvaluadorColumn
            {
                get { return this.columnaCodEmpleadoEvaluador; }
            }

            public DataColumn CodEmpleadoJefeInmediatoColumn
            {
                get { return this.columnaCodEmpleadoJefeInmediato; }
            }

            public DataColumn CodEvaluacionColumn
            {
                get { return this.columnaCodEvaluacion; }
            }

            public DataColumn CodEvaluacionMotivoColumn
            {
                get { return this.columnaCodEvaluacionMotivo; }
            }

            public DataColumn CodEvaluacionOrigenColumn
            {
                get { return this.columnaCodEvaluacionOrigen; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            public DataColumn EmpleoEvaluadorColumn
            {
                get { return this.columnaEmpleoEvaluador; }
            }

            public DataColumn EmpleoJefeInmediatoColumn
            {
                get { return this.columnaEmpleoJefeInmediato; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn FechaCompromisosColumn
            {
                get { return this.columnaFechaCompromisos; }
            }

            public DataColumn FechaCorteColumn
            {
                get { return this.columnaFechaCorte; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaFirmaColumn
            {
                get { return this.columnaFechaFirma; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaNotificacionColumn
            {
                get { return this.columnaFechaNotificacion; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn PlanMejoramientoColumn
            {
                get { return this.columnaPlanMejoramiento; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn SecuenciaColumn
            {
                get { return this.columnaSecuencia; }
            }

            public DataColumn FechaNotiResultadosColumn
            {
                get { return this.columnaFechaNotiResultados; }
            }

            /// <summary>
            /// DataTable has no Count of its own. This one returns Rows.Count, so an empty table
            /// gives 0 and the indexer accepts 0 to Count - 1.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Every row of this table is built by NewRowFromBuilder, so the cast holds. An index
            /// outside the range throws from Rows.
            /// </summary>
            public EvaluacionEmpleado2_TEDRow this[int index]
            {
                get { return (EvaluacionEmpleado2_TEDRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose 30 cells are all DBNull, since no column has a
            /// DefaultValue. Set every property that will be read before adding or reading the row.
            /// </summary>
            public EvaluacionEmpleado2_TEDRow NewEvaluacionEmpleado2_TEDRow()
            {
                return (EvaluacionEmpleado2_TEDRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table. No primary key is set, so
            /// several rows with the same CodEmpleado and CodEvaluacion can coexist.
            /// </summary>
            public void AddEvaluacionEmpleado2_TEDRow(EvaluacionEmpleado2_TEDRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable uses this when it makes an empty table of the same kind, as in Clone and
            /// Copy, so the copy is again EvaluacionEmpleado2_TEDDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EvaluacionEmpleado2_TEDDataTable();
            }

            /// <summary>
            /// Making NewRow build the typed row here is what lets NewEvaluacionEmpleado2_TEDRow
            /// and the indexer cast without failing.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvaluacionEmpleado2_TEDRow(builder);
            }

            /// <summary>
            /// Reports the row class to the DataTable base; it must match the class
            /// NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(EvaluacionEmpleado2_TEDRow);
            }
        }

        public partial class EvaluacionEmpleado2_TEDRow : DataRow
        {
            /// <summary>
            /// Set once in the row constructor. Every property goes through it to reach the column
            /// objects of the table that built the row.
            /// </summary>
            private EvaluacionEmpleado2_TEDDataTable tabla;

            internal EvaluacionEmpleado2_TEDRow(DataRowBuilder rb) : base(rb)
            {
                // The builder comes from this table's NewRowFromBuilder, so the cast matches the
                // table type.
                this.tabla = (EvaluacionEmpleado2_TEDDataTable)this.Table;
            }

            public string AreaEvaluador
            {
                // Casting a DBNull cell to string throws InvalidCastException. AreaEvaluador has
                // IsAreaEvaluadorNull, but AreaJefeInmediato has no helper and needs
                // IsNull(table.AreaJefeInmediatoColumn).
                get { return (string)this[this.tabla.AreaEvaluadorColumn]; }
                set { this[this.tabla.AreaEvaluadorColumn] = value; }
            }

            public string AreaJefeInmediato
            {
                get { return (string)this[this.tabla.AreaJefeInmediatoColumn]; }
                set { this[this.tabla.AreaJefeInmediatoColumn] = value; }
            }

            /// <summary>
            /// The three Calificacion* getters unbox a decimal and throw when the cell is DBNull.
            /// None of them has an Is*Null helper, so guard with IsNull on the column object.
            /// </summary>
            public decimal CalificacionControlInterno
            {
                get { return (decimal)this[this.tabla.CalificacionControlInternoColumn]; }
                set { this[this.tabla.CalificacionControlInternoColumn] = value; }
            }

            public decimal CalificacionEvaluacion
            {
                get { return (decimal)this[this.tabla.CalificacionEvaluacionColumn]; }
                set { this[this.tabla.CalificacionEvaluacionColumn] = value; }
            }

            public decimal CalificacionFinal
            {
                get { return (decimal)this[this.tabla.CalificacionFinalColumn]; }
                set { this[this.tabla.CalificacionFinalColumn] = value; }
            }

            public string CodCargoEmpresaEval
            {
                get { return (string)this[this.tabla.CodCargoEmpresaEvalColumn]; }
                set { this[this.tabla.CodCargoEmpresaEvalColumn] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this[this.tabla.CodCiudadColumn]; }
                set { this[this.tabla.CodCiudadColumn] = value; }
            }

            /// <summary>
            /// CodEmpleado has no helper pair, so a row whose CodEmpleado was never set throws
            /// here. CodEmpleadoEvaluador, two properties below, has IsCodEmpleadoEvaluadorNull.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodEmpleadoEvaluador
            {
                get { return (decimal)this[this.tabla.CodEmpleadoEvaluadorColumn]; }
                set { this[this.tabla.CodEmpleadoEvaluadorColumn] = value; }
            }

            /// <summary>
            /// CodEmpleadoJefeInmediato has no helper pair, unlike CodEmpleadoEvaluador, so it must
            /// hold a value before it is read.
            /// </summary>
            public decimal CodEmpleadoJefeInmediato
            {
                get { return (decimal)this[this.tabla.CodEmpleadoJefeInmediatoColumn]; }
                set { this[this.tabla.CodEmpleadoJefeInmediatoColumn] = value; }
            }

            public decimal CodEvaluacion
            {
                get { return (decimal)this[this.tabla.CodEvaluacionColumn]; }
                set { this[this.tabla.CodEvaluacionColumn] = value; }
            }

            public decimal CodEvaluacionMotivo
            {
                get { return (decimal)this[this.tabla.CodEvaluacionMotivoColumn]; }
                set { this[this.tabla.CodEvaluacionMotivoColumn] = value; }
            }

            /// <summary>
            /// CodEvaluacionOrigen is one of the three decimal columns with a helper pair; the
            /// others are CodEmpleadoEvaluador and none more, since CodEvaluacion and
            /// CodEvaluacionMotivo have none.
            /// </summary>
            public decimal CodEvaluacionOrigen
            {
                get { return (decimal)this[this.tabla.CodEvaluacionOrigenColumn]; }
                set { this[this.tabla.CodEvaluacionOrigenColumn] = value; }
            }

            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public string EmpleoEvaluador
            {
                get { return (string)this[this.tabla.EmpleoEvaluadorColumn]; }
                set { this[this.tabla.EmpleoEvaluadorColumn] = value; }
            }

            public string EmpleoJefeInmediato
            {
                get { return (string)this[this.tabla.EmpleoJefeInmediatoColumn]; }
                set { this[this.tabla.EmpleoJefeInmediatoColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            /// <summary>
            /// FechaCompromisos has IsFechaCompromisosNull. The following FechaCorte, FechaFin and
            /// FechaIni getters have no helpers and throw on DBNull.
            /// </summary>
            public DateTime FechaCompromisos
            {
                get { return (DateTime)this[this.tabla.FechaCompromisosColumn]; }
                set { this[this.tabla.FechaCompromisosColumn] = value; }
            }

            public DateTime FechaCorte
            {
                get { return (DateTime)this[this.tabla.FechaCorteColumn]; }
                set { this[this.tabla.FechaCorteColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaFirma
            {
                get { return (DateTime)this[this.tabla.FechaFirmaColumn]; }
                set { this[this.tabla.FechaFirmaColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// FechaNotificacion and FechaNotiResultados are separate columns with separate helper
            /// pairs, so one can be set while the other stays DBNull.
            /// </summary>
            public DateTime FechaNotificacion
            {
                get { return (DateTime)this[this.tabla.FechaNotificacionColumn]; }
                set { this[this.tabla.FechaNotificacionColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// PlanMejoramiento has a helper pair. Obs, Tipo and Estado have none in this table.
            /// </summary>
            public string PlanMejoramiento
            {
                get { return (string)this[this.tabla.PlanMejoramientoColumn]; }
                set { this[this.tabla.PlanMejoramientoColumn] = value; }
            }

            public string Tipo
            {
                get { return (string)this[this.tabla.TipoColumn]; }
                set { this[this.tabla.TipoColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            /// <summary>
            /// Secuencia is read and written like the other decimals and has no helper pair,
            /// although it is the second-to-last column by ordinal.
            /// </summary>
            public decimal Secuencia
            {
                get { return (decimal)this[this.tabla.SecuenciaColumn]; }
                set { this[this.tabla.SecuenciaColumn] = value; }
            }

            public DateTime FechaNotiResultados
            {
                get { return (DateTime)this[this.tabla.FechaNotiResultadosColumn]; }
                set { this[this.tabla.FechaNotiResultadosColumn] = value; }
            }

            /// <summary>
            /// Returns DataRow.IsNull for the column, true only for DBNull. For example, a row from
            /// NewEvaluacionEmpleado2_TEDRow returns true here until AreaEvaluador is assigned, and
            /// false afterwards.
            /// </summary>
            public bool IsAreaEvaluadorNull()
            {
                return this.IsNull(this.tabla.AreaEvaluadorColumn);
            }

            public void SetAreaEvaluadorNull()
            {
                // Writes Convert.DBNull, the same DBNull.Value that IsNull tests for. On a row
                // already in the table and Unchanged, this marks it Modified.
                this[this.tabla.AreaEvaluadorColumn] = Convert.DBNull;
            }

            /// <summary>
            /// The nine pairs cover AreaEvaluador, CodEmpleadoEvaluador, CodEvaluacionOrigen,
            /// EmpleoEvaluador, FechaCompromisos, FechaFirma, FechaNotiResultados,
            /// FechaNotificacion and PlanMejoramiento. Every other column relies on IsNull with its
            /// column object.
            /// </summary>
            public bool IsCodEmpleadoEvaluadorNull()
            {
                return this.IsNull(this.tabla.CodEmpleadoEvaluadorColumn);
            }

            public void SetCodEmpleadoEvaluadorNull()
            {
                // The decimal setter cannot take null, so this pair is the typed way to leave
                // CodEmpleadoEvaluador empty.
                this[this.tabla.CodEmpleadoEvaluadorColumn] = Convert.DBNull;
            }

            public bool IsCodEvaluacionOrigenNull()
            {
                return this.IsNull(this.tabla.CodEvaluacionOrigenColumn);
            }

            public void SetCodEvaluacionOrigenNull()
            {
                this[this.tabla.CodEvaluacionOrigenColumn] = Convert.DBNull;
            }

            public bool IsEmpleoEvaluadorNull()
            {
                return this.IsNull(this.tabla.EmpleoEvaluadorColumn);
            }

            public void SetEmpleoEvaluadorNull()
            {
                this[this.tabla.EmpleoEvaluadorColumn] = Convert.DBNull;
            }

            /// <summary>
            /// For the date columns, Set*Null is the only way through the typed API to empty a
            /// cell, since the DateTime setters take non-nullable values.
            /// </summary>
            public bool IsFechaCompromisosNull()
            {
                return this.IsNull(this.tabla.FechaCompromisosColumn);
            }

            public void SetFechaCompromisosNull()
            {
                this[this.tabla.FechaCompromisosColumn] = Convert.DBNull;
            }

            public bool IsFechaFirmaNull()
            {
                return this.IsNull(this.tabla.FechaFirmaColumn);
            }

            public void SetFechaFirmaNull()
            {
                // After this call, IsFechaFirmaNull returns true and the FechaFirma getter throws
                // until a new DateTime is assigned.
                this[this.tabla.FechaFirmaColumn] = Convert.DBNull;
            }

            public bool IsFechaNotiResultadosNull()
            {
                return this.IsNull(this.tabla.FechaNotiResultadosColumn);
            }

            public void SetFechaNotiResultadosNull()
            {
                this[this.tabla.FechaNotiResultadosColumn] = Convert.DBNull;
            }

            public bool IsFechaNotificacionNull()
            {
                return this.IsNull(this.tabla.FechaNotificacionColumn);
            }

            public void SetFechaNotificacionNull()
            {
                this[this.tabla.FechaNotificacionColumn] = Convert.DBNull;
            }

            /// <summary>
            /// PlanMejoramiento is a string column; its pair lets callers tell DBNull from an empty
            /// string, which IsNull reports as not null.
            /// </summary>
            public bool IsPlanMejoramientoNull()
            {
                return this.IsNull(this.tabla.PlanMejoramientoColumn);
            }

            public void SetPlanMejoramientoNull()
            {
                // The last helper pair. Like every Set*Null here, it changes only its own cell and
                // leaves the rest of the row as it was.
                this[this.tabla.PlanMejoramientoColumn] = Convert.DBNull;
            }

        }
    }
}

/*
 * Declares a DataSet with one typed table, Ausencia_TSS, whose columns hold codes, day and hour
 * counts, dates and texts of an absence, and two untyped tables, AusenciaRegla and Filtro, added
 * by name with no columns. The typed table builds every column in its public constructor and keeps
 * each in a field exposed by a ...Column property. The row class reads and writes its cells
 * through those properties, unboxing each cell to the column type, so a DBNull cell makes a getter
 * throw. Some columns get an Is...Null method on the row for testing a cell before reading it.
 * NewRowFromBuilder, GetRowType and CreateInstance keep rows and clones typed.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado AusenciaDs de AusenciaBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class AusenciaDs : DataSet
    {
        public AusenciaDs()
        {
            this.DataSetName = "AusenciaDs";
            // The typed table arrives with its columns in place. The two tables added next by name
            // start empty and without columns, so they are reached through Tables["AusenciaRegla"]
            // and Tables["Filtro"] and plain DataRow indexers, with no typed properties.
            this.Tables.Add(new Ausencia_TSSDataTable());
            this.Tables.Add("AusenciaRegla");
            // Table names must be unique in the collection, so a second Tables.Add with any of
            // these names throws DuplicateNameException.
            this.Tables.Add("Filtro");
        }

        [Serializable]
        public partial class Ausencia_TSSDataTable : TypedTableBase<Ausencia_TSSRow>
        {
            /// <summary>
            /// Each column field is set once by the public constructor and is only read afterwards;
            /// the ...Column properties and every typed row accessor go through these objects
            /// rather than through column names.
            /// </summary>
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaCodAusenciaEstado;
            private DataColumn columnaCodAusenciaRef;
            private DataColumn columnaCodAusenciaSubTipo;
            private DataColumn columnaCodAusenciaTipo;
            private DataColumn columnaCodCiudadEntidad;
            private DataColumn columnaCodDiagnosticoTipo;
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaCodEntidad;
            private DataColumn columnaCodTipoEntidadExpide;
            private DataColumn columnaDiasCalendario;
            private DataColumn columnaDiasHabiles;
            private DataColumn columnaEsProrroga;
            private DataColumn columnaEstado;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaInicio;
            private DataColumn columnaFechaOcurrencia;
            private DataColumn columnaFechaSolicitudPermiso;
            private DataColumn columnaFechaTranscripcion;
            private DataColumn columnaHoras;
            private DataColumn columnaMotivoPermiso;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaNumeroActoAdministrativo;
            private DataColumn columnaNumeroIncapacidad;
            private DataColumn columnaObs;
            private DataColumn columnaOtraEntidad;
            private DataColumn columnaProrrogaSecuencia;
            private DataColumn columnaRegistroMedico;
            private DataColumn columnaSecuenciaAusencia;
            /// <summary>
            /// NumVinculacion, CodEmpleado and the other code columns are plain cells; the table
            /// keeps no key, relation or constraint among them or to other tables.
            /// </summary>
            private DataColumn columnaVinculacionDet;

            /// <summary>
            /// The public constructor is where every column is built; the serialization constructor
            /// below does not run it.
            /// </summary>
            public Ausencia_TSSDataTable()
            {
                // The DataSet finds this table by this name, as in Tables["Ausencia_TSS"], so
                // changing it breaks every lookup by name.
                this.TableName = "Ausencia_TSS";
                // Columns.Add gives ordinals in call order, which here is alphabetical:
                // CodActoAdministrativo is 0, CodAusenciaEstado is 1, and so on up to
                // VinculacionDet at 30, so code that reads cells by position relies on this order.
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaCodAusenciaEstado = new DataColumn("CodAusenciaEstado", typeof(decimal));
                this.Columns.Add(this.columnaCodAusenciaEstado);
                this.columnaCodAusenciaRef = new DataColumn("CodAusenciaRef", typeof(decimal));
                this.Columns.Add(this.columnaCodAusenciaRef);
                this.columnaCodAusenciaSubTipo = new DataColumn("CodAusenciaSubTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodAusenciaSubTipo);
                this.columnaCodAusenciaTipo = new DataColumn("CodAusenciaTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodAusenciaTipo);
                this.columnaCodCiudadEntidad = new DataColumn("CodCiudadEntidad", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadEntidad);
                this.columnaCodDiagnosticoTipo = new DataColumn("CodDiagnosticoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodDiagnosticoTipo);
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaCodEntidad = new DataColumn("CodEntidad", typeof(decimal));
                this.Columns.Add(this.columnaCodEntidad);
                this.columnaCodTipoEntidadExpide = new DataColumn("CodTipoEntidadExpide", typeof(decimal));
                this.Columns.Add(this.columnaCodTipoEntidadExpide);
                // DiasCalendario, DiasHabiles and Horas are decimal columns, so a value such as
                // 1.25 is stored exactly; nothing in the table derives one from another or from
                // FechaInicio and FechaFin.
                this.columnaDiasCalendario = new DataColumn("DiasCalendario", typeof(decimal));
                this.Columns.Add(this.columnaDiasCalendario);
                this.columnaDiasHabiles = new DataColumn("DiasHabiles", typeof(decimal));
                this.Columns.Add(this.columnaDiasHabiles);
                // EsProrroga and Estado are string columns, not bool or numeric; the row returns
                // whatever text the loaded data holds and never checks its values.
                this.columnaEsProrroga = new DataColumn("EsProrroga", typeof(string));
                this.Columns.Add(this.columnaEsProrroga);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                // FechaInicio and FechaFin have no Is...Null method on the row, unlike
                // FechaOcurrencia and the other date columns, so their getters only work on rows
                // whose cells are filled.
                this.columnaFechaInicio = new DataColumn("FechaInicio", typeof(DateTime));
                this.Columns.Add(this.columnaFechaInicio);
                this.columnaFechaOcurrencia = new DataColumn("FechaOcurrencia", typeof(DateTime));
                this.Columns.Add(this.columnaFechaOcurrencia);
                this.columnaFechaSolicitudPermiso = new DataColumn("FechaSolicitudPermiso", typeof(DateTime));
                this.Columns.Add(this.columnaFechaSolicitudPermiso);
                this.columnaFechaTranscripcion = new DataColumn("FechaTranscripcion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaTranscripcion);
                this.columnaHoras = new DataColumn("Horas", typeof(decimal));
                this.Columns.Add(this.columnaHoras);
                this.columnaMotivoPermiso = new DataColumn("MotivoPermiso", typeof(string));
                this.Columns.Add(this.columnaMotivoPermiso);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
                this.columnaNumeroIncapacidad = new DataColumn("NumeroIncapacidad", typeof(string));
                this.Columns.Add(this.columnaNumeroIncapacidad);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaOtraEntidad = new DataColumn("OtraEntidad", typeof(string));
                this.Columns.Add(this.columnaOtraEntidad);
                this.columnaProrrogaSecuencia = new DataColumn("ProrrogaSecuencia", typeof(decimal));
                this.Columns.Add(this.columnaProrrogaSecuencia);
                this.columnaRegistroMedico = new DataColumn("RegistroMedico", typeof(string));
                this.Columns.Add(this.columnaRegistroMedico);
                // No null helper exists for SecuenciaAusencia, nor for CodEmpleado or
                // NumVinculacion, so reading any of them on a row where the cell is DBNull throws.
                this.columnaSecuenciaAusencia = new DataColumn("SecuenciaAusencia", typeof(decimal));
                this.Columns.Add(this.columnaSecuenciaAusencia);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
            }

            /// <summary>
            /// Lets TypedTableBase rebuild the table from serialized data by passing info and
            /// context to the base constructor; nothing else runs here.
            /// </summary>
            protected Ausencia_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// These properties hand out the stored column objects, so the row class and any caller
            /// can refer to a column without spelling its name.
            /// </summary>
            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn CodAusenciaEstadoColumn
            {
                get { return this.columnaCodAusenciaEstado; }
            }

            public DataColumn CodAusenciaRefColumn
            {
                get { return this.columnaCodAusenciaRef; }
            }

            public DataColumn CodAusenciaSubTipoColumn
            {
                get { return this.columnaCodAusenciaSubTipo; }
            }

            public DataColumn CodAusenciaTipoColumn
            {
                get { return this.columnaCodAusenciaTipo; }
            }

            public DataColumn CodCiudadEntidadColumn
            {
                get { return this.columnaCodCiudadEntidad; }
            }

            public DataColumn CodDiagnosticoTipoColumn
            {
                get { return this.columnaCodDiagnosticoTipo; }
            }

            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn CodEntidadColumn
            {
                get { return this.columnaCodEntidad; }
            }

            public DataColumn CodTipoEntidadExpideColumn
            {
                get { return this.columnaCodTipoEntidadExpide; }
            }

            public DataColumn DiasCalendarioColumn
            {
                get { return this.columnaDiasCalendario; }
            }

            public DataColumn DiasHabilesColumn
            {
                get { return this.columnaDiasHabiles; }
            }

            public DataColumn EsProrrogaColumn
            {
                get { return this.columnaEsProrroga; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaInicioColumn
            {
                get { return this.columnaFechaInicio; }
            }

            public DataColumn FechaOcurrenciaColumn
            {
                get { return this.columnaFechaOcurrencia; }
            }

            public DataColumn FechaSolicitudPermisoColumn
            {
                get { return this.columnaFechaSolicitudPermiso; }
            }

            public DataColumn FechaTranscripcionColumn
            {
                get { return this.columnaFechaTranscripcion; }
            }

            public DataColumn HorasColumn
            {
                get { return this.columnaHoras; }
            }

            public DataColumn MotivoPermisoColumn
            {
                get { return this.columnaMotivoPermiso; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn NumeroActoAdministrativoColumn
            {
                get { return this.columnaNumeroActoAdministrativo; }
            }

            public DataColumn NumeroIncapacidadColumn
            {
                get { return this.columnaNumeroIncapacidad; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn OtraEntidadColumn
            {
                get { return this.columnaOtraEntidad; }
            }

            public DataColumn ProrrogaSecuenciaColumn
            {
                get { return this.columnaProrrogaSecuencia; }
            }

            public DataColumn RegistroMedicoColumn
            {
                get { return this.columnaRegistroMedico; }
            }

            public DataColumn SecuenciaAusenciaColumn
            {
                get { return this.columnaSecuenciaAusencia; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            /// <summary>
            /// DataTable.Clone and Copy create the new table through CreateInstance; returning this
            /// type keeps the copy an Ausencia_TSSDataTable with typed rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Ausencia_TSSDataTable();
            }

            /// <summary>
            /// NewRow and loads create every row of this table here, so each row is an
            /// Ausencia_TSSRow and the cast in the row constructor holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Ausencia_TSSRow(builder);
            }

            /// <summary>
            /// Tells DataTable which row type it builds; this must name the same class that
            /// NewRowFromBuilder returns.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Ausencia_TSSRow);
            }
        }

        public partial class Ausencia_TSSRow : DataRow
        {
            /// <summary>
            /// The typed table is cached once when the row is built, so each property reaches its
            /// column object without casting Table again.
            /// </summary>
            private Ausencia_TSSDataTable tabla;

            /// <summary>
            /// Because this constructor is internal, code outside the assembly gets rows only from
            /// the table, through NewRowFromBuilder.
            /// </summary>
            internal Ausencia_TSSRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Ausencia_TSSDataTable)this.Table;
            }

            public decimal CodActoAdministrativo
            {
                // Each getter unboxes the cell with a cast, and a DBNull cell throws
                // InvalidCastException. For a column that may be empty, call the matching
                // Is...Null method first, for example IsCodActoAdministrativoNull() before reading
                // CodActoAdministrativo.
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                // The setter stores the value as given; because the parameter is typed, only a
                // decimal reaches this decimal column.
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public decimal CodAusenciaEstado
            {
                // CodAusenciaEstado has no Is...Null method on this row, so the only null test for
                // it is DataRow.IsNull with the column or its name.
                get { return (decimal)this[this.tabla.CodAusenciaEstadoColumn]; }
                set { this[this.tabla.CodAusenciaEstadoColumn] = value; }
            }

            public decimal CodAusenciaRef
            {
                // Traced on a row loaded with no reference absence: IsCodAusenciaRefNull() returns
                // true, and reading this property throws instead of returning 0.
                get { return (decimal)this[this.tabla.CodAusenciaRefColumn]; }
                set { this[this.tabla.CodAusenciaRefColumn] = value; }
            }

            public decimal CodAusenciaSubTipo
            {
                get { return (decimal)this[this.tabla.CodAusenciaSubTipoColumn]; }
                set { this[this.tabla.CodAusenciaSubTipoColumn] = value; }
            }

            public decimal CodAusenciaTipo
            {
                get { return (decimal)this[this.tabla.CodAusenciaTipoColumn]; }
                set { this[this.tabla.CodAusenciaTipoColumn] = value; }
            }

            public decimal CodCiudadEntidad
            {
                get { return (decimal)this[this.tabla.CodCiudadEntidadColumn]; }
                set { this[this.tabla.CodCiudadEntidadColumn] = value; }
            }

            public decimal CodDiagnosticoTipo
            {
                get { return (decimal)this[this.tabla.CodDiagnosticoTipoColumn]; }
                set { this[this.tabla.CodDiagnosticoTipoColumn] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal CodEntidad
            {
                get { return (decimal)this[this.tabla.CodEntidadColumn]; }
                set { this[this.tabla.CodEntidadColumn] = value; }
            }

            public decimal CodTipoEntidadExpide
            {
                get { return (decimal)this[this.tabla.CodTipoEntidadExpideColumn]; }
                set { this[this.tabla.CodTipoEntidadExpideColumn] = value; }
            }

            public decimal DiasCalendario
            {
                get { return (decimal)this[this.tabla.DiasCalendarioColumn]; }
                set { this[this.tabla.DiasCalendarioColumn] = value; }
            }

            public decimal DiasHabiles
            {
                get { return (decimal)this[this.tabla.DiasHabilesColumn]; }
                set { this[this.tabla.DiasHabilesColumn] = value; }
            }

            public string EsProrroga
            {
                // Returns the cell text exactly as stored, without trimming or mapping; comparing
                // it with a code is left to the caller.
                get { return (string)this[this.tabla.EsProrrogaColumn]; }
                set { this[this.tabla.EsProrrogaColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public DateTime FechaFin
            {
                // FechaFin is read without a null helper; on a row whose end date was never set,
                // this cast throws.
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaInicio
            {
                get { return (DateTime)this[this.tabla.FechaInicioColumn]; }
                set { this[this.tabla.FechaInicioColumn] = value; }
            }

            public DateTime FechaOcurrencia
            {
                // When IsFechaOcurrenciaNull() is true this getter throws, so code that compares
                // FechaOcurrencia must test the helper first.
                get { return (DateTime)this[this.tabla.FechaOcurrenciaColumn]; }
                set { this[this.tabla.FechaOcurrenciaColumn] = value; }
            }

            public DateTime FechaSolicitudPermiso
            {
                get { return (DateTime)this[this.tabla.FechaSolicitudPermisoColumn]; }
                set { this[this.tabla.FechaSolicitudPermisoColumn] = value; }
            }

            public DateTime FechaTranscripcion
            {
                get { return (DateTime)this[this.tabla.FechaTranscripcionColumn]; }
                set { this[this.tabla.FechaTranscripcionColumn] = value; }
            }

            public decimal Horas
            {
                get { return (decimal)this[this.tabla.HorasColumn]; }
                set { this[this.tabla.HorasColumn] = value; }
            }

            public string MotivoPermiso
            {
                get { return (string)this[this.tabla.MotivoPermisoColumn]; }
                set { this[this.tabla.MotivoPermisoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public string NumeroActoAdministrativo
            {
                get { return (string)this[this.tabla.NumeroActoAdministrativoColumn]; }
                set { this[this.tabla.NumeroActoAdministrativoColumn] = value; }
            }

            public string NumeroIncapacidad
            {
                get { return (string)this[this.tabla.NumeroIncapacidadColumn]; }
                set { this[this.tabla.NumeroIncapacidadColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string OtraEntidad
            {
                // OtraEntidad has no null helper, unlike CodEntidad; on a row where this cell is
                // DBNull the getter throws, and only DataRow.IsNull can test it.
                get { return (string)this[this.tabla.OtraEntidadColumn]; }
                set { this[this.tabla.OtraEntidadColumn] = value; }
            }

            public decimal ProrrogaSecuencia
            {
                // IsProrrogaSecuenciaNull() reports when ProrrogaSecuencia is empty; the row does
                // not tie it to EsProrroga, so either one can be set without the other.
                get { return (decimal)this[this.tabla.ProrrogaSecuenciaColumn]; }
                set { this[this.tabla.ProrrogaSecuenciaColumn] = value; }
            }

            public string RegistroMedico
            {
                get { return (string)this[this.tabla.RegistroMedicoColumn]; }
                set { this[this.tabla.RegistroMedicoColumn] = value; }
            }

            public decimal SecuenciaAusencia
            {
                get { return (decimal)this[this.tabla.SecuenciaAusenciaColumn]; }
                set { this[this.tabla.SecuenciaAusenciaColumn] = value; }
            }

            public decimal VinculacionDet
            {
                // VinculacionDet is the last accessor; like the others it throws on DBNull, and
                // IsVinculacionDetNull() lets callers check first.
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null method asks DataRow.IsNull about its column. The answer is true for a
            /// loaded DBNull and also for a cell never set on a new row, because these columns keep
            /// DBNull as their default value.
            /// </summary>
            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            /// <summary>
            /// This is true on rows without a reference absence, so check it before reading
            /// CodAusenciaRef.
            /// </summary>
            public bool IsCodAusenciaRefNull()
            {
                return this.IsNull(this.tabla.CodAusenciaRefColumn);
            }

            public bool IsCodCiudadEntidadNull()
            {
                return this.IsNull(this.tabla.CodCiudadEntidadColumn);
            }

            public bool IsCodDiagnosticoTipoNull()
            {
                return this.IsNull(this.tabla.CodDiagnosticoTipoColumn);
            }

            public bool IsCodEntidadNull()
            {
                return this.IsNull(this.tabla.CodEntidadColumn);
            }

            public bool IsCodTipoEntidadExpideNull()
            {
                return this.IsNull(this.tabla.CodTipoEntidadExpideColumn);
            }

            /// <summary>
            /// Test this before comparing Estado with a text; for a DBNull cell the helper returns
            /// true, and the getter would throw.
            /// </summary>
            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public bool IsFechaOcurrenciaNull()
            {
                return this.IsNull(this.tabla.FechaOcurrenciaColumn);
            }

            public bool IsFechaSolicitudPermisoNull()
            {
                return this.IsNull(this.tabla.FechaSolicitudPermisoColumn);
            }

            public bool IsFechaTranscripcionNull()
            {
                return this.IsNull(this.tabla.FechaTranscripcionColumn);
            }

            public bool IsMotivoPermisoNull()
            {
                return this.IsNull(this.tabla.MotivoPermisoColumn);
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumeroActoAdministrativoColumn);
            }

            public bool IsNumeroIncapacidadNull()
            {
                return this.IsNull(this.tabla.NumeroIncapacidadColumn);
            }

            /// <summary>
            /// IsObsNull() tells a DBNull cell apart from an empty string, which the getter returns
            /// unchanged.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public bool IsProrrogaSecuenciaNull()
            {
                return this.IsNull(this.tabla.ProrrogaSecuenciaColumn);
            }

            public bool IsRegistroMedicoNull()
            {
                return this.IsNull(this.tabla.RegistroMedicoColumn);
            }

            /// <summary>
            /// This is the last null helper. None exists for CodAusenciaEstado, CodAusenciaSubTipo,
            /// CodAusenciaTipo, CodEmpleado, DiasCalendario, DiasHabiles, EsProrroga, FechaFin,
            /// FechaInicio, Horas, NumVinculacion, OtraEntidad or SecuenciaAusencia, so nothing
            /// here guards a read of those on a DBNull cell.
            /// </summary>
            public bool IsVinculacionDetNull()
            {
                return this.IsNull(this.tabla.VinculacionDetColumn);
            }
        }
    }
}

/*
 * Defines a typed ADO.NET DataSet whose constructor creates one table, VinculacionDet_TPP, with 53
 * columns and registers it in Tables. The table class fixes the column names, CLR types and
 * ordinal order, and keeps each DataColumn in a field that a matching Column property returns. The
 * row class caches its owning table and reads or writes every value through those DataColumn
 * objects. New rows come from NewVinculacionDet_TPPRow, via DataTable.NewRow and the
 * NewRowFromBuilder override, and enter the table when passed to AddVinculacionDet_TPPRow. Each
 * typed getter casts the stored value, so callers check the matching IsNull method before reading
 * a column that may hold DBNull.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado VinculacionDetDs en su forma mas simple: tablas, columnas y filas tipadas (tabla VinculacionDet_TPP que las piezas de VinculacionDetBD cargan; las tablas Filtro y Confirmar las crea el llenado).
    /// </summary>
    [Serializable]
    public partial class VinculacionDetDs : DataSet
    {
        /// <summary>
        /// Holds the one table this DataSet's constructor creates. The same object sits in Tables,
        /// so the VinculacionDet_TPP property and Tables["VinculacionDet_TPP"] reach the same rows.
        /// </summary>
        private VinculacionDet_TPPDataTable tablaVinculacionDet_TPP;

        public VinculacionDetDs()
        {
            // DataSetName becomes the root element name when the DataSet is written with WriteXml
            // or GetXml.
            this.DataSetName = "VinculacionDetDs";
            this.tablaVinculacionDet_TPP = new VinculacionDet_TPPDataTable();
            // A DataTable can belong to one DataSet at a time. Adding this instance to another
            // DataSet throws ArgumentException unless it is first removed from these Tables.
            this.Tables.Add(this.tablaVinculacionDet_TPP);
        }

        /// <summary>
        /// Read-only: the reference is set once in the constructor and cannot be swapped. The rows
        /// and columns of the returned table stay mutable.
        /// </summary>
        public VinculacionDet_TPPDataTable VinculacionDet_TPP
        {
            get { return this.tablaVinculacionDet_TPP; }
        }

        [Serializable]
        public partial class VinculacionDet_TPPDataTable : TypedTableBase<VinculacionDet_TPPRow>
        {
            /// <summary>
            /// Each column field is assigned once in the parameterless constructor and is returned
            /// by the matching Column property. The row accessors index by these DataColumn objects
            /// rather than by name.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            /// <summary>
            /// The column VinculacionDet shares its name with the row property that reads it.
            /// RealVinculacionDet and RefVinculacionDet, at ordinals 25 and 26, use the same
            /// decimal type.
            /// </summary>
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCodEsquema;
            private DataColumn columnaCodCargoEmpresa;
            private DataColumn columnaCodNivelContratacion;
            private DataColumn columnaCodFrecuencia;
            private DataColumn columnaCodDedicacionLaboral;
            private DataColumn columnaCodCentroCosto;
            private DataColumn columnaBasico;
            private DataColumn columnaCodTurno;
            private DataColumn columnaCodSituacionLaboral;
            private DataColumn columnaCodEncargo;
            private DataColumn columnaBasicoEncargo;
            private DataColumn columnaCodGrupoRiesgo;
            private DataColumn columnaCodSucursal;
            private DataColumn columnaCodDependencia;
            private DataColumn columnaManejaPuntos;
            private DataColumn columnaCodVinculacionNovedad;
            private DataColumn columnaCodArea;
            private DataColumn columnaCodCiudadUbicacionLaboral;
            private DataColumn columnaTipoReg;
            private DataColumn columnaRefNumVinculacion;
            private DataColumn columnaRealVinculacionDet;
            private DataColumn columnaRefVinculacionDet;
            private DataColumn columnaCodAreaEducativa;
            private DataColumn columnaCodAreaEducativaTecnica;
            private DataColumn columnaCodNivelEducacion;
            private DataColumn columnaCodNivelDicta;
            private DataColumn columnaCodVinculacionTipo;
            private DataColumn columnaObs;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumeroActoAdministrativo;
            private DataColumn columnaFechaCreacion;
            private DataColumn columnaUsuario;
            private DataColumn columnaHorasTrab;
            private DataColumn columnaGrado;
            private DataColumn columnaGradoEncargo;
            private DataColumn columnaFechaIniLiq;
            private DataColumn columnaFechaFinLiq;
            private DataColumn columnaOrigen;
            private DataColumn columnaDetOrigen;
            private DataColumn columnaDetOrigen2;
            private DataColumn columnaFechaLiqRetroActivo;
            private DataColumn columnaOtraAreaEducativaTecnica;
            private DataColumn columnaCodDependenciaEncargo;
            private DataColumn columnaCodCentroCostoEncargo;
            private DataColumn columnacodocurrencia;
            private DataColumn columnacodocurrenciaref;
            private DataColumn columnaCodPosicion;

            /// <summary>
            /// Adds 53 columns in a fixed order, and that order sets their ordinals: CodEmpleado is
            /// 0, FechaIni 3, Obs 32 and CodPosicion 52. A row's ItemArray therefore has length 53,
            /// and values set through ItemArray or LoadDataRow must follow this order.
            /// </summary>
            public VinculacionDet_TPPDataTable()
            {
                // TableName is the key Tables uses to find this table. An ADO.NET fill that names
                // VinculacionDet_TPP adds rows to this typed table instead of creating a new
                // untyped one, matching result columns to these columns by name.
                this.TableName = "VinculacionDet_TPP";
                // Columns keep the DataColumn defaults, so each one allows DBNull, has DBNull as
                // its default value and is not a key. Nothing here rejects duplicate CodEmpleado
                // or VinculacionDet values.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                // FechaIni and FechaFin are DateTime columns, and either may hold DBNull.
                // Comparing the two needs IsFechaIniNull and IsFechaFinNull checked first, because
                // the getters throw on DBNull.
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaCodEsquema = new DataColumn("CodEsquema", typeof(decimal));
                this.Columns.Add(this.columnaCodEsquema);
                // Seven Cod columns are strings: CodCargoEmpresa, CodCentroCosto, CodEncargo,
                // CodDependencia, CodDependenciaEncargo, CodCentroCostoEncargo and CodPosicion.
                // The other twenty Cod columns are decimal, so the type of the typed property
                // depends on the column.
                this.columnaCodCargoEmpresa = new DataColumn("CodCargoEmpresa", typeof(string));
                this.Columns.Add(this.columnaCodCargoEmpresa);
                this.columnaCodNivelContratacion = new DataColumn("CodNivelContratacion", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelContratacion);
                // CodFrecuencia through CodSituacionLaboral are decimal. The typed setters take
                // decimal, so an int argument converts implicitly; for example, 3 is stored as 3M.
                this.columnaCodFrecuencia = new DataColumn("CodFrecuencia", typeof(decimal));
                this.Columns.Add(this.columnaCodFrecuencia);
                this.columnaCodDedicacionLaboral = new DataColumn("CodDedicacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodDedicacionLaboral);
                // CodCentroCosto and CodCentroCostoEncargo (ordinal 49) are both string, so a
                // value copies from one to the other without conversion. The same holds for
                // CodDependencia and its Encargo counterpart at ordinal 48.
                this.columnaCodCentroCosto = new DataColumn("CodCentroCosto", typeof(string));
                this.Columns.Add(this.columnaCodCentroCosto);
                // Basico and BasicoEncargo are decimal, so amounts keep exact base-10 digits. For
                // example, 1234.56 is stored and read back as 1234.56, with no binary rounding.
                this.columnaBasico = new DataColumn("Basico", typeof(decimal));
                this.Columns.Add(this.columnaBasico);
                this.columnaCodTurno = new DataColumn("CodTurno", typeof(decimal));
                this.Columns.Add(this.columnaCodTurno);
                this.columnaCodSituacionLaboral = new DataColumn("CodSituacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodSituacionLaboral);
                // CodEncargo is a string column. The table defines no constraint or relation
                // linking it to CodCargoEmpresa or to the other Encargo columns, so any
                // consistency between them rests on whoever fills the rows.
                this.columnaCodEncargo = new DataColumn("CodEncargo", typeof(string));
                this.Columns.Add(this.columnaCodEncargo);
                this.columnaBasicoEncargo = new DataColumn("BasicoEncargo", typeof(decimal));
                this.Columns.Add(this.columnaBasicoEncargo);
                // CodGrupoRiesgo and CodSucursal are decimal. Because AllowDBNull stays true, a
                // fill can leave either one DBNull, and the typed getters do not absorb that.
                this.columnaCodGrupoRiesgo = new DataColumn("CodGrupoRiesgo", typeof(decimal));
                this.Columns.Add(this.columnaCodGrupoRiesgo);
                this.columnaCodSucursal = new DataColumn("CodSucursal", typeof(decimal));
                this.Columns.Add(this.columnaCodSucursal);
                this.columnaCodDependencia = new DataColumn("CodDependencia", typeof(string));
                this.Columns.Add(this.columnaCodDependencia);
                // ManejaPuntos is stored as a string, not a bool. Its typed property returns the
                // loaded text as is, and any flag interpretation happens in the caller.
                this.columnaManejaPuntos = new DataColumn("ManejaPuntos", typeof(string));
                this.Columns.Add(this.columnaManejaPuntos);
                // CodVinculacionNovedad, CodArea and CodCiudadUbicacionLaboral (ordinals 20 to 22)
                // are decimal codes. This DataSet defines no lookup relation for them.
                this.columnaCodVinculacionNovedad = new DataColumn("CodVinculacionNovedad", typeof(decimal));
                this.Columns.Add(this.columnaCodVinculacionNovedad);
                this.columnaCodArea = new DataColumn("CodArea", typeof(decimal));
                this.Columns.Add(this.columnaCodArea);
                this.columnaCodCiudadUbicacionLaboral = new DataColumn("CodCiudadUbicacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadUbicacionLaboral);
                // TipoReg is decimal. A value of 1 reads back as 1M, so comparisons against int
                // literals widen the literal to decimal.
                this.columnaTipoReg = new DataColumn("TipoReg", typeof(decimal));
                this.Columns.Add(this.columnaTipoReg);
                // RefNumVinculacion, RealVinculacionDet and RefVinculacionDet share the decimal
                // type of NumVinculacion and VinculacionDet. A DataRelation between any of them is
                // therefore accepted, since DataRelation rejects columns of differing types.
                this.columnaRefNumVinculacion = new DataColumn("RefNumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaRefNumVinculacion);
                this.columnaRealVinculacionDet = new DataColumn("RealVinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaRealVinculacionDet);
                this.columnaRefVinculacionDet = new DataColumn("RefVinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaRefVinculacionDet);
                // CodAreaEducativa through CodNivelDicta (ordinals 27 to 30) and
                // CodVinculacionTipo (31) are decimal codes. None is unique or keyed, so duplicate
                // values are accepted.
                this.columnaCodAreaEducativa = new DataColumn("CodAreaEducativa", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativa);
                this.columnaCodAreaEducativaTecnica = new DataColumn("CodAreaEducativaTecnica", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativaTecnica);
                this.columnaCodNivelEducacion = new DataColumn("CodNivelEducacion", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelEducacion);
                this.columnaCodNivelDicta = new DataColumn("CodNivelDicta", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelDicta);
                this.columnaCodVinculacionTipo = new DataColumn("CodVinculacionTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodVinculacionTipo);
                // Obs is a free-text string column with MaxLength left at its default, so the
                // DataTable accepts text of any length.
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                // The three acto administrativo columns mix types: the code is decimal, the date
                // is DateTime and the number is string. As a string, the number keeps any leading
                // zeros or letters it was loaded with.
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
                // FechaCreacion and Usuario (ordinals 36 and 37) have no default value. A row
                // built in code leaves them DBNull unless the caller sets them.
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                // HorasTrab is decimal, so fractional hours such as 7.5 are held exactly.
                this.columnaHorasTrab = new DataColumn("HorasTrab", typeof(decimal));
                this.Columns.Add(this.columnaHorasTrab);
                // Grado and GradoEncargo are strings, so sorting by them in a DataView is textual:
                // '10' sorts before '9'.
                this.columnaGrado = new DataColumn("Grado", typeof(string));
                this.Columns.Add(this.columnaGrado);
                this.columnaGradoEncargo = new DataColumn("GradoEncargo", typeof(string));
                this.Columns.Add(this.columnaGradoEncargo);
                // FechaIniLiq and FechaFinLiq form a second DateTime pair beside FechaIni and
                // FechaFin. No expression or constraint links either pair.
                this.columnaFechaIniLiq = new DataColumn("FechaIniLiq", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIniLiq);
                this.columnaFechaFinLiq = new DataColumn("FechaFinLiq", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFinLiq);
                // Origen is decimal, while DetOrigen and DetOrigen2 are strings. The three are
                // separate columns at ordinals 43 to 45.
                this.columnaOrigen = new DataColumn("Origen", typeof(decimal));
                this.Columns.Add(this.columnaOrigen);
                this.columnaDetOrigen = new DataColumn("DetOrigen", typeof(string));
                this.Columns.Add(this.columnaDetOrigen);
                this.columnaDetOrigen2 = new DataColumn("DetOrigen2", typeof(string));
                this.Columns.Add(this.columnaDetOrigen2);
                // FechaLiqRetroActivo is DateTime and, like every column here, may be DBNull. Read
                // it only after IsFechaLiqRetroActivoNull returns false.
                this.columnaFechaLiqRetroActivo = new DataColumn("FechaLiqRetroActivo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiqRetroActivo);
                // OtraAreaEducativaTecnica is a string, whereas CodAreaEducativaTecnica (ordinal
                // 28) is decimal. The two cannot share a DataRelation, and a value cannot move
                // between them without conversion.
                this.columnaOtraAreaEducativaTecnica = new DataColumn("OtraAreaEducativaTecnica", typeof(string));
                this.Columns.Add(this.columnaOtraAreaEducativaTecnica);
                this.columnaCodDependenciaEncargo = new DataColumn("CodDependenciaEncargo", typeof(string));
                this.Columns.Add(this.columnaCodDependenciaEncargo);
                this.columnaCodCentroCostoEncargo = new DataColumn("CodCentroCostoEncargo", typeof(string));
                this.Columns.Add(this.columnaCodCentroCostoEncargo);
                // The column names codocurrencia and codocurrenciaref are lower case.
                // DataColumnCollection lookup ignores case when no two names differ only by case,
                // so Columns["CodOcurrencia"] still finds the column, but ColumnName and XML
                // output keep the lower-case spelling.
                this.columnacodocurrencia = new DataColumn("codocurrencia", typeof(decimal));
                this.Columns.Add(this.columnacodocurrencia);
                this.columnacodocurrenciaref = new DataColumn("codocurrenciaref", typeof(decimal));
                this.Columns.Add(this.columnacodocurrenciaref);
                // CodPosicion is the last column, a string at ordinal 52.
                this.columnaCodPosicion = new DataColumn("CodPosicion", typeof(string));
                this.Columns.Add(this.columnaCodPosicion);
            }

            /// <summary>
            /// Used when a serialized table is rebuilt. The base DataTable constructor restores
            /// schema and rows from info, and the parameterless constructor is not run.
            /// </summary>
            protected VinculacionDet_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns the DataColumn kept in the field, which is the same instance held in
            /// Columns. It can be passed to row indexing and IsNull, and its ColumnName can be used
            /// in Select or DataView expressions.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn CodEsquemaColumn
            {
                get { return this.columnaCodEsquema; }
            }

            public DataColumn CodCargoEmpresaColumn
            {
                get { return this.columnaCodCargoEmpresa; }
            }

            public DataColumn CodNivelContratacionColumn
            {
                get { return this.columnaCodNivelContratacion; }
            }

            public DataColumn CodFrecuenciaColumn
            {
                get { return this.columnaCodFrecuencia; }
            }

            public DataColumn CodDedicacionLaboralColumn
            {
                get { return this.columnaCodDedicacionLaboral; }
            }

            public DataColumn CodCentroCostoColumn
            {
                get { return this.columnaCodCentroCosto; }
            }

            public DataColumn BasicoColumn
            {
                get { return this.columnaBasico; }
            }

            public DataColumn CodTurnoColumn
            {
                get { return this.columnaCodTurno; }
            }

            public DataColumn CodSituacionLaboralColumn
            {
                get { return this.columnaCodSituacionLaboral; }
            }

            public DataColumn CodEncargoColumn
            {
                get { return this.columnaCodEncargo; }
            }

            public DataColumn BasicoEncargoColumn
            {
                get { return this.columnaBasicoEncargo; }
            }

            public DataColumn CodGrupoRiesgoColumn
            {
                get { return this.columnaCodGrupoRiesgo; }
            }

            public DataColumn CodSucursalColumn
            {
                get { return this.columnaCodSucursal; }
            }

            public DataColumn CodDependenciaColumn
            {
                get { return this.columnaCodDependencia; }
            }

            public DataColumn ManejaPuntosColumn
            {
                get { return this.columnaManejaPuntos; }
            }

            public DataColumn CodVinculacionNovedadColumn
            {
                get { return this.columnaCodVinculacionNovedad; }
            }

            public DataColumn CodAreaColumn
            {
                get { return this.columnaCodArea; }
            }

            public DataColumn CodCiudadUbicacionLaboralColumn
            {
                get { return this.columnaCodCiudadUbicacionLaboral; }
            }

            public DataColumn TipoRegColumn
            {
                get { return this.columnaTipoReg; }
            }

            public DataColumn RefNumVinculacionColumn
            {
                get { return this.columnaRefNumVinculacion; }
            }

            public DataColumn RealVinculacionDetColumn
            {
                get { return this.columnaRealVinculacionDet; }
            }

            public DataColumn RefVinculacionDetColumn
            {
                get { return this.columnaRefVinculacionDet; }
            }

            public DataColumn CodAreaEducativaColumn
            {
                get { return this.columnaCodAreaEducativa; }
            }

            public DataColumn CodAreaEducativaTecnicaColumn
            {
                get { return this.columnaCodAreaEducativaTecnica; }
            }

            public DataColumn CodNivelEducacionColumn
            {
                get { return this.columnaCodNivelEducacion; }
            }

            public DataColumn CodNivelDictaColumn
            {
                get { return this.columnaCodNivelDicta; }
            }

            public DataColumn CodVinculacionTipoColumn
            {
                get { return this.columnaCodVinculacionTipo; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn NumeroActoAdministrativoColumn
            {
                get { return this.columnaNumeroActoAdministrativo; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public DataColumn HorasTrabColumn
            {
                get { return this.columnaHorasTrab; }
            }

            public DataColumn GradoColumn
            {
                get { return this.columnaGrado; }
            }

            public DataColumn GradoEncargoColumn
            {
                get { return this.columnaGradoEncargo; }
            }

            public DataColumn FechaIniLiqColumn
            {
                get { return this.columnaFechaIniLiq; }
            }

            public DataColumn FechaFinLiqColumn
            {
                get { return this.columnaFechaFinLiq; }
            }

            public DataColumn OrigenColumn
            {
                get { return this.columnaOrigen; }
            }

            public DataColumn DetOrigenColumn
            {
                get { return this.columnaDetOrigen; }
            }

            public DataColumn DetOrigen2Column
            {
                get { return this.columnaDetOrigen2; }
            }

            public DataColumn FechaLiqRetroActivoColumn
            {
                get { return this.columnaFechaLiqRetroActivo; }
            }

            public DataColumn OtraAreaEducativaTecnicaColumn
            {
                get { return this.columnaOtraAreaEducativaTecnica; }
            }

            public DataColumn CodDependenciaEncargoColumn
            {
                get { return this.columnaCodDependenciaEncargo; }
            }

            public DataColumn CodCentroCostoEncargoColumn
            {
                get { return this.columnaCodCentroCostoEncargo; }
            }

            /// <summary>
            /// The property name keeps the lower-case column spelling, while the row class exposes
            /// the value as CodOcurrencia.
            /// </summary>
            public DataColumn codocurrenciaColumn
            {
                get { return this.columnacodocurrencia; }
            }

            public DataColumn codocurrenciarefColumn
            {
                get { return this.columnacodocurrenciaref; }
            }

            /// <summary>
            /// The last of the 53 column accessors. Like the others, it returns its field without
            /// any check.
            /// </summary>
            public DataColumn CodPosicionColumn
            {
                get { return this.columnaCodPosicion; }
            }

            /// <summary>
            /// Returns Rows.Count, which includes rows marked Deleted until AcceptChanges runs.
            /// With three rows added and one deleted, Count is still 3.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts Rows[index] to the typed row, with valid indexes from 0 to Count - 1. With
            /// Count 3, an index of 3 throws IndexOutOfRangeException, and a Deleted row is
            /// returned but throws DeletedRowInaccessibleException when its values are read.
            /// </summary>
            public VinculacionDet_TPPRow this[int index]
            {
                get { return (VinculacionDet_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// DataTable.NewRow calls the NewRowFromBuilder override, so the cast succeeds. The row
            /// is Detached, carries this table's schema with every column DBNull, and is not
            /// counted until it is added.
            /// </summary>
            public VinculacionDet_TPPRow NewVinculacionDet_TPPRow()
            {
                return (VinculacionDet_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add attaches the row and sets its RowState to Added. A null row throws
            /// ArgumentNullException, and a row already in this table or created by another table
            /// throws ArgumentException.
            /// </summary>
            public void AddVinculacionDet_TPPRow(VinculacionDet_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable.Clone and Copy call CreateInstance, so copies of this table are
            /// VinculacionDet_TPPDataTable instances.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VinculacionDet_TPPDataTable();
            }

            /// <summary>
            /// DataTable creates every row through this override, whether from NewRow, Rows.Add
            /// with values, LoadDataRow or a fill. Every row in this table is therefore a
            /// VinculacionDet_TPPRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionDet_TPPRow(builder);
            }

            /// <summary>
            /// Tells DataTable which element type to use when it builds row arrays, so arrays
            /// returned by Select can be cast to VinculacionDet_TPPRow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VinculacionDet_TPPRow);
            }
        }

        public partial class VinculacionDet_TPPRow : DataRow
        {
            private VinculacionDet_TPPDataTable tabla;

            /// <summary>
            /// base(rb) attaches the row to the table named in the builder, so Table is already set
            /// and the cast below holds for rows this table creates.
            /// </summary>
            internal VinculacionDet_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Caching the typed table lets each property reach its DataColumn through a field
                // instead of looking the column up by name.
                this.tabla = (VinculacionDet_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Every typed getter casts the stored object directly, so DBNull throws
            /// InvalidCastException; check IsCodEmpleadoNull first. This column has the same name
            /// and decimal type as CodEmpleado in VerificacionEmpleado_TPP, so values compare
            /// without conversion.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                // Every setter writes through the DataRow indexer. On an Unchanged row in the
                // table, this raises ColumnChanging and ColumnChanged and turns RowState to
                // Modified; on a Detached row it only stores the value.
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            /// <summary>
            /// Nothing makes VinculacionDet unique, so two rows may carry the same value. Code that
            /// looks rows up by it must handle more than one match.
            /// </summary>
            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            /// <summary>
            /// On DBNull, FechaIni throws instead of returning DateTime.MinValue. The DateTime and
            /// decimal setters cannot store DBNull, so clearing a value means assigning
            /// DBNull.Value through the row indexer with FechaIniColumn.
            /// </summary>
            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal CodEsquema
            {
                get { return (decimal)this[this.tabla.CodEsquemaColumn]; }
                set { this[this.tabla.CodEsquemaColumn] = value; }
            }

            public string CodCargoEmpresa
            {
                get { return (string)this[this.tabla.CodCargoEmpresaColumn]; }
                set { this[this.tabla.CodCargoEmpresaColumn] = value; }
            }

            public decimal CodNivelContratacion
            {
                get { return (decimal)this[this.tabla.CodNivelContratacionColumn]; }
                set { this[this.tabla.CodNivelContratacionColumn] = value; }
            }

            public decimal CodFrecuencia
            {
                get { return (decimal)this[this.tabla.CodFrecuenciaColumn]; }
                set { this[this.tabla.CodFrecuenciaColumn] = value; }
            }

            public decimal CodDedicacionLaboral
            {
                get { return (decimal)this[this.tabla.CodDedicacionLaboralColumn]; }
                set { this[this.tabla.CodDedicacionLaboralColumn] = value; }
            }

            /// <summary>
            /// String getters throw too, because casting DBNull.Value to string raises
            /// InvalidCastException. A null column never reads as null or as empty text.
            /// </summary>
            public string CodCentroCosto
            {
                get { return (string)this[this.tabla.CodCentroCostoColumn]; }
                set { this[this.tabla.CodCentroCostoColumn] = value; }
            }

            /// <summary>
            /// Returns the stored decimal unchanged, keeping its scale, so 1234.50 reads back as
            /// 1234.50 and not as 1234.5.
            /// </summary>
            public decimal Basico
            {
                get { return (decimal)this[this.tabla.BasicoColumn]; }
                set { this[this.tabla.BasicoColumn] = value; }
            }

            public decimal CodTurno
            {
                get { return (decimal)this[this.tabla.CodTurnoColumn]; }
                set { this[this.tabla.CodTurnoColumn] = value; }
            }

            public decimal CodSituacionLaboral
            {
                get { return (decimal)this[this.tabla.CodSituacionLaboralColumn]; }
                set { this[this.tabla.CodSituacionLaboralColumn] = value; }
            }

            public string CodEncargo
            {
                get { return (string)this[this.tabla.CodEncargoColumn]; }
                set { this[this.tabla.CodEncargoColumn] = value; }
            }

            public decimal BasicoEncargo
            {
                get { return (decimal)this[this.tabla.BasicoEncargoColumn]; }
                set { this[this.tabla.BasicoEncargoColumn] = value; }
            }

            public decimal CodGrupoRiesgo
            {
                get { return (decimal)this[this.tabla.CodGrupoRiesgoColumn]; }
                set { this[this.tabla.CodGrupoRiesgoColumn] = value; }
            }

            public decimal CodSucursal
            {
                get { return (decimal)this[this.tabla.CodSucursalColumn]; }
                set { this[this.tabla.CodSucursalColumn] = value; }
            }

            public string CodDependencia
            {
                get { return (string)this[this.tabla.CodDependenciaColumn]; }
                set { this[this.tabla.CodDependenciaColumn] = value; }
            }

            public string ManejaPuntos
            {
                get { return (string)this[this.tabla.ManejaPuntosColumn]; }
                set { this[this.tabla.ManejaPuntosColumn] = value; }
            }

            public decimal CodVinculacionNovedad
            {
                get { return (decimal)this[this.tabla.CodVinculacionNovedadColumn]; }
                set { this[this.tabla.CodVinculacionNovedadColumn] = value; }
            }

            public decimal CodArea
            {
                get { return (decimal)this[this.tabla.CodAreaColumn]; }
                set { this[this.tabla.CodAreaColumn] = value; }
            }

            public decimal CodCiudadUbicacionLaboral
            {
                get { return (decimal)this[this.tabla.CodCiudadUbicacionLaboralColumn]; }
                set { this[this.tabla.CodCiudadUbicacionLaboralColumn] = value; }
            }

            public decimal TipoReg
            {
                get { return (decimal)this[this.tabla.TipoRegColumn]; }
                set { this[this.tabla.TipoRegColumn] = value; }
            }

            public decimal RefNumVinculacion
            {
                get { return (decimal)this[this.tabla.RefNumVinculacionColumn]; }
                set { this[this.tabla.RefNumVinculacionColumn] = value; }
            }

            public decimal RealVinculacionDet
            {
                get { return (decimal)this[this.tabla.RealVinculacionDetColumn]; }
                set { this[this.tabla.RealVinculacionDetColumn] = value; }
            }

            public decimal RefVinculacionDet
            {
                get { return (decimal)this[this.tabla.RefVinculacionDetColumn]; }
                set { this[this.tabla.RefVinculacionDetColumn] = value; }
            }

            public decimal CodAreaEducativa
            {
                get { return (decimal)this[this.tabla.CodAreaEducativaColumn]; }
                set { this[this.tabla.CodAreaEducativaColumn] = value; }
            }

            public decimal CodAreaEducativaTecnica
            {
                get { return (decimal)this[this.tabla.CodAreaEducativaTecnicaColumn]; }
                set { this[this.tabla.CodAreaEducativaTecnicaColumn] = value; }
            }

            public decimal CodNivelEducacion
            {
                get { return (decimal)this[this.tabla.CodNivelEducacionColumn]; }
                set { this[this.tabla.CodNivelEducacionColumn] = value; }
            }

            public decimal CodNivelDicta
            {
                get { return (decimal)this[this.tabla.CodNivelDictaColumn]; }
                set { this[this.tabla.CodNivelDictaColumn] = value; }
            }

            public decimal CodVinculacionTipo
            {
                get { return (decimal)this[this.tabla.CodVinculacionTipoColumn]; }
                set { this[this.tabla.CodVinculacionTipoColumn] = value; }
            }

            /// <summary>
            /// Reading Obs without first checking IsObsNull throws when the column is DBNull; it
            /// does not return an empty string.
            /// </summary>
            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public string NumeroActoAdministrativo
            {
                get { return (string)this[this.tabla.NumeroActoAdministrativoColumn]; }
                set { this[this.tabla.NumeroActoAdministrativoColumn] = value; }
            }

            public DateTime FechaCreacion
            {
                get { return (DateTime)this[this.tabla.FechaCreacionColumn]; }
                set { this[this.tabla.FechaCreacionColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }

            public decimal HorasTrab
            {
                get { return (decimal)this[this.tabla.HorasTrabColumn]; }
                set { this[this.tabla.HorasTrabColumn] = value; }
            }

            public string Grado
            {
                get { return (string)this[this.tabla.GradoColumn]; }
                set { this[this.tabla.GradoColumn] = value; }
            }

            public string GradoEncargo
            {
                get { return (string)this[this.tabla.GradoEncargoColumn]; }
                set { this[this.tabla.GradoEncargoColumn] = value; }
            }

            public DateTime FechaIniLiq
            {
                get { return (DateTime)this[this.tabla.FechaIniLiqColumn]; }
                set { this[this.tabla.FechaIniLiqColumn] = value; }
            }

            public DateTime FechaFinLiq
            {
                get { return (DateTime)this[this.tabla.FechaFinLiqColumn]; }
                set { this[this.tabla.FechaFinLiqColumn] = value; }
            }

            public decimal Origen
            {
                get { return (decimal)this[this.tabla.OrigenColumn]; }
                set { this[this.tabla.OrigenColumn] = value; }
            }

            public string DetOrigen
            {
                get { return (string)this[this.tabla.DetOrigenColumn]; }
                set { this[this.tabla.DetOrigenColumn] = value; }
            }

            public string DetOrigen2
            {
                get { return (string)this[this.tabla.DetOrigen2Column]; }
                set { this[this.tabla.DetOrigen2Column] = value; }
            }

            public DateTime FechaLiqRetroActivo
            {
                get { return (DateTime)this[this.tabla.FechaLiqRetroActivoColumn]; }
                set { this[this.tabla.FechaLiqRetroActivoColumn] = value; }
            }

            public string OtraAreaEducativaTecnica
            {
                get { return (string)this[this.tabla.OtraAreaEducativaTecnicaColumn]; }
                set { this[this.tabla.OtraAreaEducativaTecnicaColumn] = value; }
            }

            public string CodDependenciaEncargo
            {
                get { return (string)this[this.tabla.CodDependenciaEncargoColumn]; }
                set { this[this.tabla.CodDependenciaEncargoColumn] = value; }
            }

            public string CodCentroCostoEncargo
            {
                get { return (string)this[this.tabla.CodCentroCostoEncargoColumn]; }
                set { this[this.tabla.CodCentroCostoEncargoColumn] = value; }
            }

            /// <summary>
            /// The property is named CodOcurrencia, but the column it reads is codocurrencia.
            /// Renaming one does not rename the other.
            /// </summary>
            public decimal CodOcurrencia
            {
                get { return (decimal)this[this.tabla.codocurrenciaColumn]; }
                set { this[this.tabla.codocurrenciaColumn] = value; }
            }

            /// <summary>
            /// Reads codocurrenciaref at ordinal 51, a decimal like CodOcurrencia.
            /// </summary>
            public decimal CodOcurrenciaRef
            {
                get { return (decimal)this[this.tabla.codocurrenciarefColumn]; }
                set { this[this.tabla.codocurrenciarefColumn] = value; }
            }

            /// <summary>
            /// The last typed accessor, a string at ordinal 52. Like the others, it throws on
            /// DBNull.
            /// </summary>
            public string CodPosicion
            {
                get { return (string)this[this.tabla.CodPosicionColumn]; }
                set { this[this.tabla.CodPosicionColumn] = value; }
            }

            /// <summary>
            /// Each IsNull method calls DataRow.IsNull with the cached column. On a row fresh from
            /// NewVinculacionDet_TPPRow, every one returns true until its column is assigned.
            /// </summary>
            public bool IsCodEmpleadoNull()
            {
                return this.IsNull(this.tabla.CodEmpleadoColumn);
            }

            public bool IsVinculacionDetNull()
            {
                return this.IsNull(this.tabla.VinculacionDetColumn);
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Check this and IsFechaFinNull before comparing FechaIni with FechaFin; if either is
            /// null, its getter throws.
            /// </summary>
            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public bool IsCodEsquemaNull()
            {
                return this.IsNull(this.tabla.CodEsquemaColumn);
            }

            public bool IsCodCargoEmpresaNull()
            {
                return this.IsNull(this.tabla.CodCargoEmpresaColumn);
            }

            public bool IsCodNivelContratacionNull()
            {
                return this.IsNull(this.tabla.CodNivelContratacionColumn);
            }

            public bool IsCodFrecuenciaNull()
            {
                return this.IsNull(this.tabla.CodFrecuenciaColumn);
            }

            public bool IsCodDedicacionLaboralNull()
            {
                return this.IsNull(this.tabla.CodDedicacionLaboralColumn);
            }

            public bool IsCodCentroCostoNull()
            {
                return this.IsNull(this.tabla.CodCentroCostoColumn);
            }

            public bool IsBasicoNull()
            {
                return this.IsNull(this.tabla.BasicoColumn);
            }

            public bool IsCodTurnoNull()
            {
                return this.IsNull(this.tabla.CodTurnoColumn);
            }

            public bool IsCodSituacionLaboralNull()
            {
                return this.IsNull(this.tabla.CodSituacionLaboralColumn);
            }

            public bool IsCodEncargoNull()
            {
                return this.IsNull(this.tabla.CodEncargoColumn);
            }

            public bool IsBasicoEncargoNull()
            {
                return this.IsNull(this.tabla.BasicoEncargoColumn);
            }

            public bool IsCodGrupoRiesgoNull()
            {
                return this.IsNull(this.tabla.CodGrupoRiesgoColumn);
            }

            public bool IsCodSucursalNull()
            {
                return this.IsNull(this.tabla.CodSucursalColumn);
            }

            public bool IsCodDependenciaNull()
            {
                return this.IsNull(this.tabla.CodDependenciaColumn);
            }

            public bool IsManejaPuntosNull()
            {
                return this.IsNull(this.tabla.ManejaPuntosColumn);
            }

            public bool IsCodVinculacionNovedadNull()
            {
                return this.IsNull(this.tabla.CodVinculacionNovedadColumn);
            }

            public bool IsCodAreaNull()
            {
                return this.IsNull(this.tabla.CodAreaColumn);
            }

            public bool IsCodCiudadUbicacionLaboralNull()
            {
                return this.IsNull(this.tabla.CodCiudadUbicacionLaboralColumn);
            }

            public bool IsTipoRegNull()
            {
                return this.IsNull(this.tabla.TipoRegColumn);
            }

            public bool IsRefNumVinculacionNull()
            {
                return this.IsNull(this.tabla.RefNumVinculacionColumn);
            }

            public bool IsRealVinculacionDetNull()
            {
                return this.IsNull(this.tabla.RealVinculacionDetColumn);
            }

            public bool IsRefVinculacionDetNull()
            {
                return this.IsNull(this.tabla.RefVinculacionDetColumn);
            }

            public bool IsCodAreaEducativaNull()
            {
                return this.IsNull(this.tabla.CodAreaEducativaColumn);
            }

            public bool IsCodAreaEducativaTecnicaNull()
            {
                return this.IsNull(this.tabla.CodAreaEducativaTecnicaColumn);
            }

            public bool IsCodNivelEducacionNull()
            {
                return this.IsNull(this.tabla.CodNivelEducacionColumn);
            }

            public bool IsCodNivelDictaNull()
            {
                return this.IsNull(this.tabla.CodNivelDictaColumn);
            }

            public bool IsCodVinculacionTipoNull()
            {
                return this.IsNull(this.tabla.CodVinculacionTipoColumn);
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumeroActoAdministrativoColumn);
            }

            public bool IsFechaCreacionNull()
            {
                return this.IsNull(this.tabla.FechaCreacionColumn);
            }

            /// <summary>
            /// Usuario and FechaCreacion have no default, so this and IsFechaCreacionNull return
            /// true on rows built in code until the caller sets them.
            /// </summary>
            public bool IsUsuarioNull()
            {
                return this.IsNull(this.tabla.UsuarioColumn);
            }

            public bool IsHorasTrabNull()
            {
                return this.IsNull(this.tabla.HorasTrabColumn);
            }

            public bool IsGradoNull()
            {
                return this.IsNull(this.tabla.GradoColumn);
            }

            public bool IsGradoEncargoNull()
            {
                return this.IsNull(this.tabla.GradoEncargoColumn);
            }

            public bool IsFechaIniLiqNull()
            {
                return this.IsNull(this.tabla.FechaIniLiqColumn);
            }

            public bool IsFechaFinLiqNull()
            {
                return this.IsNull(this.tabla.FechaFinLiqColumn);
            }

            public bool IsOrigenNull()
            {
                return this.IsNull(this.tabla.OrigenColumn);
            }

            public bool IsDetOrigenNull()
            {
                return this.IsNull(this.tabla.DetOrigenColumn);
            }

            public bool IsDetOrigen2Null()
            {
                return this.IsNull(this.tabla.DetOrigen2Column);
            }

            public bool IsFechaLiqRetroActivoNull()
            {
                return this.IsNull(this.tabla.FechaLiqRetroActivoColumn);
            }

            public bool IsOtraAreaEducativaTecnicaNull()
            {
                return this.IsNull(this.tabla.OtraAreaEducativaTecnicaColumn);
            }

            public bool IsCodDependenciaEncargoNull()
            {
                return this.IsNull(this.tabla.CodDependenciaEncargoColumn);
            }

            public bool IsCodCentroCostoEncargoNull()
            {
                return this.IsNull(this.tabla.CodCentroCostoEncargoColumn);
            }

            /// <summary>
            /// Checks the lower-case codocurrencia column. The method name follows the property
            /// spelling, not the column's.
            /// </summary>
            public bool IsCodOcurrenciaNull()
            {
                return this.IsNull(this.tabla.codocurrenciaColumn);
            }

            public bool IsCodOcurrenciaRefNull()
            {
                return this.IsNull(this.tabla.codocurrenciarefColumn);
            }

            /// <summary>
            /// Together with the 53 typed properties, every column here has one getter, one setter
            /// and one IsNull method.
            /// </summary>
            public bool IsCodPosicionNull()
            {
                return this.IsNull(this.tabla.CodPosicionColumn);
            }
        }
    }
}

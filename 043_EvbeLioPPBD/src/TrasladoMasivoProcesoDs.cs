/*
 * Holds three tables that are loaded and read together: VacanteTrasladoMasivo with
 * NumVacantesTotales and NumVacantesOcupadas, SolicitudTrasladoOpcion with a Calificacion and
 * Opcion per NumVinculacion, and TrasladoMasivo with act, CodCentroCosto and
 * CodCiudadUbicacionLaboral data per NumVinculacion. All three carry the same four key codes,
 * CodTrasladoMasivo, CodDependencia, CodAreaEducativa and CodNivelDicta, under the same names and
 * types. No DataRelation or foreign key links the tables, so rows connect only through equal
 * values. The vacancy table's composite primary key provides a Find lookup by those four codes,
 * and each row class reads and writes its columns by direct cast.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado TrasladoMasivoProcesoDs en su forma mas simple: tablas, columnas y filas tipadas (vacantes, opciones y traslados que TrasladoMasivoProcesoBD carga).
    /// </summary>
    [Serializable]
    public partial class TrasladoMasivoProcesoDs : DataSet
    {
        /// <summary>
        /// Each table is created once in the constructor and never replaced, so the three
        /// properties always return the same instances.
        /// </summary>
        private VacanteTrasladoMasivoDataTable tablaVacanteTrasladoMasivo;
        private SolicitudTrasladoOpcionDataTable tablaSolicitudTrasladoOpcion;
        private TrasladoMasivoDataTable tablaTrasladoMasivo;

        public TrasladoMasivoProcesoDs()
        {
            this.DataSetName = "TrasladoMasivoProcesoDs";
            // Tables are added in this order, so Tables[0], Tables[1] and Tables[2] are
            // VacanteTrasladoMasivo, SolicitudTrasladoOpcion and TrasladoMasivo. Fills find them
            // by these table names, and a fill mapped to any other name adds a separate untyped
            // table.
            this.tablaVacanteTrasladoMasivo = new VacanteTrasladoMasivoDataTable();
            this.Tables.Add(this.tablaVacanteTrasladoMasivo);
            this.tablaSolicitudTrasladoOpcion = new SolicitudTrasladoOpcionDataTable();
            this.Tables.Add(this.tablaSolicitudTrasladoOpcion);
            this.tablaTrasladoMasivo = new TrasladoMasivoDataTable();
            this.Tables.Add(this.tablaTrasladoMasivo);
        }

        public VacanteTrasladoMasivoDataTable VacanteTrasladoMasivo
        {
            get { return this.tablaVacanteTrasladoMasivo; }
        }

        public SolicitudTrasladoOpcionDataTable SolicitudTrasladoOpcion
        {
            get { return this.tablaSolicitudTrasladoOpcion; }
        }

        public TrasladoMasivoDataTable TrasladoMasivo
        {
            get { return this.tablaTrasladoMasivo; }
        }

        [Serializable]
        public partial class VacanteTrasladoMasivoDataTable : TypedTableBase<VacanteTrasladoMasivoRow>
        {
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaCodDependencia;
            private DataColumn columnaCodAreaEducativa;
            private DataColumn columnaCodNivelDicta;
            private DataColumn columnaNumVacantesTotales;
            private DataColumn columnaNumVacantesOcupadas;

            public VacanteTrasladoMasivoDataTable()
            {
                this.TableName = "VacanteTrasladoMasivo";
                // Column names must match the loaded result set's names, since a fill matches by
                // name; a source column under another name is added as an extra untyped column.
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaCodDependencia = new DataColumn("CodDependencia", typeof(string));
                this.Columns.Add(this.columnaCodDependencia);
                this.columnaCodAreaEducativa = new DataColumn("CodAreaEducativa", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativa);
                this.columnaCodNivelDicta = new DataColumn("CodNivelDicta", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelDicta);
                this.columnaNumVacantesTotales = new DataColumn("NumVacantesTotales", typeof(decimal));
                this.Columns.Add(this.columnaNumVacantesTotales);
                this.columnaNumVacantesOcupadas = new DataColumn("NumVacantesOcupadas", typeof(decimal));
                this.Columns.Add(this.columnaNumVacantesOcupadas);
                // Making these four columns the primary key adds a unique constraint over them,
                // sets AllowDBNull false on each, and is what enables Rows.Find.
                // AddVacanteTrasladoMasivoRow then throws NoNullAllowedException when any key code
                // is DBNull, and ConstraintException when all four equal an existing row's. A
                // DataAdapter fill that meets an existing key updates that row in place instead of
                // adding a second one.
                this.PrimaryKey = new DataColumn[] { this.columnaCodTrasladoMasivo, this.columnaCodDependencia, this.columnaCodAreaEducativa, this.columnaCodNivelDicta };
            }

            /// <summary>
            /// Passes the serialized data to the base class only; none of the column fields is
            /// assigned on this path, and the typed column properties and row accessors read those
            /// fields.
            /// </summary>
            protected VacanteTrasladoMasivoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodTrasladoMasivoColumn
            {
                get { return this.columnaCodTrasladoMasivo; }
            }

            public DataColumn CodDependenciaColumn
            {
                get { return this.columnaCodDependencia; }
            }

            public DataColumn CodAreaEducativaColumn
            {
                get { return this.columnaCodAreaEducativa; }
            }

            public DataColumn CodNivelDictaColumn
            {
                get { return this.columnaCodNivelDicta; }
            }

            public DataColumn NumVacantesTotalesColumn
            {
                get { return this.columnaNumVacantesTotales; }
            }

            public DataColumn NumVacantesOcupadasColumn
            {
                get { return this.columnaNumVacantesOcupadas; }
            }

            /// <summary>
            /// Same as Rows.Count, which includes rows deleted but not yet accepted; their
            /// properties throw DeletedRowInaccessibleException when read.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Arguments go in PrimaryKey order. Find(7m, "D01", 2m, 3m) returns the one row whose
            /// four codes are 7, "D01", 2 and 3, or null when there is none, so check for null
            /// before reading counts. Decimal codes compare by value, so 2m matches a stored 2.00.
            /// CodDependencia is compared under the table's CaseSensitive setting, which is false
            /// unless changed.
            /// </summary>
            public VacanteTrasladoMasivoRow FindByCodTrasladoMasivoCodDependenciaCodAreaEducativaCodNivelDicta(decimal CodTrasladoMasivo, string CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
            {
                return (VacanteTrasladoMasivoRow)this.Rows.Find(new object[] { CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta });
            }

            /// <summary>
            /// Position follows the order of Rows, not key order; an index outside 0 to Count - 1
            /// throws IndexOutOfRangeException.
            /// </summary>
            public VacanteTrasladoMasivoRow this[int index]
            {
                get { return (VacanteTrasladoMasivoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with all six columns DBNull; it must get its four key codes
            /// before AddVacanteTrasladoMasivoRow accepts it.
            /// </summary>
            public VacanteTrasladoMasivoRow NewVacanteTrasladoMasivoRow()
            {
                return (VacanteTrasladoMasivoRow)this.NewRow();
            }

            public void AddVacanteTrasladoMasivoRow(VacanteTrasladoMasivoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Used by Clone and Copy so copies keep this typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VacanteTrasladoMasivoDataTable();
            }

            /// <summary>
            /// This is where every row of this table is constructed, both for NewRow and for rows a
            /// fill adds; the casts in the indexer and in NewVacanteTrasladoMasivoRow rely on it.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacanteTrasladoMasivoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacanteTrasladoMasivoRow);
            }
        }

        public partial class VacanteTrasladoMasivoRow : DataRow
        {
            private VacanteTrasladoMasivoDataTable tabla;

            internal VacanteTrasladoMasivoRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table, which the DataRowBuilder has already set, so each
                // property reaches its DataColumn without a cast on every call.
                this.tabla = (VacanteTrasladoMasivoDataTable)this.Table;
            }

            /// <summary>
            /// Getters cast the stored object directly, and this class has no IsNull helpers. The
            /// four key codes cannot be DBNull once the row is in the table, but a detached row
            /// read before they are set throws InvalidCastException.
            /// </summary>
            public decimal CodTrasladoMasivo
            {
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public string CodDependencia
            {
                get { return (string)this[this.tabla.CodDependenciaColumn]; }
                set { this[this.tabla.CodDependenciaColumn] = value; }
            }

            public decimal CodAreaEducativa
            {
                get { return (decimal)this[this.tabla.CodAreaEducativaColumn]; }
                set { this[this.tabla.CodAreaEducativaColumn] = value; }
            }

            public decimal CodNivelDicta
            {
                get { return (decimal)this[this.tabla.CodNivelDictaColumn]; }
                set { this[this.tabla.CodNivelDictaColumn] = value; }
            }

            /// <summary>
            /// NumVacantesTotales and NumVacantesOcupadas are stored as given. Nothing in this
            /// class derives one from the other or bounds Ocupadas by Totales, so a remaining count
            /// such as 5 - 3 = 2 is the caller's subtraction. Reading either one while it is DBNull
            /// throws InvalidCastException.
            /// </summary>
            public decimal NumVacantesTotales
            {
                get { return (decimal)this[this.tabla.NumVacantesTotalesColumn]; }
                set { this[this.tabla.NumVacantesTotalesColumn] = value; }
            }

            /// <summary>
            /// Setting a value on an unchanged row that is already in the table marks it Modified;
            /// the change stays within this DataSet.
            /// </summary>
            public decimal NumVacantesOcupadas
            {
                get { return (decimal)this[this.tabla.NumVacantesOcupadasColumn]; }
                set { this[this.tabla.NumVacantesOcupadasColumn] = value; }
            }
        }

        [Serializable]
        public partial class SolicitudTrasladoOpcionDataTable : TypedTableBase<SolicitudTrasladoOpcionRow>
        {
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaCalificacion;
            private DataColumn columnaCodDependencia;
            private DataColumn columnaCodAreaEducativa;
            private DataColumn columnaCodNivelDicta;
            private DataColumn columnaOpcion;

            /// <summary>
            /// No primary key is set, so rows sharing CodTrasladoMasivo and NumVinculacion, and
            /// even fully equal rows, are all accepted. There is no Find, and all seven columns
            /// allow DBNull.
            /// </summary>
            public SolicitudTrasladoOpcionDataTable()
            {
                this.TableName = "SolicitudTrasladoOpcion";
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaCalificacion = new DataColumn("Calificacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacion);
                // CodDependencia, CodAreaEducativa and CodNivelDicta have the same names and types
                // as in VacanteTrasladoMasivo, so together with CodTrasladoMasivo an option row
                // supplies the four arguments of that table's Find method, in the same order.
                this.columnaCodDependencia = new DataColumn("CodDependencia", typeof(string));
                this.Columns.Add(this.columnaCodDependencia);
                this.columnaCodAreaEducativa = new DataColumn("CodAreaEducativa", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativa);
                this.columnaCodNivelDicta = new DataColumn("CodNivelDicta", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelDicta);
                this.columnaOpcion = new DataColumn("Opcion", typeof(decimal));
                this.Columns.Add(this.columnaOpcion);
            }

            /// <summary>
            /// Like the other tables, passes the serialized data to the base class and assigns none
            /// of the column fields.
            /// </summary>
            protected SolicitudTrasladoOpcionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodTrasladoMasivoColumn
            {
                get { return this.columnaCodTrasladoMasivo; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn CalificacionColumn
            {
                get { return this.columnaCalificacion; }
            }

            public DataColumn CodDependenciaColumn
            {
                get { return this.columnaCodDependencia; }
            }

            public DataColumn CodAreaEducativaColumn
            {
                get { return this.columnaCodAreaEducativa; }
            }

            public DataColumn CodNivelDictaColumn
            {
                get { return this.columnaCodNivelDicta; }
            }

            public DataColumn OpcionColumn
            {
                get { return this.columnaOpcion; }
            }

            /// <summary>
            /// Includes rows deleted but not yet accepted, as Rows.Count does.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Rows stay in the order they were loaded or added; with no key, index or enumeration
            /// is the only typed way to reach them.
            /// </summary>
            public SolicitudTrasladoOpcionRow this[int index]
            {
                get { return (SolicitudTrasladoOpcionRow)this.Rows[index]; }
            }

            public SolicitudTrasladoOpcionRow NewSolicitudTrasladoOpcionRow()
            {
                return (SolicitudTrasladoOpcionRow)this.NewRow();
            }

            /// <summary>
            /// Adds the row with no uniqueness or null check, since the table defines no
            /// constraint.
            /// </summary>
            public void AddSolicitudTrasladoOpcionRow(SolicitudTrasladoOpcionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Gives Clone and Copy an instance of this typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new SolicitudTrasladoOpcionDataTable();
            }

            /// <summary>
            /// Builds the typed row for NewRow and for rows a fill adds, which is what the casts in
            /// the indexer rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SolicitudTrasladoOpcionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SolicitudTrasladoOpcionRow);
            }
        }

        public partial class SolicitudTrasladoOpcionRow : DataRow
        {
            private SolicitudTrasladoOpcionDataTable tabla;

            internal SolicitudTrasladoOpcionRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so each accessor reaches its DataColumn.
                this.tabla = (SolicitudTrasladoOpcionDataTable)this.Table;
            }

            /// <summary>
            /// Every column may hold DBNull and there are no IsNull helpers here, so a NULL loaded
            /// into any of the seven columns makes its property throw InvalidCastException. Check
            /// with IsNull and the table's column property first.
            /// </summary>
            public decimal CodTrasladoMasivo
            {
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal Calificacion
            {
                get { return (decimal)this[this.tabla.CalificacionColumn]; }
                set { this[this.tabla.CalificacionColumn] = value; }
            }

            public string CodDependencia
            {
                get { return (string)this[this.tabla.CodDependenciaColumn]; }
                set { this[this.tabla.CodDependenciaColumn] = value; }
            }

            public decimal CodAreaEducativa
            {
                get { return (decimal)this[this.tabla.CodAreaEducativaColumn]; }
                set { this[this.tabla.CodAreaEducativaColumn] = value; }
            }

            public decimal CodNivelDicta
            {
                get { return (decimal)this[this.tabla.CodNivelDictaColumn]; }
                set { this[this.tabla.CodNivelDictaColumn] = value; }
            }

            public decimal Opcion
            {
                get { return (decimal)this[this.tabla.OpcionColumn]; }
                set { this[this.tabla.OpcionColumn] = value; }
            }
        }

        [Serializable]
        public partial class TrasladoMasivoDataTable : TypedTableBase<TrasladoMasivoRow>
        {
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumeroActoAdministrativo;
            private DataColumn columnaCodDependencia;
            private DataColumn columnaCodAreaEducativa;
            private DataColumn columnaCodNivelDicta;
            private DataColumn columnaCodCentroCosto;
            private DataColumn columnaCodCiudadUbicacionLaboral;
            private DataColumn columnaFechaAplicacion;

            /// <summary>
            /// Twelve columns and no primary key: duplicate rows are accepted, there is no Find,
            /// and every column allows DBNull, so AddTrasladoMasivoRow accepts a row even with
            /// nothing set.
            /// </summary>
            public TrasladoMasivoDataTable()
            {
                this.TableName = "TrasladoMasivo";
                // Column order here is the order of ItemArray and of positional access such as
                // row[0]. A fill still matches by name, so reordering the source query does not
                // move values.
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
                // With CodTrasladoMasivo, these three columns are the same key codes as in
                // VacanteTrasladoMasivo and SolicitudTrasladoOpcion, and NumVinculacion matches
                // SolicitudTrasladoOpcion, but no relation enforces or follows these links.
                this.columnaCodDependencia = new DataColumn("CodDependencia", typeof(string));
                this.Columns.Add(this.columnaCodDependencia);
                this.columnaCodAreaEducativa = new DataColumn("CodAreaEducativa", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativa);
                this.columnaCodNivelDicta = new DataColumn("CodNivelDicta", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelDicta);
                this.columnaCodCentroCosto = new DataColumn("CodCentroCosto", typeof(string));
                this.Columns.Add(this.columnaCodCentroCosto);
                this.columnaCodCiudadUbicacionLaboral = new DataColumn("CodCiudadUbicacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadUbicacionLaboral);
                this.columnaFechaAplicacion = new DataColumn("FechaAplicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAplicacion);
            }

            /// <summary>
            /// Restores only through the base class; the twelve column fields stay unassigned on
            /// this path.
            /// </summary>
            protected TrasladoMasivoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodTrasladoMasivoColumn
            {
                get { return this.columnaCodTrasladoMasivo; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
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

            public DataColumn CodDependenciaColumn
            {
                get { return this.columnaCodDependencia; }
            }

            public DataColumn CodAreaEducativaColumn
            {
                get { return this.columnaCodAreaEducativa; }
            }

            public DataColumn CodNivelDictaColumn
            {
                get { return this.columnaCodNivelDicta; }
            }

            public DataColumn CodCentroCostoColumn
            {
                get { return this.columnaCodCentroCosto; }
            }

            public DataColumn CodCiudadUbicacionLaboralColumn
            {
                get { return this.columnaCodCiudadUbicacionLaboral; }
            }

            public DataColumn FechaAplicacionColumn
            {
                get { return this.columnaFechaAplicacion; }
            }

            /// <summary>
            /// Includes rows deleted but not yet accepted, as Rows.Count does.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position in load or add order; an index out of range throws
            /// IndexOutOfRangeException.
            /// </summary>
            public TrasladoMasivoRow this[int index]
            {
                get { return (TrasladoMasivoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with DBNull in all twelve columns, created through
            /// NewRowFromBuilder.
            /// </summary>
            public TrasladoMasivoRow NewTrasladoMasivoRow()
            {
                return (TrasladoMasivoRow)this.NewRow();
            }

            public void AddTrasladoMasivoRow(TrasladoMasivoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Gives Clone and Copy this typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TrasladoMasivoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TrasladoMasivoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(TrasladoMasivoRow);
            }
        }

        public partial class TrasladoMasivoRow : DataRow
        {
            private TrasladoMasivoDataTable tabla;

            /// <summary>
            /// Caches the owning table so each accessor reaches its DataColumn.
            /// </summary>
            internal TrasladoMasivoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (TrasladoMasivoDataTable)this.Table;
            }

            /// <summary>
            /// Getters cast directly, so any column left DBNull throws InvalidCastException when
            /// read.
            /// </summary>
            public decimal CodTrasladoMasivo
            {
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// Unlike TrasladoMasivo_TPPRow in TrasladoMasivoDs, this row has no
            /// IsFechaActoAdministrativoNull helper. Call IsNull with the table's
            /// FechaActoAdministrativoColumn before reading this, and do the same for
            /// CodActoAdministrativo and NumeroActoAdministrativo.
            /// </summary>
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

            public string CodDependencia
            {
                get { return (string)this[this.tabla.CodDependenciaColumn]; }
                set { this[this.tabla.CodDependenciaColumn] = value; }
            }

            public decimal CodAreaEducativa
            {
                get { return (decimal)this[this.tabla.CodAreaEducativaColumn]; }
                set { this[this.tabla.CodAreaEducativaColumn] = value; }
            }

            public decimal CodNivelDicta
            {
                get { return (decimal)this[this.tabla.CodNivelDictaColumn]; }
                set { this[this.tabla.CodNivelDictaColumn] = value; }
            }

            public string CodCentroCosto
            {
                get { return (string)this[this.tabla.CodCentroCostoColumn]; }
                set { this[this.tabla.CodCentroCostoColumn] = value; }
            }

            public decimal CodCiudadUbicacionLaboral
            {
                get { return (decimal)this[this.tabla.CodCiudadUbicacionLaboralColumn]; }
                set { this[this.tabla.CodCiudadUbicacionLaboralColumn] = value; }
            }

            /// <summary>
            /// FechaAplicacion also appears in TrasladoMasivo_TPP of TrasladoMasivoDs under the
            /// same name and type, but the two DataSets are separate objects and share no rows.
            /// </summary>
            public DateTime FechaAplicacion
            {
                get { return (DateTime)this[this.tabla.FechaAplicacionColumn]; }
                set { this[this.tabla.FechaAplicacionColumn] = value; }
            }
        }
    }
}

/*
 * Holds employee linkage records in memory as a DataSet with one typed table, typed rows and a
 * null test for many of the columns. Constructing the DataSet builds the table, whose constructor
 * creates every column in a fixed order, and adds it to Tables; the Vinculacion_TPP property
 * returns that same instance. Rows come only from the table's row-builder override, so each row is
 * a Vinculacion_TPPRow that caches its table and reads and writes cells through the table's column
 * fields. Typed getters cast the stored object directly, so callers test the matching Is...Null
 * method before reading a cell that may hold DBNull.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado VinculacionDs en su forma mas simple: tablas, columnas y filas tipadas (tabla Vinculacion_TPP que VinculacionBD y VinculacionDetBD cargan; la tabla Filtro la crea el llenado).
    /// </summary>
    [Serializable]
    public partial class VinculacionDs : DataSet
    {
        /// <summary>
        /// The single table instance is assigned only in the constructor, so this field and the
        /// entry in Tables refer to the same object.
        /// </summary>
        private Vinculacion_TPPDataTable tablaVinculacion_TPP;

        /// <summary>
        /// Building the DataSet builds its whole schema: the table constructor adds every column
        /// before the table joins Tables, so the DataSet can take rows as soon as construction
        /// ends.
        /// </summary>
        public VinculacionDs()
        {
            this.DataSetName = "VinculacionDs";
            this.tablaVinculacion_TPP = new Vinculacion_TPPDataTable();
            // Adding the table to Tables attaches it to this DataSet. On a fresh instance no other
            // table has this name, so Tables.Add does not hit a duplicate-name error here.
            this.Tables.Add(this.tablaVinculacion_TPP);
        }

        /// <summary>
        /// Returns the cached field rather than looking the table up in Tables by name, so the
        /// result does not depend on the table's current entry or name in Tables.
        /// </summary>
        public Vinculacion_TPPDataTable Vinculacion_TPP
        {
            get { return this.tablaVinculacion_TPP; }
        }

        [Serializable]
        public partial class Vinculacion_TPPDataTable : TypedTableBase<Vinculacion_TPPRow>
        {
            /// <summary>
            /// Each column field is assigned once, in the parameterless constructor, and exposed
            /// read-only by a matching ...Column property. Rows use those properties as cell keys,
            /// which skips a lookup by name on every access.
            /// </summary>
            private DataColumn columnaCodEmpleado;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIngresoNomina;
            private DataColumn columnaFechaIngresoEmpresa;
            private DataColumn columnaCodVinculacionCategoria;
            private DataColumn columnaCodVinculacionEstado;
            private DataColumn columnaCodVacacionesMetodo;
            private DataColumn columnaCodCalendario;
            private DataColumn columnaNombramientoCodActoAdmin;
            private DataColumn columnaNombramientoFecha;
            private DataColumn columnaNombramientoNumero;
            private DataColumn columnaPosesionCodActoAdministrativo;
            private DataColumn columnaPosesionFecha;
            private DataColumn columnaPosesionNumero;
            private DataColumn columnaContinuidad;
            private DataColumn columnaContinuidadEmpresa;
            private DataColumn columnaContinuidadFecha;
            private DataColumn columnaRetiroFecha;
            private DataColumn columnaRetiroFechaLiq;
            private DataColumn columnaRetiroCodActoAdministrativo;
            private DataColumn columnaRetiroFechaActoAdministrativo;
            private DataColumn columnaRetiroNumeroActoAdministrativo;
            private DataColumn columnaCodCausaRetiro;
            private DataColumn columnaFechaCreacion;
            private DataColumn columnaUsuario;
            private DataColumn columnaRetiroConfirmado;
            private DataColumn columnaOrigen;
            private DataColumn columnaCodContinuidadMotivo;
            private DataColumn columnaCodEmpresaContinuidad;
            private DataColumn columnaCodEmpresaTraslado;
            private DataColumn columnaRetiroDesligar;
            private DataColumn columnaFechaPreescripcion;
            private DataColumn columnaProcesoIncremento;
            private DataColumn columnaFechaEjecutoria;
            private DataColumn columnaFechaFallecimiento;
            private DataColumn columnaCodActoAdmTipoRevoc;
            private DataColumn columnaFechactoAdminRevo;
            private DataColumn columnaActoAdminNumeroRevo;

            /// <summary>
            /// The order of the Add calls sets each column's ordinal, so code that reads cells by
            /// position or through ItemArray depends on this sequence. No column sets AllowDBNull
            /// to false or a default value, and no primary key or unique constraint is declared.
            /// Every cell therefore accepts DBNull, and two rows with the same CodEmpleado and
            /// NumVinculacion are both accepted.
            /// </summary>
            public Vinculacion_TPPDataTable()
            {
                // The table name is the key under which the DataSet finds the table, so
                // Tables["Vinculacion_TPP"] returns this instance.
                this.TableName = "Vinculacion_TPP";
                // Code and number columns are decimal. Storing a value that cannot be converted to
                // decimal, through the untyped indexer or ItemArray, throws ArgumentException when
                // the cell is set.
                this.columnaCodEmpleado = new DataColumn("CodEmpleado", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpleado);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaFechaIngresoNomina = new DataColumn("FechaIngresoNomina", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIngresoNomina);
                this.columnaFechaIngresoEmpresa = new DataColumn("FechaIngresoEmpresa", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIngresoEmpresa);
                this.columnaCodVinculacionCategoria = new DataColumn("CodVinculacionCategoria", typeof(decimal));
                this.Columns.Add(this.columnaCodVinculacionCategoria);
                this.columnaCodVinculacionEstado = new DataColumn("CodVinculacionEstado", typeof(decimal));
                this.Columns.Add(this.columnaCodVinculacionEstado);
                this.columnaCodVacacionesMetodo = new DataColumn("CodVacacionesMetodo", typeof(decimal));
                this.Columns.Add(this.columnaCodVacacionesMetodo);
                this.columnaCodCalendario = new DataColumn("CodCalendario", typeof(decimal));
                this.Columns.Add(this.columnaCodCalendario);
                this.columnaNombramientoCodActoAdmin = new DataColumn("NombramientoCodActoAdmin", typeof(decimal));
                this.Columns.Add(this.columnaNombramientoCodActoAdmin);
                this.columnaNombramientoFecha = new DataColumn("NombramientoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaNombramientoFecha);
                // NombramientoNumero is typed as string, not as a number, so a value such as "007"
                // is kept exactly as written, with its leading zeros.
                this.columnaNombramientoNumero = new DataColumn("NombramientoNumero", typeof(string));
                this.Columns.Add(this.columnaNombramientoNumero);
                this.columnaPosesionCodActoAdministrativo = new DataColumn("PosesionCodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaPosesionCodActoAdministrativo);
                this.columnaPosesionFecha = new DataColumn("PosesionFecha", typeof(DateTime));
                this.Columns.Add(this.columnaPosesionFecha);
                this.columnaPosesionNumero = new DataColumn("PosesionNumero", typeof(string));
                this.Columns.Add(this.columnaPosesionNumero);
                // Continuidad and ContinuidadEmpresa are string columns, so filters and
                // comparisons on them are text comparisons of whatever value was stored.
                this.columnaContinuidad = new DataColumn("Continuidad", typeof(string));
                this.Columns.Add(this.columnaContinuidad);
                this.columnaContinuidadEmpresa = new DataColumn("ContinuidadEmpresa", typeof(string));
                this.Columns.Add(this.columnaContinuidadEmpresa);
                this.columnaContinuidadFecha = new DataColumn("ContinuidadFecha", typeof(DateTime));
                this.Columns.Add(this.columnaContinuidadFecha);
                this.columnaRetiroFecha = new DataColumn("RetiroFecha", typeof(DateTime));
                this.Columns.Add(this.columnaRetiroFecha);
                this.columnaRetiroFechaLiq = new DataColumn("RetiroFechaLiq", typeof(DateTime));
                this.Columns.Add(this.columnaRetiroFechaLiq);
                this.columnaRetiroCodActoAdministrativo = new DataColumn("RetiroCodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaRetiroCodActoAdministrativo);
                this.columnaRetiroFechaActoAdministrativo = new DataColumn("RetiroFechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaRetiroFechaActoAdministrativo);
                this.columnaRetiroNumeroActoAdministrativo = new DataColumn("RetiroNumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaRetiroNumeroActoAdministrativo);
                // CodCausaRetiro is a string column, while most other Cod... columns are decimal.
                // Code that matches it against a decimal key must convert the value explicitly.
                this.columnaCodCausaRetiro = new DataColumn("CodCausaRetiro", typeof(string));
                this.Columns.Add(this.columnaCodCausaRetiro);
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                this.columnaRetiroConfirmado = new DataColumn("RetiroConfirmado", typeof(string));
                this.Columns.Add(this.columnaRetiroConfirmado);
                this.columnaOrigen = new DataColumn("Origen", typeof(decimal));
                this.Columns.Add(this.columnaOrigen);
                this.columnaCodContinuidadMotivo = new DataColumn("CodContinuidadMotivo", typeof(string));
                this.Columns.Add(this.columnaCodContinuidadMotivo);
                this.columnaCodEmpresaContinuidad = new DataColumn("CodEmpresaContinuidad", typeof(decimal));
                this.Columns.Add(this.columnaCodEmpresaContinuidad);
                // CodEmpresaTraslado is a string, while CodEmpresaContinuidad above is decimal.
                // The two company codes need different handling when compared or joined.
                this.columnaCodEmpresaTraslado = new DataColumn("CodEmpresaTraslado", typeof(string));
                this.Columns.Add(this.columnaCodEmpresaTraslado);
                this.columnaRetiroDesligar = new DataColumn("RetiroDesligar", typeof(string));
                this.Columns.Add(this.columnaRetiroDesligar);
                this.columnaFechaPreescripcion = new DataColumn("FechaPreescripcion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaPreescripcion);
                this.columnaProcesoIncremento = new DataColumn("ProcesoIncremento", typeof(string));
                this.Columns.Add(this.columnaProcesoIncremento);
                this.columnaFechaEjecutoria = new DataColumn("FechaEjecutoria", typeof(DateTime));
                this.Columns.Add(this.columnaFechaEjecutoria);
                this.columnaFechaFallecimiento = new DataColumn("FechaFallecimiento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFallecimiento);
                this.columnaCodActoAdmTipoRevoc = new DataColumn("CodActoAdmTipoRevoc", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdmTipoRevoc);
                this.columnaFechactoAdminRevo = new DataColumn("FechactoAdminRevo", typeof(DateTime));
                this.Columns.Add(this.columnaFechactoAdminRevo);
                // This is the last column. A column appended after it leaves the ordinals of all
                // existing columns unchanged.
                this.columnaActoAdminNumeroRevo = new DataColumn("ActoAdminNumeroRevo", typeof(string));
                this.Columns.Add(this.columnaActoAdminNumeroRevo);
            }

            /// <summary>
            /// Binary deserialization calls this signature, because DataTable implements
            /// ISerializable. It only forwards to DataTable, which restores the stored schema and
            /// rows.
            /// </summary>
            protected Vinculacion_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each ...Column property returns the DataColumn object itself. It can serve as a
            /// DataRow indexer key or an argument to IsNull, and its ColumnName can be used in
            /// Select and sort expressions.
            /// </summary>
            public DataColumn CodEmpleadoColumn
            {
                get { return this.columnaCodEmpleado; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn FechaIngresoNominaColumn
            {
                get { return this.columnaFechaIngresoNomina; }
            }

            public DataColumn FechaIngresoEmpresaColumn
            {
                get { return this.columnaFechaIngresoEmpresa; }
            }

            public DataColumn CodVinculacionCategoriaColumn
            {
                get { return this.columnaCodVinculacionCategoria; }
            }

            public DataColumn CodVinculacionEstadoColumn
            {
                get { return this.columnaCodVinculacionEstado; }
            }

            public DataColumn CodVacacionesMetodoColumn
            {
                get { return this.columnaCodVacacionesMetodo; }
            }

            public DataColumn CodCalendarioColumn
            {
                get { return this.columnaCodCalendario; }
            }

            public DataColumn NombramientoCodActoAdminColumn
            {
                get { return this.columnaNombramientoCodActoAdmin; }
            }

            public DataColumn NombramientoFechaColumn
            {
                get { return this.columnaNombramientoFecha; }
            }

            public DataColumn NombramientoNumeroColumn
            {
                get { return this.columnaNombramientoNumero; }
            }

            public DataColumn PosesionCodActoAdministrativoColumn
            {
                get { return this.columnaPosesionCodActoAdministrativo; }
            }

            public DataColumn PosesionFechaColumn
            {
                get { return this.columnaPosesionFecha; }
            }

            public DataColumn PosesionNumeroColumn
            {
                get { return this.columnaPosesionNumero; }
            }

            public DataColumn ContinuidadColumn
            {
                get { return this.columnaContinuidad; }
            }

            public DataColumn ContinuidadEmpresaColumn
            {
                get { return this.columnaContinuidadEmpresa; }
            }

            public DataColumn ContinuidadFechaColumn
            {
                get { return this.columnaContinuidadFecha; }
            }

            public DataColumn RetiroFechaColumn
            {
                get { return this.columnaRetiroFecha; }
            }

            public DataColumn RetiroFechaLiqColumn
            {
                get { return this.columnaRetiroFechaLiq; }
            }

            public DataColumn RetiroCodActoAdministrativoColumn
            {
                get { return this.columnaRetiroCodActoAdministrativo; }
            }

            public DataColumn RetiroFechaActoAdministrativoColumn
            {
                get { return this.columnaRetiroFechaActoAdministrativo; }
            }

            public DataColumn RetiroNumeroActoAdministrativoColumn
            {
                get { return this.columnaRetiroNumeroActoAdministrativo; }
            }

            public DataColumn CodCausaRetiroColumn
            {
                get { return this.columnaCodCausaRetiro; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            /// <summary>
            /// RetiroConfirmado is exposed like the other columns. Its values are whatever strings
            /// were stored, because the column defines no check or set of allowed values.
            /// </summary>
            public DataColumn RetiroConfirmadoColumn
            {
                get { return this.columnaRetiroConfirmado; }
            }

            public DataColumn OrigenColumn
            {
                get { return this.columnaOrigen; }
            }

            public DataColumn CodContinuidadMotivoColumn
            {
                get { return this.columnaCodContinuidadMotivo; }
            }

            public DataColumn CodEmpresaContinuidadColumn
            {
                get { return this.columnaCodEmpresaContinuidad; }
            }

            public DataColumn CodEmpresaTrasladoColumn
            {
                get { return this.columnaCodEmpresaTraslado; }
            }

            public DataColumn RetiroDesligarColumn
            {
                get { return this.columnaRetiroDesligar; }
            }

            public DataColumn FechaPreescripcionColumn
            {
                get { return this.columnaFechaPreescripcion; }
            }

            public DataColumn ProcesoIncrementoColumn
            {
                get { return this.columnaProcesoIncremento; }
            }

            public DataColumn FechaEjecutoriaColumn
            {
                get { return this.columnaFechaEjecutoria; }
            }

            public DataColumn FechaFallecimientoColumn
            {
                get { return this.columnaFechaFallecimiento; }
            }

            public DataColumn CodActoAdmTipoRevocColumn
            {
                get { return this.columnaCodActoAdmTipoRevoc; }
            }

            public DataColumn FechactoAdminRevoColumn
            {
                get { return this.columnaFechactoAdminRevo; }
            }

            public DataColumn ActoAdminNumeroRevoColumn
            {
                get { return this.columnaActoAdminNumeroRevo; }
            }

            /// <summary>
            /// Count reads Rows.Count, so it includes rows marked Deleted that AcceptChanges has
            /// not yet removed. For example, with two loaded rows, calling Delete on one still
            /// leaves Count at 2 until AcceptChanges runs.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid indexes run from 0 to Count-1, and any other index throws from
            /// DataRowCollection. The cast cannot fail, because NewRowFromBuilder makes every row
            /// of this table a Vinculacion_TPPRow. A Deleted row is still returned, but reading its
            /// typed properties throws DeletedRowInaccessibleException.
            /// </summary>
            public Vinculacion_TPPRow this[int index]
            {
                get { return (Vinculacion_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose cells are all DBNull, since no column has a default
            /// value. The row is not in Rows and is not counted until AddVinculacion_TPPRow is
            /// called. Reading CodEmpleado on it before it is set throws InvalidCastException.
            /// </summary>
            public Vinculacion_TPPRow NewVinculacion_TPPRow()
            {
                return (Vinculacion_TPPRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add puts the row in the table and marks it Added. Adding a row that is already
            /// in a table, or one created by a different table, throws ArgumentException.
            /// </summary>
            public void AddVinculacion_TPPRow(Vinculacion_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls CreateInstance when it copies itself, for example in Clone and Copy,
            /// so the copy is a Vinculacion_TPPDataTable and keeps the typed members.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Vinculacion_TPPDataTable();
            }

            /// <summary>
            /// Every row this table creates passes through here, whether it comes from NewRow, from
            /// Rows.Add with an object array, or from loading data. This is why the casts in the
            /// indexer and in NewVinculacion_TPPRow succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Vinculacion_TPPRow(builder);
            }

            /// <summary>
            /// Tells DataTable which element type to use when it builds row arrays, so arrays
            /// returned by Select can be cast to Vinculacion_TPPRow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Vinculacion_TPPRow);
            }
        }

        public partial class Vinculacion_TPPRow : DataRow
        {
            /// <summary>
            /// The owning table is cached when the row is built, and every typed property reaches
            /// its column through it. A row belongs to one table for its whole life, so the cached
            /// reference never goes stale.
            /// </summary>
            private Vinculacion_TPPDataTable tabla;

            /// <summary>
            /// NewRowFromBuilder calls this constructor with the table's builder, so this.Table is
            /// a Vinculacion_TPPDataTable and the cast succeeds. Because the constructor is
            /// internal, outside code gets rows through NewVinculacion_TPPRow or the table's other
            /// row-creating calls.
            /// </summary>
            internal Vinculacion_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Vinculacion_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Typed getters unbox the stored object with a direct cast, so a DBNull cell throws
            /// InvalidCastException instead of returning 0. CodEmpleado has no Is...Null method;
            /// IsNull(CodEmpleadoColumn) on the row serves as its null test.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this[this.tabla.CodEmpleadoColumn]; }
                // The setter stores the boxed value. On a row already in the table it marks an
                // Unchanged row as Modified; on a detached row it only sets the value.
                set { this[this.tabla.CodEmpleadoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            /// <summary>
            /// DateTime getters use the same direct cast, so a DBNull date throws rather than
            /// returning DateTime.MinValue. FechaIngresoNomina and FechaIngresoEmpresa have no
            /// Is...Null method.
            /// </summary>
            public DateTime FechaIngresoNomina
            {
                get { return (DateTime)this[this.tabla.FechaIngresoNominaColumn]; }
                set { this[this.tabla.FechaIngresoNominaColumn] = value; }
            }

            public DateTime FechaIngresoEmpresa
            {
                get { return (DateTime)this[this.tabla.FechaIngresoEmpresaColumn]; }
                set { this[this.tabla.FechaIngresoEmpresaColumn] = value; }
            }

            public decimal CodVinculacionCategoria
            {
                get { return (decimal)this[this.tabla.CodVinculacionCategoriaColumn]; }
                set { this[this.tabla.CodVinculacionCategoriaColumn] = value; }
            }

            public decimal CodVinculacionEstado
            {
                get { return (decimal)this[this.tabla.CodVinculacionEstadoColumn]; }
                set { this[this.tabla.CodVinculacionEstadoColumn] = value; }
            }

            public decimal CodVacacionesMetodo
            {
                get { return (decimal)this[this.tabla.CodVacacionesMetodoColumn]; }
                set { this[this.tabla.CodVacacionesMetodoColumn] = value; }
            }

            public decimal CodCalendario
            {
                get { return (decimal)this[this.tabla.CodCalendarioColumn]; }
                set { this[this.tabla.CodCalendarioColumn] = value; }
            }

            public decimal NombramientoCodActoAdmin
            {
                get { return (decimal)this[this.tabla.NombramientoCodActoAdminColumn]; }
                set { this[this.tabla.NombramientoCodActoAdminColumn] = value; }
            }

            public DateTime NombramientoFecha
            {
                get { return (DateTime)this[this.tabla.NombramientoFechaColumn]; }
                set { this[this.tabla.NombramientoFechaColumn] = value; }
            }

            /// <summary>
            /// On string columns a DBNull cell also throws on the cast, so a missing
            /// NombramientoNumero never reads as null. Call IsNombramientoNumeroNull first.
            /// </summary>
            public string NombramientoNumero
            {
                get { return (string)this[this.tabla.NombramientoNumeroColumn]; }
                set { this[this.tabla.NombramientoNumeroColumn] = value; }
            }

            public decimal PosesionCodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.PosesionCodActoAdministrativoColumn]; }
                set { this[this.tabla.PosesionCodActoAdministrativoColumn] = value; }
            }

            public DateTime PosesionFecha
            {
                get { return (DateTime)this[this.tabla.PosesionFechaColumn]; }
                set { this[this.tabla.PosesionFechaColumn] = value; }
            }

            public string PosesionNumero
            {
                get { return (string)this[this.tabla.PosesionNumeroColumn]; }
                set { this[this.tabla.PosesionNumeroColumn] = value; }
            }

            /// <summary>
            /// Continuidad has no Is...Null method, so reading it on a row where the cell is DBNull
            /// throws InvalidCastException.
            /// </summary>
            public string Continuidad
            {
                get { return (string)this[this.tabla.ContinuidadColumn]; }
                set { this[this.tabla.ContinuidadColumn] = value; }
            }

            public string ContinuidadEmpresa
            {
                get { return (string)this[this.tabla.ContinuidadEmpresaColumn]; }
                set { this[this.tabla.ContinuidadEmpresaColumn] = value; }
            }

            public DateTime ContinuidadFecha
            {
                get { return (DateTime)this[this.tabla.ContinuidadFechaColumn]; }
                set { this[this.tabla.ContinuidadFechaColumn] = value; }
            }

            /// <summary>
            /// RetiroFecha and RetiroFechaLiq are separate columns, each with its own null test.
            /// One being set says nothing about the other, so each must be tested before it is
            /// read.
            /// </summary>
            public DateTime RetiroFecha
            {
                get { return (DateTime)this[this.tabla.RetiroFechaColumn]; }
                set { this[this.tabla.RetiroFechaColumn] = value; }
            }

            public DateTime RetiroFechaLiq
            {
                get { return (DateTime)this[this.tabla.RetiroFechaLiqColumn]; }
                set { this[this.tabla.RetiroFechaLiqColumn] = value; }
            }

            public decimal RetiroCodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.RetiroCodActoAdministrativoColumn]; }
                set { this[this.tabla.RetiroCodActoAdministrativoColumn] = value; }
            }

            public DateTime RetiroFechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.RetiroFechaActoAdministrativoColumn]; }
                set { this[this.tabla.RetiroFechaActoAdministrativoColumn] = value; }
            }

            public string RetiroNumeroActoAdministrativo
            {
                get { return (string)this[this.tabla.RetiroNumeroActoAdministrativoColumn]; }
                set { this[this.tabla.RetiroNumeroActoAdministrativoColumn] = value; }
            }

            public string CodCausaRetiro
            {
                get { return (string)this[this.tabla.CodCausaRetiroColumn]; }
                set { this[this.tabla.CodCausaRetiroColumn] = value; }
            }

            /// <summary>
            /// FechaCreacion and Usuario have no Is...Null method. Reading either on a row where it
            /// was never set throws InvalidCastException.
            /// </summary>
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

            public string RetiroConfirmado
            {
                get { return (string)this[this.tabla.RetiroConfirmadoColumn]; }
                set { this[this.tabla.RetiroConfirmadoColumn] = value; }
            }

            public decimal Origen
            {
                get { return (decimal)this[this.tabla.OrigenColumn]; }
                set { this[this.tabla.OrigenColumn] = value; }
            }

            public string CodContinuidadMotivo
            {
                get { return (string)this[this.tabla.CodContinuidadMotivoColumn]; }
                set { this[this.tabla.CodContinuidadMotivoColumn] = value; }
            }

            /// <summary>
            /// CodEmpresaContinuidad is decimal and has its own null test,
            /// IsCodEmpresaContinuidadNull. That test is separate from the one for the string
            /// column ContinuidadEmpresa.
            /// </summary>
            public decimal CodEmpresaContinuidad
            {
                get { return (decimal)this[this.tabla.CodEmpresaContinuidadColumn]; }
                set { this[this.tabla.CodEmpresaContinuidadColumn] = value; }
            }

            public string CodEmpresaTraslado
            {
                get { return (string)this[this.tabla.CodEmpresaTrasladoColumn]; }
                set { this[this.tabla.CodEmpresaTrasladoColumn] = value; }
            }

            public string RetiroDesligar
            {
                get { return (string)this[this.tabla.RetiroDesligarColumn]; }
                set { this[this.tabla.RetiroDesligarColumn] = value; }
            }

            public DateTime FechaPreescripcion
            {
                get { return (DateTime)this[this.tabla.FechaPreescripcionColumn]; }
                set { this[this.tabla.FechaPreescripcionColumn] = value; }
            }

            public string ProcesoIncremento
            {
                get { return (string)this[this.tabla.ProcesoIncrementoColumn]; }
                set { this[this.tabla.ProcesoIncrementoColumn] = value; }
            }

            public DateTime FechaEjecutoria
            {
                get { return (DateTime)this[this.tabla.FechaEjecutoriaColumn]; }
                set { this[this.tabla.FechaEjecutoriaColumn] = value; }
            }

            public DateTime FechaFallecimiento
            {
                get { return (DateTime)this[this.tabla.FechaFallecimientoColumn]; }
                set { this[this.tabla.FechaFallecimientoColumn] = value; }
            }

            public decimal CodActoAdmTipoRevoc
            {
                get { return (decimal)this[this.tabla.CodActoAdmTipoRevocColumn]; }
                set { this[this.tabla.CodActoAdmTipoRevocColumn] = value; }
            }

            public DateTime FechactoAdminRevo
            {
                get { return (DateTime)this[this.tabla.FechactoAdminRevoColumn]; }
                set { this[this.tabla.FechactoAdminRevoColumn] = value; }
            }

            /// <summary>
            /// Like the other getters, ActoAdminNumeroRevo throws on DBNull.
            /// IsActoAdminNumeroRevoNull, declared further down, is its guard.
            /// </summary>
            public string ActoAdminNumeroRevo
            {
                get { return (string)this[this.tabla.ActoAdminNumeroRevoColumn]; }
                set { this[this.tabla.ActoAdminNumeroRevoColumn] = value; }
            }

            // 055 VinculacionUC checks these two before reading them
            public bool IsCodCausaRetiroNull() { return this.IsNull(this.tabla.CodCausaRetiroColumn); }
            public bool IsRetiroDesligarNull() { return this.IsNull(this.tabla.RetiroDesligarColumn); }

            /// <summary>
            /// Each Is...Null method asks DataRow.IsNull about the row's current value and returns
            /// true only for DBNull, so a cell holding 0 returns false. On a Deleted row the call
            /// throws, just as the typed getters do.
            /// </summary>
            public bool IsOrigenNull()
            {
                return this.IsNull(this.tabla.OrigenColumn);
            }

            public bool IsFechaPreescripcionNull()
            {
                return this.IsNull(this.tabla.FechaPreescripcionColumn);
            }

            public bool IsFechaEjecutoriaNull()
            {
                return this.IsNull(this.tabla.FechaEjecutoriaColumn);
            }

            public bool IsProcesoIncrementoNull()
            {
                return this.IsNull(this.tabla.ProcesoIncrementoColumn);
            }

            public bool IsFechaFallecimientoNull()
            {
                return this.IsNull(this.tabla.FechaFallecimientoColumn);
            }

            /// <summary>
            /// The Nombramiento columns are tested one by one. For example, with NombramientoFecha
            /// set and NombramientoNumero left as DBNull, IsNombramientoFechaNull returns false and
            /// IsNombramientoNumeroNull returns true, and reading NombramientoNumero would throw.
            /// </summary>
            public bool IsNombramientoCodActoAdminNull()
            {
                return this.IsNull(this.tabla.NombramientoCodActoAdminColumn);
            }

            public bool IsNombramientoFechaNull()
            {
                return this.IsNull(this.tabla.NombramientoFechaColumn);
            }

            public bool IsNombramientoNumeroNull()
            {
                return this.IsNull(this.tabla.NombramientoNumeroColumn);
            }

            public bool IsPosesionCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.PosesionCodActoAdministrativoColumn);
            }

            public bool IsPosesionFechaNull()
            {
                return this.IsNull(this.tabla.PosesionFechaColumn);
            }

            public bool IsPosesionNumeroNull()
            {
                return this.IsNull(this.tabla.PosesionNumeroColumn);
            }

            public bool IsContinuidadEmpresaNull()
            {
                return this.IsNull(this.tabla.ContinuidadEmpresaColumn);
            }

            public bool IsContinuidadFechaNull()
            {
                return this.IsNull(this.tabla.ContinuidadFechaColumn);
            }

            public bool IsCodContinuidadMotivoNull()
            {
                return this.IsNull(this.tabla.CodContinuidadMotivoColumn);
            }

            /// <summary>
            /// Tests only the decimal CodEmpresaContinuidad column. The string ContinuidadEmpresa
            /// column has its own test, IsContinuidadEmpresaNull, above.
            /// </summary>
            public bool IsCodEmpresaContinuidadNull()
            {
                return this.IsNull(this.tabla.CodEmpresaContinuidadColumn);
            }

            public bool IsCodEmpresaTrasladoNull()
            {
                return this.IsNull(this.tabla.CodEmpresaTrasladoColumn);
            }

            public bool IsCodActoAdmTipoRevocNull()
            {
                return this.IsNull(this.tabla.CodActoAdmTipoRevocColumn);
            }

            public bool IsFechactoAdminRevoNull()
            {
                return this.IsNull(this.tabla.FechactoAdminRevoColumn);
            }

            public bool IsActoAdminNumeroRevoNull()
            {
                return this.IsNull(this.tabla.ActoAdminNumeroRevoColumn);
            }

            /// <summary>
            /// RetiroConfirmado is a string column, so this returns false for any stored text,
            /// including text that may look like a negative answer. Only DBNull gives true.
            /// </summary>
            public bool IsRetiroConfirmadoNull()
            {
                return this.IsNull(this.tabla.RetiroConfirmadoColumn);
            }

            public bool IsRetiroCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.RetiroCodActoAdministrativoColumn);
            }

            public bool IsRetiroFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.RetiroFechaActoAdministrativoColumn);
            }

            public bool IsRetiroFechaLiqNull()
            {
                return this.IsNull(this.tabla.RetiroFechaLiqColumn);
            }

            public bool IsRetiroFechaNull()
            {
                return this.IsNull(this.tabla.RetiroFechaColumn);
            }

            /// <summary>
            /// This is the last null test. As with the others, it reads through the cached table's
            /// column object rather than by column name.
            /// </summary>
            public bool IsRetiroNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.RetiroNumeroActoAdministrativoColumn);
            }
        }
    }
}

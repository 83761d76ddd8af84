/*
 * Defines an in-memory typed DataSet with four tables and no relations or constraints between
 * them: VacacionesSimuladasDet, EmpleadosAProcesar, EmpleadosFiltrados and VacacionesSimuladas.
 * Each table builds its own columns in its constructor and hands out typed rows through NewXRow,
 * which runs DataTable.NewRow and then the NewRowFromBuilder override. A new row stays detached
 * until it is passed to AddXRow. The typed row properties read and write the table's cached
 * DataColumn objects, and each property has an IsXNull/SetXNull pair for DBNull. Tables that share
 * a column name, such as NumVinculacion, are not linked, so any matching between them is left to
 * the calling code.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesSimuladasDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesSimuladasDs : DataSet
    {
        /// <summary>
        /// Each field is assigned once, in the constructor, and the matching property returns that
        /// same instance, so changes made through a property are changes to the table inside this
        /// DataSet.
        /// </summary>
        private VacacionesSimuladasDetDataTable tablaVacacionesSimuladasDet;
        private EmpleadosAProcesarDataTable tablaEmpleadosAProcesar;
        private EmpleadosFiltradosDataTable tablaEmpleadosFiltrados;
        private VacacionesSimuladasDataTable tablaVacacionesSimuladas;

        /// <summary>
        /// Tables are added in a fixed order, so Tables[0] is VacacionesSimuladasDet, Tables[1]
        /// EmpleadosAProcesar, Tables[2] EmpleadosFiltrados and Tables[3] VacacionesSimuladas.
        /// Reordering these Add calls changes what index-based access returns.
        /// </summary>
        public VacacionesSimuladasDs()
        {
            // The DataSet name is the root element name when the DataSet is written to or read
            // from XML.
            this.DataSetName = "VacacionesSimuladasDs";
            this.tablaVacacionesSimuladasDet = new VacacionesSimuladasDetDataTable();
            // Tables.Add throws if a table with the same name is already in the collection, so
            // each of the four table names must stay distinct.
            this.Tables.Add(this.tablaVacacionesSimuladasDet);
            this.tablaEmpleadosAProcesar = new EmpleadosAProcesarDataTable();
            this.Tables.Add(this.tablaEmpleadosAProcesar);
            this.tablaEmpleadosFiltrados = new EmpleadosFiltradosDataTable();
            this.Tables.Add(this.tablaEmpleadosFiltrados);
            this.tablaVacacionesSimuladas = new VacacionesSimuladasDataTable();
            this.Tables.Add(this.tablaVacacionesSimuladas);
        }

        /// <summary>
        /// Returns the table object created in the constructor, not a lookup by name in Tables.
        /// </summary>
        public VacacionesSimuladasDetDataTable VacacionesSimuladasDet
        {
            get { return this.tablaVacacionesSimuladasDet; }
        }

        public EmpleadosAProcesarDataTable EmpleadosAProcesar
        {
            get { return this.tablaEmpleadosAProcesar; }
        }

        public EmpleadosFiltradosDataTable EmpleadosFiltrados
        {
            get { return this.tablaEmpleadosFiltrados; }
        }

        public VacacionesSimuladasDataTable VacacionesSimuladas
        {
            get { return this.tablaVacacionesSimuladas; }
        }

        [Serializable]
        public partial class VacacionesSimuladasDetDataTable : TypedTableBase<VacacionesSimuladasDetRow>
        {
            /// <summary>
            /// Cached column references let the row properties reach a cell directly instead of
            /// searching the column collection by name on every read or write.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaProcesoTomadas;

            /// <summary>
            /// No primary key, unique constraint or AllowDBNull setting is applied, so new columns
            /// accept DBNull and duplicate rows are allowed.
            /// </summary>
            public VacacionesSimuladasDetDataTable()
            {
                this.TableName = "VacacionesSimuladasDet";
                // The column name string is what a by-name lookup such as
                // Columns["NumVinculacion"] matches. The decimal type means values are stored and
                // returned as decimal.
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                // ProcesoTomadas holds free text. Nothing here limits its length or format.
                this.columnaProcesoTomadas = new DataColumn("ProcesoTomadas", typeof(string));
                this.Columns.Add(this.columnaProcesoTomadas);
            }

            protected VacacionesSimuladasDetDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn ProcesoTomadasColumn
            {
                get { return this.columnaProcesoTomadas; }
            }

            /// <summary>
            /// Gives the number of rows in the Rows collection, including rows marked deleted but
            /// not yet removed by AcceptChanges. Detached rows from NewVacacionesSimuladasDetRow
            /// are not counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position to the typed row. An index below zero or at least
            /// Count fails inside Rows before the cast runs.
            /// </summary>
            public VacacionesSimuladasDetRow this[int index]
            {
                get { return (VacacionesSimuladasDetRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow calls the NewRowFromBuilder override below, which is why the cast succeeds.
            /// The row it returns is detached: it carries the table's schema but is not in Rows
            /// until AddVacacionesSimuladasDetRow is called.
            /// </summary>
            public VacacionesSimuladasDetRow NewVacacionesSimuladasDetRow()
            {
                return (VacacionesSimuladasDetRow)this.NewRow();
            }

            /// <summary>
            /// Attaches a row made by NewVacacionesSimuladasDetRow. Rows.Add throws
            /// ArgumentException if the row already belongs to this or another table, so adding the
            /// same row twice fails on the second call.
            /// </summary>
            public void AddVacacionesSimuladasDetRow(VacacionesSimuladasDetRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when it needs a new empty instance of the same runtime type.
            /// The returned table builds its own two columns through the public constructor.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VacacionesSimuladasDetDataTable();
            }

            /// <summary>
            /// Every row the table creates passes through here, so every row in this table is a
            /// VacacionesSimuladasDetRow and the typed indexer's cast holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesSimuladasDetRow(builder);
            }

            /// <summary>
            /// Tells DataTable which row class to use when it allocates typed row arrays, for
            /// example in Select.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VacacionesSimuladasDetRow);
            }
        }

        public partial class VacacionesSimuladasDetRow : DataRow
        {
            /// <summary>
            /// Owning table with its concrete type, captured once so the properties can use the
            /// typed column accessors without casting Table each time.
            /// </summary>
            private VacacionesSimuladasDetDataTable tabla;

            /// <summary>
            /// Only the table's NewRowFromBuilder calls this internal constructor, so Table is
            /// already set and the cast to VacacionesSimuladasDetDataTable always matches the
            /// creating table.
            /// </summary>
            internal VacacionesSimuladasDetRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesSimuladasDetDataTable)this.Table;
            }

            /// <summary>
            /// The getter casts the stored object straight to decimal. If the cell holds DBNull, as
            /// a new row does before the value is set, the cast throws InvalidCastException, so
            /// call IsNumVinculacionNull first when the value may be absent.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            /// <summary>
            /// Unboxing to string fails the same way on DBNull: an unset ProcesoTomadas throws on
            /// read, while an empty string reads back as an empty string.
            /// </summary>
            public string ProcesoTomadas
            {
                get { return (string)this[this.tabla.ProcesoTomadasColumn]; }
                set { this[this.tabla.ProcesoTomadasColumn] = value; }
            }

            /// <summary>
            /// Returns true for a DBNull cell. For example, a freshly made row has
            /// IsNumVinculacionNull() true until NumVinculacion is assigned.
            /// </summary>
            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Stores DBNull rather than a default such as zero, so afterwards
            /// IsNumVinculacionNull() returns true and the NumVinculacion getter throws.
            /// </summary>
            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsProcesoTomadasNull()
            {
                return this.IsNull(this.tabla.ProcesoTomadasColumn);
            }

            public void SetProcesoTomadasNull()
            {
                this[this.tabla.ProcesoTomadasColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class EmpleadosAProcesarDataTable : TypedTableBase<EmpleadosAProcesarRow>
        {
            /// <summary>
            /// Twelve column references, one for each column added in the constructor, in the same
            /// order.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFinal;
            private DataColumn columnaFechaRetorno;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaDiasCalendario;
            private DataColumn columnaCodVacacionesSimuladas;
            private DataColumn columnaDiasHabiles;
            private DataColumn columnaCodVacacionesColectivas;

            /// <summary>
            /// Column order follows the Add calls, so ItemArray positions run from 0 for
            /// NumVinculacion to 11 for CodVacacionesColectivas.
            /// </summary>
            public EmpleadosAProcesarDataTable()
            {
                this.TableName = "EmpleadosAProcesar";
                // NumVinculacion also exists in the other three tables, but no DataRelation ties
                // them, so removing or changing a row here does not touch rows elsewhere.
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                // The administrative act code is stored as decimal, while ActoAdministrativoNumero
                // below is a string, so the two are not interchangeable.
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                // The four dates FechaIni, FechaFinal, FechaRetorno and FechaLiquidacion are
                // separate DateTime columns. No constraint here enforces an order between them,
                // such as FechaIni before FechaFinal.
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFinal = new DataColumn("FechaFinal", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFinal);
                this.columnaFechaRetorno = new DataColumn("FechaRetorno", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRetorno);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                // DiasCalendario and DiasHabiles are decimal columns, so fractional day counts
                // such as 7.5 can be stored.
                this.columnaDiasCalendario = new DataColumn("DiasCalendario", typeof(decimal));
                this.Columns.Add(this.columnaDiasCalendario);
                this.columnaCodVacacionesSimuladas = new DataColumn("CodVacacionesSimuladas", typeof(decimal));
                this.Columns.Add(this.columnaCodVacacionesSimuladas);
                this.columnaDiasHabiles = new DataColumn("DiasHabiles", typeof(decimal));
                this.Columns.Add(this.columnaDiasHabiles);
                // This code column is decimal, while the result table stores VacacionesColectivas
                // as a string.
                this.columnaCodVacacionesColectivas = new DataColumn("CodVacacionesColectivas", typeof(decimal));
                this.Columns.Add(this.columnaCodVacacionesColectivas);
            }

            protected EmpleadosAProcesarDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The column properties expose the same DataColumn objects the rows use, so callers
            /// can pass them to IsNull, Select expressions or column mappings without knowing the
            /// name strings.
            /// </summary>
            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn ActoAdministrativoFechaColumn
            {
                get { return this.columnaActoAdministrativoFecha; }
            }

            public DataColumn ActoAdministrativoNumeroColumn
            {
                get { return this.columnaActoAdministrativoNumero; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinalColumn
            {
                get { return this.columnaFechaFinal; }
            }

            public DataColumn FechaRetornoColumn
            {
                get { return this.columnaFechaRetorno; }
            }

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn DiasCalendarioColumn
            {
                get { return this.columnaDiasCalendario; }
            }

            public DataColumn CodVacacionesSimuladasColumn
            {
                get { return this.columnaCodVacacionesSimuladas; }
            }

            public DataColumn DiasHabilesColumn
            {
                get { return this.columnaDiasHabiles; }
            }

            public DataColumn CodVacacionesColectivasColumn
            {
                get { return this.columnaCodVacacionesColectivas; }
            }

            /// <summary>
            /// Counts only rows attached through AddEmpleadosAProcesarRow or loaded into Rows. For
            /// example, it is 0 after NewEmpleadosAProcesarRow and 1 after that row is added.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Positions follow insertion order until the table is sorted or rows are removed. A
            /// removed row shifts the positions of the rows after it down by one.
            /// </summary>
            public EmpleadosAProcesarRow this[int index]
            {
                get { return (EmpleadosAProcesarRow)this.Rows[index]; }
            }

            /// <summary>
            /// Typical sequence: var r = t.NewEmpleadosAProcesarRow(); r.NumVinculacion = 12m;
            /// t.AddEmpleadosAProcesarRow(r); after that t.Count is 1 and t[0].NumVinculacion is
            /// 12. Columns left unset stay DBNull.
            /// </summary>
            public EmpleadosAProcesarRow NewEmpleadosAProcesarRow()
            {
                return (EmpleadosAProcesarRow)this.NewRow();
            }

            /// <summary>
            /// Adding moves the row from Detached to Added. A row already in Rows throws
            /// ArgumentException.
            /// </summary>
            public void AddEmpleadosAProcesarRow(EmpleadosAProcesarRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The new instance builds all twelve columns through the public constructor.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EmpleadosAProcesarDataTable();
            }

            /// <summary>
            /// Every row produced by NewRow, or by loading data into this table, becomes an
            /// EmpleadosAProcesarRow here.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EmpleadosAProcesarRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EmpleadosAProcesarRow);
            }
        }

        public partial class EmpleadosAProcesarRow : DataRow
        {
            /// <summary>
            /// Set once in the constructor and never reassigned, so a row always reads columns
            /// through the table that created it.
            /// </summary>
            private EmpleadosAProcesarDataTable tabla;

            internal EmpleadosAProcesarRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EmpleadosAProcesarDataTable)this.Table;
            }

            /// <summary>
            /// Reading any of the typed properties below throws InvalidCastException when its cell
            /// is DBNull. Check the matching IsXNull method first for columns that may be empty.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// DateTime is unboxed directly. A DBNull cell is not turned into DateTime.MinValue; it
            /// throws.
            /// </summary>
            public DateTime ActoAdministrativoFecha
            {
                get { return (DateTime)this[this.tabla.ActoAdministrativoFechaColumn]; }
                set { this[this.tabla.ActoAdministrativoFechaColumn] = value; }
            }

            /// <summary>
            /// ActoAdministrativoNumero is text, so leading zeros and separators in the stored
            /// value are kept exactly as written.
            /// </summary>
            public string ActoAdministrativoNumero
            {
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFinal
            {
                get { return (DateTime)this[this.tabla.FechaFinalColumn]; }
                set { this[this.tabla.FechaFinalColumn] = value; }
            }

            public DateTime FechaRetorno
            {
                get { return (DateTime)this[this.tabla.FechaRetornoColumn]; }
                set { this[this.tabla.FechaRetornoColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            /// <summary>
            /// Holds the decimal exactly as stored. No rounding or range check is applied on read
            /// or write.
            /// </summary>
            public decimal DiasCalendario
            {
                get { return (decimal)this[this.tabla.DiasCalendarioColumn]; }
                set { this[this.tabla.DiasCalendarioColumn] = value; }
            }

            public decimal CodVacacionesSimuladas
            {
                get { return (decimal)this[this.tabla.CodVacacionesSimuladasColumn]; }
                set { this[this.tabla.CodVacacionesSimuladasColumn] = value; }
            }

            public decimal DiasHabiles
            {
                get { return (decimal)this[this.tabla.DiasHabilesColumn]; }
                set { this[this.tabla.DiasHabilesColumn] = value; }
            }

            public decimal CodVacacionesColectivas
            {
                get { return (decimal)this[this.tabla.CodVacacionesColectivasColumn]; }
                set { this[this.tabla.CodVacacionesColectivasColumn] = value; }
            }

            /// <summary>
            /// Each IsXNull method below only tests the cell for DBNull. It does not treat zero, an
            /// empty string or a default date as null.
            /// </summary>
            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Each SetXNull method below writes DBNull into one cell. On an attached row this
            /// marks the row Modified, like any other assignment.
            /// </summary>
            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                this[this.tabla.CodActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoFechaNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoFechaColumn);
            }

            public void SetActoAdministrativoFechaNull()
            {
                this[this.tabla.ActoAdministrativoFechaColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoNumeroNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoNumeroColumn);
            }

            public void SetActoAdministrativoNumeroNull()
            {
                this[this.tabla.ActoAdministrativoNumeroColumn] = DBNull.Value;
            }

            /// <summary>
            /// FechaIni can be tested independently of the other three dates. Any combination of
            /// null and non-null dates is accepted.
            /// </summary>
            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinalNull()
            {
                return this.IsNull(this.tabla.FechaFinalColumn);
            }

            public void SetFechaFinalNull()
            {
                this[this.tabla.FechaFinalColumn] = DBNull.Value;
            }

            /// <summary>
            /// A row may have FechaFinal set and FechaRetorno null, so FechaRetorno must be checked
            /// on its own before it is read.
            /// </summary>
            public bool IsFechaRetornoNull()
            {
                return this.IsNull(this.tabla.FechaRetornoColumn);
            }

            public void SetFechaRetornoNull()
            {
                this[this.tabla.FechaRetornoColumn] = DBNull.Value;
            }

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            /// <summary>
            /// A DiasCalendario of 0 is a stored value, so this returns false for it. Only a DBNull
            /// cell returns true.
            /// </summary>
            public bool IsDiasCalendarioNull()
            {
                return this.IsNull(this.tabla.DiasCalendarioColumn);
            }

            public void SetDiasCalendarioNull()
            {
                this[this.tabla.DiasCalendarioColumn] = DBNull.Value;
            }

            public bool IsCodVacacionesSimuladasNull()
            {
                return this.IsNull(this.tabla.CodVacacionesSimuladasColumn);
            }

            public void SetCodVacacionesSimuladasNull()
            {
                this[this.tabla.CodVacacionesSimuladasColumn] = DBNull.Value;
            }

            public bool IsDiasHabilesNull()
            {
                return this.IsNull(this.tabla.DiasHabilesColumn);
            }

            public void SetDiasHabilesNull()
            {
                this[this.tabla.DiasHabilesColumn] = DBNull.Value;
            }

            /// <summary>
            /// The last null test matches the last column added in the constructor.
            /// </summary>
            public bool IsCodVacacionesColectivasNull()
            {
                return this.IsNull(this.tabla.CodVacacionesColectivasColumn);
            }

            /// <summary>
            /// After this call, reading CodVacacionesColectivas throws until a new decimal is
            /// assigned.
            /// </summary>
            public void SetCodVacacionesColectivasNull()
            {
                this[this.tabla.CodVacacionesColectivasColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class EmpleadosFiltradosDataTable : TypedTableBase<EmpleadosFiltradosRow>
        {
            /// <summary>
            /// Single-column table: each row carries only a NumVinculacion.
            /// </summary>
            private DataColumn columnaNumVinculacion;

            /// <summary>
            /// Without a key or unique constraint, the same NumVinculacion can be added more than
            /// once and each copy counts separately in Count.
            /// </summary>
            public EmpleadosFiltradosDataTable()
            {
                this.TableName = "EmpleadosFiltrados";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
            }

            protected EmpleadosFiltradosDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public EmpleadosFiltradosRow this[int index]
            {
                get { return (EmpleadosFiltradosRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose NumVinculacion is DBNull until assigned.
            /// </summary>
            public EmpleadosFiltradosRow NewEmpleadosFiltradosRow()
            {
                return (EmpleadosFiltradosRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add rejects a row that already belongs to a table, including rows created by
            /// another EmpleadosFiltradosDataTable instance.
            /// </summary>
            public void AddEmpleadosFiltradosRow(EmpleadosFiltradosRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new EmpleadosFiltradosDataTable();
            }

            /// <summary>
            /// Routing construction through here makes the indexer's cast to EmpleadosFiltradosRow
            /// valid for every row in the table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EmpleadosFiltradosRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EmpleadosFiltradosRow);
            }
        }

        public partial class EmpleadosFiltradosRow : DataRow
        {
            /// <summary>
            /// Typed owner reference, cached so the row's property can reach NumVinculacionColumn
            /// directly.
            /// </summary>
            private EmpleadosFiltradosDataTable tabla;

            internal EmpleadosFiltradosRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EmpleadosFiltradosDataTable)this.Table;
            }

            /// <summary>
            /// A row added without an assigned NumVinculacion throws InvalidCastException on read,
            /// because the cell holds DBNull.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            /// <summary>
            /// Use this before the getter when rows may come from a source that leaves
            /// NumVinculacion empty.
            /// </summary>
            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class VacacionesSimuladasDataTable : TypedTableBase<VacacionesSimuladasRow>
        {
            /// <summary>
            /// Thirteen column references, in the same order as the Add calls in the constructor.
            /// </summary>
            private DataColumn columnaVacacionesColectivas;
            private DataColumn columnaDiasCalendario;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFECHAFINAL;
            private DataColumn columnaFECHARETORNO;
            private DataColumn columnaDIASHABILES;
            private DataColumn columnaOBSERVACION;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaEstado;
            private DataColumn columnaVacacionesSimuladas;

            /// <summary>
            /// The column order here, from VacacionesColectivas at position 0 to
            /// VacacionesSimuladas at 12, sets the ItemArray order and the default column order in
            /// XML and grid bindings.
            /// </summary>
            public VacacionesSimuladasDataTable()
            {
                this.TableName = "VacacionesSimuladas";
                // VacacionesColectivas is a string column here, while the input table holds
                // CodVacacionesColectivas as decimal, so values copied across must be converted.
                this.columnaVacacionesColectivas = new DataColumn("VacacionesColectivas", typeof(string));
                this.Columns.Add(this.columnaVacacionesColectivas);
                this.columnaDiasCalendario = new DataColumn("DiasCalendario", typeof(decimal));
                this.Columns.Add(this.columnaDiasCalendario);
                // FechaIni keeps mixed case, while the next three columns use upper-case names.
                // Name lookups match these exact strings first, so the spelling matters when
                // columns are looked up or mapped by name.
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                // FECHAFINAL is an upper-case name, while EmpleadosAProcesar spells its column
                // FechaFinal. The typed property FECHAFINAL keeps that spelling.
                this.columnaFECHAFINAL = new DataColumn("FECHAFINAL", typeof(DateTime));
                this.Columns.Add(this.columnaFECHAFINAL);
                this.columnaFECHARETORNO = new DataColumn("FECHARETORNO", typeof(DateTime));
                this.Columns.Add(this.columnaFECHARETORNO);
                // DIASHABILES is decimal, the same type as DiasHabiles in EmpleadosAProcesar, so
                // values copy across without conversion.
                this.columnaDIASHABILES = new DataColumn("DIASHABILES", typeof(decimal));
                this.Columns.Add(this.columnaDIASHABILES);
                // OBSERVACION is a free-text column. It has no length limit and no default value.
                this.columnaOBSERVACION = new DataColumn("OBSERVACION", typeof(string));
                this.Columns.Add(this.columnaOBSERVACION);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                // Estado is an unconstrained string. Any text, including an empty string, is
                // accepted.
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                // VacacionesSimuladas is a string column, while EmpleadosAProcesar stores
                // CodVacacionesSimuladas as decimal.
                this.columnaVacacionesSimuladas = new DataColumn("VacacionesSimuladas", typeof(string));
                this.Columns.Add(this.columnaVacacionesSimuladas);
            }

            protected VacacionesSimuladasDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn VacacionesColectivasColumn
            {
                get { return this.columnaVacacionesColectivas; }
            }

            public DataColumn DiasCalendarioColumn
            {
                get { return this.columnaDiasCalendario; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            /// <summary>
            /// The property names keep the column names' upper-case spelling, such as
            /// FECHAFINALColumn and FECHARETORNOColumn.
            /// </summary>
            public DataColumn FECHAFINALColumn
            {
                get { return this.columnaFECHAFINAL; }
            }

            public DataColumn FECHARETORNOColumn
            {
                get { return this.columnaFECHARETORNO; }
            }

            public DataColumn DIASHABILESColumn
            {
                get { return this.columnaDIASHABILES; }
            }

            public DataColumn OBSERVACIONColumn
            {
                get { return this.columnaOBSERVACION; }
            }

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn ActoAdministrativoFechaColumn
            {
                get { return this.columnaActoAdministrativoFecha; }
            }

            public DataColumn ActoAdministrativoNumeroColumn
            {
                get { return this.columnaActoAdministrativoNumero; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn VacacionesSimuladasColumn
            {
                get { return this.columnaVacacionesSimuladas; }
            }

            /// <summary>
            /// Rows.Count includes rows marked deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The typed indexer relies on every row being built by NewRowFromBuilder below. An
            /// index outside 0 to Count minus 1 fails in Rows.
            /// </summary>
            public VacacionesSimuladasRow this[int index]
            {
                get { return (VacacionesSimuladasRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row has all thirteen cells DBNull until set, and is detached until
            /// AddVacacionesSimuladasRow.
            /// </summary>
            public VacacionesSimuladasRow NewVacacionesSimuladasRow()
            {
                return (VacacionesSimuladasRow)this.NewRow();
            }

            /// <summary>
            /// Attaches the row so it appears in Count and in the indexer. Adding the same row
            /// twice throws ArgumentException.
            /// </summary>
            public void AddVacacionesSimuladasRow(VacacionesSimuladasRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The new instance gets all thirteen columns from the public constructor.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VacacionesSimuladasDataTable();
            }

            /// <summary>
            /// Makes VacacionesSimuladasRow the concrete type of every row this table creates.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesSimuladasRow(builder);
            }

            /// <summary>
            /// Lets DataTable allocate arrays of VacacionesSimuladasRow, for example for Select
            /// results.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VacacionesSimuladasRow);
            }
        }

        public partial class VacacionesSimuladasRow : DataRow
        {
            /// <summary>
            /// Cached typed owner, set once in the constructor.
            /// </summary>
            private VacacionesSimuladasDataTable tabla;

            /// <summary>
            /// The cast holds because only this table's NewRowFromBuilder calls the internal
            /// constructor.
            /// </summary>
            internal VacacionesSimuladasRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesSimuladasDataTable)this.Table;
            }

            /// <summary>
            /// The string getters here throw InvalidCastException when the cell is DBNull, which
            /// differs from returning null. Test with IsVacacionesColectivasNull first.
            /// </summary>
            public string VacacionesColectivas
            {
                get { return (string)this[this.tabla.VacacionesColectivasColumn]; }
                set { this[this.tabla.VacacionesColectivasColumn] = value; }
            }

            /// <summary>
            /// A decimal read of a DBNull cell throws as well. No default of zero is substituted.
            /// </summary>
            public decimal DiasCalendario
            {
                get { return (decimal)this[this.tabla.DiasCalendarioColumn]; }
                set { this[this.tabla.DiasCalendarioColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// Reads the FECHAFINAL column. Like FECHARETORNO, it has to be set on its own, because
            /// nothing fills it from FechaIni or DiasCalendario.
            /// </summary>
            public DateTime FECHAFINAL
            {
                get { return (DateTime)this[this.tabla.FECHAFINALColumn]; }
                set { this[this.tabla.FECHAFINALColumn] = value; }
            }

            public DateTime FECHARETORNO
            {
                get { return (DateTime)this[this.tabla.FECHARETORNOColumn]; }
                set { this[this.tabla.FECHARETORNOColumn] = value; }
            }

            /// <summary>
            /// DIASHABILES and DiasCalendario are independent cells. Nothing in this class derives
            /// one from the other.
            /// </summary>
            public decimal DIASHABILES
            {
                get { return (decimal)this[this.tabla.DIASHABILESColumn]; }
                set { this[this.tabla.DIASHABILESColumn] = value; }
            }

            /// <summary>
            /// OBSERVACION throws on read when it holds DBNull. An assigned empty string reads back
            /// as an empty string.
            /// </summary>
            public string OBSERVACION
            {
                get { return (string)this[this.tabla.OBSERVACIONColumn]; }
                set { this[this.tabla.OBSERVACIONColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public DateTime ActoAdministrativoFecha
            {
                get { return (DateTime)this[this.tabla.ActoAdministrativoFechaColumn]; }
                set { this[this.tabla.ActoAdministrativoFechaColumn] = value; }
            }

            public string ActoAdministrativoNumero
            {
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            /// <summary>
            /// Estado follows the same rule: it is DBNull until assigned, and reading it while
            /// DBNull throws.
            /// </summary>
            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            /// <summary>
            /// Text counterpart of the decimal CodVacacionesSimuladas in the input table.
            /// </summary>
            public string VacacionesSimuladas
            {
                get { return (string)this[this.tabla.VacacionesSimuladasColumn]; }
                set { this[this.tabla.VacacionesSimuladasColumn] = value; }
            }

            /// <summary>
            /// Each null test below checks only for DBNull in its own column. Other columns of the
            /// same row are not affected.
            /// </summary>
            public bool IsVacacionesColectivasNull()
            {
                return this.IsNull(this.tabla.VacacionesColectivasColumn);
            }

            /// <summary>
            /// Writing DBNull here leaves the other twelve cells unchanged.
            /// </summary>
            public void SetVacacionesColectivasNull()
            {
                this[this.tabla.VacacionesColectivasColumn] = DBNull.Value;
            }

            public bool IsDiasCalendarioNull()
            {
                return this.IsNull(this.tabla.DiasCalendarioColumn);
            }

            public void SetDiasCalendarioNull()
            {
                this[this.tabla.DiasCalendarioColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            /// <summary>
            /// Use before reading FECHAFINAL when a row may lack an end date.
            /// </summary>
            public bool IsFECHAFINALNull()
            {
                return this.IsNull(this.tabla.FECHAFINALColumn);
            }

            public void SetFECHAFINALNull()
            {
                this[this.tabla.FECHAFINALColumn] = DBNull.Value;
            }

            public bool IsFECHARETORNONull()
            {
                return this.IsNull(this.tabla.FECHARETORNOColumn);
            }

            public void SetFECHARETORNONull()
            {
                this[this.tabla.FECHARETORNOColumn] = DBNull.Value;
            }

            /// <summary>
            /// Returns false when DIASHABILES holds 0. Only DBNull counts as null.
            /// </summary>
            public bool IsDIASHABILESNull()
            {
                return this.IsNull(this.tabla.DIASHABILESColumn);
            }

            public void SetDIASHABILESNull()
            {
                this[this.tabla.DIASHABILESColumn] = DBNull.Value;
            }

            public bool IsOBSERVACIONNull()
            {
                return this.IsNull(this.tabla.OBSERVACIONColumn);
            }

            /// <summary>
            /// Clearing OBSERVACION with DBNull differs from assigning an empty string: afterwards
            /// IsOBSERVACIONNull() is true and the getter throws.
            /// </summary>
            public void SetOBSERVACIONNull()
            {
                this[this.tabla.OBSERVACIONColumn] = DBNull.Value;
            }

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                this[this.tabla.CodActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoFechaNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoFechaColumn);
            }

            public void SetActoAdministrativoFechaNull()
            {
                this[this.tabla.ActoAdministrativoFechaColumn] = DBNull.Value;
            }

            public bool IsActoAdministrativoNumeroNull()
            {
                return this.IsNull(this.tabla.ActoAdministrativoNumeroColumn);
            }

            public void SetActoAdministrativoNumeroNull()
            {
                this[this.tabla.ActoAdministrativoNumeroColumn] = DBNull.Value;
            }

            /// <summary>
            /// Use before reading Estado on rows where it may not have been assigned.
            /// </summary>
            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            /// <summary>
            /// Last null test, matching the thirteenth column added in the constructor.
            /// </summary>
            public bool IsVacacionesSimuladasNull()
            {
                return this.IsNull(this.tabla.VacacionesSimuladasColumn);
            }

            /// <summary>
            /// On an attached row, this assignment marks the row Modified like any other cell
            /// change.
            /// </summary>
            public void SetVacacionesSimuladasNull()
            {
                this[this.tabla.VacacionesSimuladasColumn] = DBNull.Value;
            }
        }
    }
}

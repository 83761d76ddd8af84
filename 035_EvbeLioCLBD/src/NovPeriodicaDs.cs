/*
 * Defines a DataSet that holds two in-memory tables of typed rows: NovPeriodica_TCL with 21
 * columns and EmbargoNovPeriodica with 24, using decimal, string and DateTime values. The DataSet
 * constructor builds both tables and registers them in Tables, and its two properties return those
 * same instances. Each table class adds its columns in a fixed order and keeps one field per
 * column for its accessors. It also overrides the DataTable factory hooks so that NewRow, Clone
 * and row arrays produce its own row class. Each row class caches its owning table and reads and
 * writes cells through that table's column objects. Typed getters cast the stored value directly,
 * so callers check the matching IsXNull method before reading a column that may hold DBNull.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovPeriodicaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovPeriodicaDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and never reassigned, so the NovPeriodica_TCL property
        /// and Tables["NovPeriodica_TCL"] always refer to the same object.
        /// </summary>
        private NovPeriodica_TCLDataTable tablaNovPeriodica_TCL;
        /// <summary>
        /// Set the same way as the field above: built once in the constructor and never replaced,
        /// so the EmbargoNovPeriodica property and Tables["EmbargoNovPeriodica"] always refer to
        /// the same object.
        /// </summary>
        private EmbargoNovPeriodicaDataTable tablaEmbargoNovPeriodica;

        /// <summary>
        /// The order of the two Tables.Add calls fixes table positions: NovPeriodica_TCL is
        /// Tables[0] and EmbargoNovPeriodica is Tables[1]. Code that reads tables by index depends
        /// on keeping this order.
        /// </summary>
        public NovPeriodicaDs()
        {
            // DataSetName is the name DataSet XML methods such as GetXml and WriteXml use for the
            // root element, so renaming it changes that output.
            this.DataSetName = "NovPeriodicaDs";
            this.tablaNovPeriodica_TCL = new NovPeriodica_TCLDataTable();
            // Tables.Add ties the table to this DataSet. It throws if a table of the same name is
            // already present or if the table already belongs to another DataSet, so each DataSet
            // needs its own table instances.
            this.Tables.Add(this.tablaNovPeriodica_TCL);
            this.tablaEmbargoNovPeriodica = new EmbargoNovPeriodicaDataTable();
            // The second table has a different TableName, which lets both be added. Two tables
            // with the same name in one DataSet would make this call throw DuplicateNameException.
            this.Tables.Add(this.tablaEmbargoNovPeriodica);
        }

        /// <summary>
        /// Returns the live table, not a copy: rows added or changed through it are the rows this
        /// DataSet holds.
        /// </summary>
        public NovPeriodica_TCLDataTable NovPeriodica_TCL
        {
            get { return this.tablaNovPeriodica_TCL; }
        }

        /// <summary>
        /// Returns the live EmbargoNovPeriodica table built in the constructor, as the
        /// NovPeriodica_TCL property does for its table.
        /// </summary>
        public EmbargoNovPeriodicaDataTable EmbargoNovPeriodica
        {
            get { return this.tablaEmbargoNovPeriodica; }
        }

        [Serializable]
        public partial class NovPeriodica_TCLDataTable : TypedTableBase<NovPeriodica_TCLRow>
        {
            /// <summary>
            /// One field per column, filled by the constructor. The XColumn properties return these
            /// objects so row accessors can index cells by DataColumn rather than by a name lookup
            /// on every access.
            /// </summary>
            private DataColumn columnaSecuenciaNovPeriodica;
            private DataColumn columnaObs;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaFechaFin;
            private DataColumn columnaValor;
            private DataColumn columnaDetOrigen;
            private DataColumn columnaValorTotal;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaFechaRadicacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaEstado;
            private DataColumn columnaFechaCreacion;
            private DataColumn columnaOrigen;
            private DataColumn columnaIntervenido;
            private DataColumn columnaCodTerceroIntervencion;
            private DataColumn columnaCodigoProceso;
            private DataColumn columnaCODJUZGADO;
            private DataColumn columnaNUMERORADICADOTERMINACION;

            /// <summary>
            /// Adds 21 columns in a fixed order, which gives SecuenciaNovPeriodica ordinal 0 and
            /// NUMERORADICADOTERMINACION ordinal 20. Inserting or reordering a column shifts every
            /// later ordinal and the layout of ItemArray. No column gets AllowDBNull false, a
            /// DefaultValue or a key, so every cell of a new row starts as DBNull.
            /// </summary>
            public NovPeriodica_TCLDataTable()
            {
                // TableName is the key in the DataSet's Tables collection and the element name for
                // this table's rows in XML output.
                this.TableName = "NovPeriodica_TCL";
                // A DataColumn object can belong to only one table, which is why this table
                // creates its own columns even where EmbargoNovPeriodica has columns with the same
                // names and types.
                this.columnaSecuenciaNovPeriodica = new DataColumn("SecuenciaNovPeriodica", typeof(decimal));
                this.Columns.Add(this.columnaSecuenciaNovPeriodica);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                // DateTime columns here set no DateTimeMode, so they use the DataColumn default.
                // Values keep the Kind they were stored with unless that default is changed.
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaDetOrigen = new DataColumn("DetOrigen", typeof(decimal));
                this.Columns.Add(this.columnaDetOrigen);
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                this.columnaFechaRadicacion = new DataColumn("FechaRadicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRadicacion);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
                this.columnaOrigen = new DataColumn("Origen", typeof(decimal));
                this.Columns.Add(this.columnaOrigen);
                this.columnaIntervenido = new DataColumn("Intervenido", typeof(string));
                this.Columns.Add(this.columnaIntervenido);
                this.columnaCodTerceroIntervencion = new DataColumn("CodTerceroIntervencion", typeof(decimal));
                this.Columns.Add(this.columnaCodTerceroIntervencion);
                this.columnaCodigoProceso = new DataColumn("CodigoProceso", typeof(string));
                this.Columns.Add(this.columnaCodigoProceso);
                this.columnaCODJUZGADO = new DataColumn("CODJUZGADO", typeof(decimal));
                this.Columns.Add(this.columnaCODJUZGADO);
                // This is the last column added, at ordinal 20. A value array passed to Rows.Add
                // must list its values in this constructor's order, with at most 21 entries.
                this.columnaNUMERORADICADOTERMINACION = new DataColumn("NUMERORADICADOTERMINACION", typeof(string));
                this.Columns.Add(this.columnaNUMERORADICADOTERMINACION);
            }

            /// <summary>
            /// Deserialization constructor; it forwards the serialized state to the TypedTableBase
            /// constructor.
            /// </summary>
            protected NovPeriodica_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns the DataColumn created in the constructor. Each row property uses it as the
            /// cell index, and callers can use it the same way with DataRow methods such as IsNull
            /// or with Select expressions.
            /// </summary>
            public DataColumn SecuenciaNovPeriodicaColumn
            {
                get { return this.columnaSecuenciaNovPeriodica; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn DetOrigenColumn
            {
                get { return this.columnaDetOrigen; }
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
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

            public DataColumn FechaRadicacionColumn
            {
                get { return this.columnaFechaRadicacion; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
            }

            public DataColumn OrigenColumn
            {
                get { return this.columnaOrigen; }
            }

            public DataColumn IntervenidoColumn
            {
                get { return this.columnaIntervenido; }
            }

            public DataColumn CodTerceroIntervencionColumn
            {
                get { return this.columnaCodTerceroIntervencion; }
            }

            public DataColumn CodigoProcesoColumn
            {
                get { return this.columnaCodigoProceso; }
            }

            public DataColumn CODJUZGADOColumn
            {
                get { return this.columnaCODJUZGADO; }
            }

            public DataColumn NUMERORADICADOTERMINACIONColumn
            {
                get { return this.columnaNUMERORADICADOTERMINACION; }
            }

            /// <summary>
            /// Returns Rows.Count, which includes rows marked Deleted until AcceptChanges removes
            /// them. Reading a typed property of such a row throws DeletedRowInaccessibleException.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast is unchecked because a row can only be added to the table that created it,
            /// and NewRowFromBuilder makes this table create only NovPeriodica_TCLRow. An index
            /// outside 0 to Count minus 1 throws IndexOutOfRangeException from Rows.
            /// </summary>
            public NovPeriodica_TCLRow this[int index]
            {
                get { return (NovPeriodica_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row is detached: it has this table's columns but is not in Rows until
            /// AddNovPeriodica_TCLRow is called. All its cells hold DBNull, so reading a property
            /// such as Valor before setting it throws InvalidCastException.
            /// </summary>
            public NovPeriodica_TCLRow NewNovPeriodica_TCLRow()
            {
                return (NovPeriodica_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws ArgumentNullException for null and ArgumentException for a row
            /// already in this table or created by another table. Rows must therefore come from
            /// NewNovPeriodica_TCLRow on this same instance, and each can be added only once.
            /// </summary>
            public void AddNovPeriodica_TCLRow(NovPeriodica_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable calls this when it needs a new empty table object, for example in Clone
            /// and Copy. The result is then this typed class instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new NovPeriodica_TCLDataTable();
            }

            /// <summary>
            /// DataTable calls this for the rows it creates, such as through NewRow or Rows.Add
            /// with a value array, so those rows are NovPeriodica_TCLRow. The indexer and the row
            /// constructor's cast depend on this.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovPeriodica_TCLRow(builder);
            }

            /// <summary>
            /// DataTable uses this type when it builds row arrays, for example for Select. Those
            /// arrays can then be cast to NovPeriodica_TCLRow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(NovPeriodica_TCLRow);
            }
        }

        public partial class NovPeriodica_TCLRow : DataRow
        {
            /// <summary>
            /// Cached once so that every property can reach the column objects without casting
            /// Table again. It stays valid because a DataRow never changes the table it was created
            /// by.
            /// </summary>
            private NovPeriodica_TCLDataTable tabla;

            /// <summary>
            /// Internal, so code outside this assembly gets rows only through the table's row
            /// factory. The DataRowBuilder has already bound the row to its table when the cast
            /// runs.
            /// </summary>
            internal NovPeriodica_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovPeriodica_TCLDataTable)this.Table;
            }

            /// <summary>
            /// The getter unboxes the stored object. For a DBNull cell it throws
            /// InvalidCastException, so check IsSecuenciaNovPeriodicaNull first. The setter boxes
            /// the decimal, so it can never store a null.
            /// </summary>
            public decimal SecuenciaNovPeriodica
            {
                get { return (decimal)this[this.tabla.SecuenciaNovPeriodicaColumn]; }
                set { this[this.tabla.SecuenciaNovPeriodicaColumn] = value; }
            }

            /// <summary>
            /// A string column holding DBNull also fails the cast instead of returning null; use
            /// IsObsNull to tell an empty cell from an empty string.
            /// </summary>
            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            /// <summary>
            /// CodConcepto is typed as string, not as a number, so comparisons and sorting on it
            /// are textual: "10" sorts before "9".
            /// </summary>
            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            /// <summary>
            /// Same DBNull rule as the other getters: an unset FechaFin throws
            /// InvalidCastException, so test IsFechaFinNull before reading it.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            /// <summary>
            /// Decimal cells keep the scale they were stored with; storing 12.50m reads back as
            /// 12.50m.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal DetOrigen
            {
                get { return (decimal)this[this.tabla.DetOrigenColumn]; }
                set { this[this.tabla.DetOrigenColumn] = value; }
            }

            public decimal ValorTotal
            {
                get { return (decimal)this[this.tabla.ValorTotalColumn]; }
                set { this[this.tabla.ValorTotalColumn] = value; }
            }

            public decimal ValorAcumulado
            {
                get { return (decimal)this[this.tabla.ValorAcumuladoColumn]; }
                set { this[this.tabla.ValorAcumuladoColumn] = value; }
            }

            /// <summary>
            /// Despite the Cod prefix, this column is decimal, like DetOrigen and Origen. Assigning
            /// an int through this setter works because the int widens to decimal before boxing.
            /// </summary>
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
            /// FechaRadicacion follows the same pattern as the other DateTime columns: set a value
            /// or call SetFechaRadicacionNull; the getter never returns a default date for DBNull.
            /// </summary>
            public DateTime FechaRadicacion
            {
                get { return (DateTime)this[this.tabla.FechaRadicacionColumn]; }
                set { this[this.tabla.FechaRadicacionColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public DateTime FechaCreacion
            {
                get { return (DateTime)this[this.tabla.FechaCreacionColumn]; }
                set { this[this.tabla.FechaCreacionColumn] = value; }
            }

            /// <summary>
            /// Origen and DetOrigen are separate decimal columns; setting one leaves the other as
            /// it was.
            /// </summary>
            public decimal Origen
            {
                get { return (decimal)this[this.tabla.OrigenColumn]; }
                set { this[this.tabla.OrigenColumn] = value; }
            }

            public string Intervenido
            {
                get { return (string)this[this.tabla.IntervenidoColumn]; }
                set { this[this.tabla.IntervenidoColumn] = value; }
            }

            /// <summary>
            /// The setter writes through the DataRow indexer. On a row already in the table, this
            /// raises the table's ColumnChanging and ColumnChanged events and marks the row
            /// Modified.
            /// </summary>
            public decimal CodTerceroIntervencion
            {
                get { return (decimal)this[this.tabla.CodTerceroIntervencionColumn]; }
                set { this[this.tabla.CodTerceroIntervencionColumn] = value; }
            }

            public string CodigoProceso
            {
                get { return (string)this[this.tabla.CodigoProcesoColumn]; }
                set { this[this.tabla.CodigoProcesoColumn] = value; }
            }

            /// <summary>
            /// The property name matches the column name exactly, including its upper case, as it
            /// does for NUMERORADICADOTERMINACION below.
            /// </summary>
            public decimal CODJUZGADO
            {
                get { return (decimal)this[this.tabla.CODJUZGADOColumn]; }
                set { this[this.tabla.CODJUZGADOColumn] = value; }
            }

            /// <summary>
            /// Last column accessor of this row class; it reads ordinal 20 through the cached
            /// column object.
            /// </summary>
            public string NUMERORADICADOTERMINACION
            {
                get { return (string)this[this.tabla.NUMERORADICADOTERMINACIONColumn]; }
                set { this[this.tabla.NUMERORADICADOTERMINACIONColumn] = value; }
            }

            /// <summary>
            /// Uses DataRow.IsNull, which is true only for DBNull. A row whose
            /// SecuenciaNovPeriodica was set to 0m returns false, so zero and unset stay
            /// distinguishable.
            /// </summary>
            public bool IsSecuenciaNovPeriodicaNull()
            {
                return this.IsNull(this.tabla.SecuenciaNovPeriodicaColumn);
            }

            /// <summary>
            /// Needed because the decimal setter cannot take null. After this call
            /// IsSecuenciaNovPeriodicaNull returns true and the getter throws again until a value
            /// is set.
            /// </summary>
            public void SetSecuenciaNovPeriodicaNull()
            {
                this[this.tabla.SecuenciaNovPeriodicaColumn] = DBNull.Value;
            }

            /// <summary>
            /// An Obs set to "" is not null here; only DBNull counts.
            /// </summary>
            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            /// <summary>
            /// Use this before reading Valor. For example, a row from NewNovPeriodica_TCLRow
            /// returns true until Valor is assigned.
            /// </summary>
            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsDetOrigenNull()
            {
                return this.IsNull(this.tabla.DetOrigenColumn);
            }

            public void SetDetOrigenNull()
            {
                this[this.tabla.DetOrigenColumn] = DBNull.Value;
            }

            public bool IsValorTotalNull()
            {
                return this.IsNull(this.tabla.ValorTotalColumn);
            }

            public void SetValorTotalNull()
            {
                this[this.tabla.ValorTotalColumn] = DBNull.Value;
            }

            public bool IsValorAcumuladoNull()
            {
                return this.IsNull(this.tabla.ValorAcumuladoColumn);
            }

            /// <summary>
            /// Clears ValorAcumulado by storing DBNull.Value, the only way to empty a decimal cell
            /// through this class.
            /// </summary>
            public void SetValorAcumuladoNull()
            {
                this[this.tabla.ValorAcumuladoColumn] = DBNull.Value;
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

            public bool IsFechaRadicacionNull()
            {
                return this.IsNull(this.tabla.FechaRadicacionColumn);
            }

            public void SetFechaRadicacionNull()
            {
                this[this.tabla.FechaRadicacionColumn] = DBNull.Value;
            }

            /// <summary>
            /// Checks the FechaIni cell for DBNull; a stored DateTime.MinValue is a value, not
            /// null.
            /// </summary>
            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsFechaCreacionNull()
            {
                return this.IsNull(this.tabla.FechaCreacionColumn);
            }

            public void SetFechaCreacionNull()
            {
                this[this.tabla.FechaCreacionColumn] = DBNull.Value;
            }

            public bool IsOrigenNull()
            {
                return this.IsNull(this.tabla.OrigenColumn);
            }

            public void SetOrigenNull()
            {
                this[this.tabla.OrigenColumn] = DBNull.Value;
            }

            /// <summary>
            /// Checks only for DBNull; an Intervenido holding an empty string returns false.
            /// </summary>
            public bool IsIntervenidoNull()
            {
                return this.IsNull(this.tabla.IntervenidoColumn);
            }

            public void SetIntervenidoNull()
            {
                this[this.tabla.IntervenidoColumn] = DBNull.Value;
            }

            public bool IsCodTerceroIntervencionNull()
            {
                return this.IsNull(this.tabla.CodTerceroIntervencionColumn);
            }

            public void SetCodTerceroIntervencionNull()
            {
                this[this.tabla.CodTerceroIntervencionColumn] = DBNull.Value;
            }

            public bool IsCodigoProcesoNull()
            {
                return this.IsNull(this.tabla.CodigoProcesoColumn);
            }

            public void SetCodigoProcesoNull()
            {
                this[this.tabla.CodigoProcesoColumn] = DBNull.Value;
            }

            public bool IsCODJUZGADONull()
            {
                return this.IsNull(this.tabla.CODJUZGADOColumn);
            }

            public void SetCODJUZGADONull()
            {
                this[this.tabla.CODJUZGADOColumn] = DBNull.Value;
            }

            /// <summary>
            /// Last of the null checks for this row class, for ordinal 20.
            /// </summary>
            public bool IsNUMERORADICADOTERMINACIONNull()
            {
                return this.IsNull(this.tabla.NUMERORADICADOTERMINACIONColumn);
            }

            /// <summary>
            /// Stores DBNull.Value in NUMERORADICADOTERMINACION; afterwards
            /// IsNUMERORADICADOTERMINACIONNull returns true.
            /// </summary>
            public void SetNUMERORADICADOTERMINACIONNull()
            {
                this[this.tabla.NUMERORADICADOTERMINACIONColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class EmbargoNovPeriodicaDataTable : TypedTableBase<EmbargoNovPeriodicaRow>
        {
            /// <summary>
            /// 24 columns. Thirteen of them share name and type with NovPeriodica_TCL, but they are
            /// separate DataColumn objects. The DataSet constructor adds no relation between the
            /// two tables, so moving values between them is done column by column.
            /// </summary>
            private DataColumn columnaValorTipoIncremento;
            private DataColumn columnaValorNovedadIncremento;
            private DataColumn columnaValorIncremento;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaDetOrigen;
            private DataColumn columnaCodIncremento;
            private DataColumn columnaCodIncrementoTipo;
            private DataColumn columnaIncremento;
            private DataColumn columnaValor;
            private DataColumn columnaValorBaseIncremento;
            private DataColumn columnaEstado;
            private DataColumn columnaTipoValorIncremento;
            private DataColumn columnaFechaInicialIncremento;
            private DataColumn columnaFechaFinalIncremento;
            private DataColumn columnaObs;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaFechaIni;
            private DataColumn columnaSecuenciaNovPeriodica;
            private DataColumn columnaOrigen;
            private DataColumn columnaValorTotal;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;

            /// <summary>
            /// Adds columns in a different order from NovPeriodica_TCL. SecuenciaNovPeriodica is
            /// ordinal 17 here but 0 there, so a NovPeriodica_TCL row's ItemArray cannot be passed
            /// to this table's Rows.Add: its first value would land in ValorTipoIncremento.
            /// </summary>
            public EmbargoNovPeriodicaDataTable()
            {
                // Must stay different from "NovPeriodica_TCL" so that both tables can be added to
                // the same DataSet.
                this.TableName = "EmbargoNovPeriodica";
                // ValorTipoIncremento is a string column, unlike ValorIncremento and
                // ValorNovedadIncremento below, which are decimal.
                this.columnaValorTipoIncremento = new DataColumn("ValorTipoIncremento", typeof(string));
                this.Columns.Add(this.columnaValorTipoIncremento);
                this.columnaValorNovedadIncremento = new DataColumn("ValorNovedadIncremento", typeof(decimal));
                this.Columns.Add(this.columnaValorNovedadIncremento);
                this.columnaValorIncremento = new DataColumn("ValorIncremento", typeof(decimal));
                this.Columns.Add(this.columnaValorIncremento);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaDetOrigen = new DataColumn("DetOrigen", typeof(decimal));
                this.Columns.Add(this.columnaDetOrigen);
                this.columnaCodIncremento = new DataColumn("CodIncremento", typeof(decimal));
                this.Columns.Add(this.columnaCodIncremento);
                this.columnaCodIncrementoTipo = new DataColumn("CodIncrementoTipo", typeof(decimal));
                this.Columns.Add(this.columnaCodIncrementoTipo);
                this.columnaIncremento = new DataColumn("Incremento", typeof(string));
                this.Columns.Add(this.columnaIncremento);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaValorBaseIncremento = new DataColumn("ValorBaseIncremento", typeof(decimal));
                this.Columns.Add(this.columnaValorBaseIncremento);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                // TipoValorIncremento is a separate string column from ValorTipoIncremento at
                // ordinal 0, even though the names use the same words.
                this.columnaTipoValorIncremento = new DataColumn("TipoValorIncremento", typeof(string));
                this.Columns.Add(this.columnaTipoValorIncremento);
                // FechaInicialIncremento and FechaFinalIncremento are independent DateTime
                // columns; nothing here checks that one comes before the other.
                this.columnaFechaInicialIncremento = new DataColumn("FechaInicialIncremento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaInicialIncremento);
                this.columnaFechaFinalIncremento = new DataColumn("FechaFinalIncremento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFinalIncremento);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaSecuenciaNovPeriodica = new DataColumn("SecuenciaNovPeriodica", typeof(decimal));
                this.Columns.Add(this.columnaSecuenciaNovPeriodica);
                this.columnaOrigen = new DataColumn("Origen", typeof(decimal));
                this.Columns.Add(this.columnaOrigen);
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                // Last column, at ordinal 23; a value array for this table holds at most 24
                // entries in this constructor's order.
                this.Columns.Add(this.columnaActoAdministrativoNumero);
            }

            /// <summary>
            /// Deserialization constructor; like NovPeriodica_TCL's, it forwards to the
            /// TypedTableBase constructor.
            /// </summary>
            protected EmbargoNovPeriodicaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns the column object built in the constructor; the row class indexes cells with
            /// these objects.
            /// </summary>
            public DataColumn ValorTipoIncrementoColumn
            {
                get { return this.columnaValorTipoIncremento; }
            }

            public DataColumn ValorNovedadIncrementoColumn
            {
                get { return this.columnaValorNovedadIncremento; }
            }

            public DataColumn ValorIncrementoColumn
            {
                get { return this.columnaValorIncremento; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            /// <summary>
            /// This is a distinct DataColumn from NovPeriodica_TCL's DetOrigenColumn. Using the
            /// other table's column to index a row of this table throws ArgumentException.
            /// </summary>
            public DataColumn DetOrigenColumn
            {
                get { return this.columnaDetOrigen; }
            }

            public DataColumn CodIncrementoColumn
            {
                get { return this.columnaCodIncremento; }
            }

            public DataColumn CodIncrementoTipoColumn
            {
                get { return this.columnaCodIncrementoTipo; }
            }

            public DataColumn IncrementoColumn
            {
                get { return this.columnaIncremento; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn ValorBaseIncrementoColumn
            {
                get { return this.columnaValorBaseIncremento; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn TipoValorIncrementoColumn
            {
                get { return this.columnaTipoValorIncremento; }
            }

            public DataColumn FechaInicialIncrementoColumn
            {
                get { return this.columnaFechaInicialIncremento; }
            }

            public DataColumn FechaFinalIncrementoColumn
            {
                get { return this.columnaFechaFinalIncremento; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn SecuenciaNovPeriodicaColumn
            {
                get { return this.columnaSecuenciaNovPeriodica; }
            }

            public DataColumn OrigenColumn
            {
                get { return this.columnaOrigen; }
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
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

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges, as in NovPeriodica_TCL.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because this table creates only EmbargoNovPeriodicaRow objects. An
            /// index of Count or more throws IndexOutOfRangeException.
            /// </summary>
            public EmbargoNovPeriodicaRow this[int index]
            {
                get { return (EmbargoNovPeriodicaRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached and every cell is DBNull. For example, reading
            /// NumVinculacion before assigning it throws InvalidCastException.
            /// </summary>
            public EmbargoNovPeriodicaRow NewEmbargoNovPeriodicaRow()
            {
                return (EmbargoNovPeriodicaRow)this.NewRow();
            }

            /// <summary>
            /// Throws for null, for a row already added, or for a row created by another table,
            /// including a NovPeriodica_TCL row.
            /// </summary>
            public void AddEmbargoNovPeriodicaRow(EmbargoNovPeriodicaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Gives Clone and Copy a new empty EmbargoNovPeriodicaDataTable instead of a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new EmbargoNovPeriodicaDataTable();
            }

            /// <summary>
            /// Makes the rows this table creates EmbargoNovPeriodicaRow, which the indexer and the
            /// row constructor's cast rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EmbargoNovPeriodicaRow(builder);
            }

            /// <summary>
            /// Lets row arrays such as Select results be created with this row type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(EmbargoNovPeriodicaRow);
            }
        }

        public partial class EmbargoNovPeriodicaRow : DataRow
        {
            /// <summary>
            /// Cached in the constructor; the row keeps this table for its whole life.
            /// </summary>
            private EmbargoNovPeriodicaDataTable tabla;

            /// <summary>
            /// Only this table's row factory can call this constructor from outside the assembly,
            /// so the cast to EmbargoNovPeriodicaDataTable matches the table that created the row.
            /// </summary>
            internal EmbargoNovPeriodicaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (EmbargoNovPeriodicaDataTable)this.Table;
            }

            /// <summary>
            /// Reading a DBNull cell through the string cast throws InvalidCastException; check
            /// IsValorTipoIncrementoNull first.
            /// </summary>
            public string ValorTipoIncremento
            {
                get { return (string)this[this.tabla.ValorTipoIncrementoColumn]; }
                set { this[this.tabla.ValorTipoIncrementoColumn] = value; }
            }

            /// <summary>
            /// The decimal getter unboxes the stored value, so a DBNull cell throws; the setter
            /// cannot store null, and SetValorNovedadIncrementoNull exists for that.
            /// </summary>
            public decimal ValorNovedadIncremento
            {
                get { return (decimal)this[this.tabla.ValorNovedadIncrementoColumn]; }
                set { this[this.tabla.ValorNovedadIncrementoColumn] = value; }
            }

            public decimal ValorIncremento
            {
                get { return (decimal)this[this.tabla.ValorIncrementoColumn]; }
                set { this[this.tabla.ValorIncrementoColumn] = value; }
            }

            /// <summary>
            /// NumVinculacion is decimal, so whole numbers such as 1001 are stored as 1001m and
            /// read back as a decimal.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal DetOrigen
            {
                get { return (decimal)this[this.tabla.DetOrigenColumn]; }
                set { this[this.tabla.DetOrigenColumn] = value; }
            }

            public decimal CodIncremento
            {
                get { return (decimal)this[this.tabla.CodIncrementoColumn]; }
                set { this[this.tabla.CodIncrementoColumn] = value; }
            }

            public decimal CodIncrementoTipo
            {
                get { return (decimal)this[this.tabla.CodIncrementoTipoColumn]; }
                set { this[this.tabla.CodIncrementoTipoColumn] = value; }
            }

            /// <summary>
            /// Incremento is a string column, while CodIncremento and CodIncrementoTipo are
            /// decimal.
            /// </summary>
            public string Incremento
            {
                get { return (string)this[this.tabla.IncrementoColumn]; }
                set { this[this.tabla.IncrementoColumn] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal ValorBaseIncremento
            {
                get { return (decimal)this[this.tabla.ValorBaseIncrementoColumn]; }
                set { this[this.tabla.ValorBaseIncrementoColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string TipoValorIncremento
            {
                get { return (string)this[this.tabla.TipoValorIncrementoColumn]; }
                set { this[this.tabla.TipoValorIncrementoColumn] = value; }
            }

            /// <summary>
            /// An unset FechaInicialIncremento throws on read; IsFechaInicialIncrementoNull tells
            /// whether a date was given.
            /// </summary>
            public DateTime FechaInicialIncremento
            {
                get { return (DateTime)this[this.tabla.FechaInicialIncrementoColumn]; }
                set { this[this.tabla.FechaInicialIncrementoColumn] = value; }
            }

            public DateTime FechaFinalIncremento
            {
                get { return (DateTime)this[this.tabla.FechaFinalIncrementoColumn]; }
                set { this[this.tabla.FechaFinalIncrementoColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            /// <summary>
            /// Same name and type as NovPeriodica_TCL's SecuenciaNovPeriodica, so a value read from
            /// one row can be assigned here directly.
            /// </summary>
            public decimal SecuenciaNovPeriodica
            {
                get { return (decimal)this[this.tabla.SecuenciaNovPeriodicaColumn]; }
                set { this[this.tabla.SecuenciaNovPeriodicaColumn] = value; }
            }

            public decimal Origen
            {
                get { return (decimal)this[this.tabla.OrigenColumn]; }
                set { this[this.tabla.OrigenColumn] = value; }
            }

            public decimal ValorTotal
            {
                get { return (decimal)this[this.tabla.ValorTotalColumn]; }
                set { this[this.tabla.ValorTotalColumn] = value; }
            }

            public decimal ValorAcumulado
            {
                get { return (decimal)this[this.tabla.ValorAcumuladoColumn]; }
                set { this[this.tabla.ValorAcumuladoColumn] = value; }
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

            /// <summary>
            /// Last typed accessor of this row class, for ordinal 23.
            /// </summary>
            public string ActoAdministrativoNumero
            {
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            /// <summary>
            /// True only for DBNull; an empty string is a value.
            /// </summary>
            public bool IsValorTipoIncrementoNull()
            {
                return this.IsNull(this.tabla.ValorTipoIncrementoColumn);
            }

            public void SetValorTipoIncrementoNull()
            {
                this[this.tabla.ValorTipoIncrementoColumn] = DBNull.Value;
            }

            /// <summary>
            /// A ValorNovedadIncremento of 0m returns false here; only DBNull counts as null.
            /// </summary>
            public bool IsValorNovedadIncrementoNull()
            {
                return this.IsNull(this.tabla.ValorNovedadIncrementoColumn);
            }

            public void SetValorNovedadIncrementoNull()
            {
                this[this.tabla.ValorNovedadIncrementoColumn] = DBNull.Value;
            }

            public bool IsValorIncrementoNull()
            {
                return this.IsNull(this.tabla.ValorIncrementoColumn);
            }

            public void SetValorIncrementoNull()
            {
                this[this.tabla.ValorIncrementoColumn] = DBNull.Value;
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsDetOrigenNull()
            {
                return this.IsNull(this.tabla.DetOrigenColumn);
            }

            public void SetDetOrigenNull()
            {
                this[this.tabla.DetOrigenColumn] = DBNull.Value;
            }

            public bool IsCodIncrementoNull()
            {
                return this.IsNull(this.tabla.CodIncrementoColumn);
            }

            /// <summary>
            /// Stores DBNull.Value; after this, IsCodIncrementoNull returns true and the
            /// CodIncremento getter throws until a value is set.
            /// </summary>
            public void SetCodIncrementoNull()
            {
                this[this.tabla.CodIncrementoColumn] = DBNull.Value;
            }

            public bool IsCodIncrementoTipoNull()
            {
                return this.IsNull(this.tabla.CodIncrementoTipoColumn);
            }

            public void SetCodIncrementoTipoNull()
            {
                this[this.tabla.CodIncrementoTipoColumn] = DBNull.Value;
            }

            public bool IsIncrementoNull()
            {
                return this.IsNull(this.tabla.IncrementoColumn);
            }

            public void SetIncrementoNull()
            {
                this[this.tabla.IncrementoColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsValorBaseIncrementoNull()
            {
                return this.IsNull(this.tabla.ValorBaseIncrementoColumn);
            }

            public void SetValorBaseIncrementoNull()
            {
                this[this.tabla.ValorBaseIncrementoColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsTipoValorIncrementoNull()
            {
                return this.IsNull(this.tabla.TipoValorIncrementoColumn);
            }

            public void SetTipoValorIncrementoNull()
            {
                this[this.tabla.TipoValorIncrementoColumn] = DBNull.Value;
            }

            /// <summary>
            /// Checks the cell for DBNull; a stored DateTime.MinValue returns false.
            /// </summary>
            public bool IsFechaInicialIncrementoNull()
            {
                return this.IsNull(this.tabla.FechaInicialIncrementoColumn);
            }

            public void SetFechaInicialIncrementoNull()
            {
                this[this.tabla.FechaInicialIncrementoColumn] = DBNull.Value;
            }

            public bool IsFechaFinalIncrementoNull()
            {
                return this.IsNull(this.tabla.FechaFinalIncrementoColumn);
            }

            public void SetFechaFinalIncrementoNull()
            {
                this[this.tabla.FechaFinalIncrementoColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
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
            /// Mirrors NovPeriodica_TCL's check of the same name, but against this table's own
            /// column.
            /// </summary>
            public bool IsSecuenciaNovPeriodicaNull()
            {
                return this.IsNull(this.tabla.SecuenciaNovPeriodicaColumn);
            }

            public void SetSecuenciaNovPeriodicaNull()
            {
                this[this.tabla.SecuenciaNovPeriodicaColumn] = DBNull.Value;
            }

            public bool IsOrigenNull()
            {
                return this.IsNull(this.tabla.OrigenColumn);
            }

            public void SetOrigenNull()
            {
                this[this.tabla.OrigenColumn] = DBNull.Value;
            }

            public bool IsValorTotalNull()
            {
                return this.IsNull(this.tabla.ValorTotalColumn);
            }

            public void SetValorTotalNull()
            {
                this[this.tabla.ValorTotalColumn] = DBNull.Value;
            }

            public bool IsValorAcumuladoNull()
            {
                return this.IsNull(this.tabla.ValorAcumuladoColumn);
            }

            public void SetValorAcumuladoNull()
            {
                this[this.tabla.ValorAcumuladoColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            /// <summary>
            /// Clears CodActoAdministrativo, which the decimal setter cannot do by itself.
            /// </summary>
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

            /// <summary>
            /// Stores DBNull.Value in the last column; afterwards IsActoAdministrativoNumeroNull
            /// returns true.
            /// </summary>
            public void SetActoAdministrativoNumeroNull()
            {
                this[this.tabla.ActoAdministrativoNumeroColumn] = DBNull.Value;
            }
        }
    }
}

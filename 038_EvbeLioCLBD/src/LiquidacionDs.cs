/*
 * Typed DataSet of thirty-six tables. Each nested table class creates its columns in its
 * constructor and keeps most of them in private fields. Its row class caches the owning table on
 * construction and reads or writes each cell through those column objects, or by column name for
 * columns added without a field. Getters cast the cell and throw on DBNull, so callers test the
 * matching Is...Null method first. Two tables, NovOcasional and NovPeriodica, are keyed by
 * CodConcepto and offer a FindByCodConcepto lookup. Nine tables define no columns, and their rows
 * are reached only through the DataRow indexer.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado LiquidacionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class LiquidacionDs : DataSet
    {
        /// <summary>
        /// One field per table, thirty-six in all. Each table property below returns its field
        /// directly, so every caller works on the same instance and sees rows added by any other.
        /// </summary>
        private VacacionesDerechoDataTable tableVacacionesDerecho;
        private VacacionesPendientesDataTable tableVacacionesPendientes;
        private VacacionesHistoricasDataTable tableVacacionesHistoricas;
        private AusenciasDataTable tableAusencias;
        private CalendarioDataTable tableCalendario;
        private InformacionNominaDataTable tableInformacionNomina;
        private NovOcasionalDataTable tableNovOcasional;
        private LiqHistoricaDataTable tableLiqHistorica;
        private RetroActivoListaDataTable tableRetroActivoLista;
        private ReliquidacionListaDataTable tableReliquidacionLista;
        private LiqFraccionDataTable tableLiqFraccion;
        private ProcesoLiquidacionDataTable tableProcesoLiquidacion;
        private ProcesoLiquidacionDetDataTable tableProcesoLiquidacionDet;
        private VinculacionDataTable tableVinculacion;
        private PensionadoDataTable tablePensionado;
        private VinculacionListaDataTable tableVinculacionLista;
        private LiquidacionMensajeDataTable tableLiquidacionMensaje;
        private VinculacionDetDataTable tableVinculacionDet;
        private ContratoDataTable tableContrato;
        private VacacionesTomarDataTable tableVacacionesTomar;
        private CargoListaDataTable tableCargoLista;
        private SentenciaDataTable tableSentencia;
        private ProcesoAdicionalDataTable tableProcesoAdicional;
        private MultiPeriodoListaDataTable tableMultiPeriodoLista;
        private PeriodosDataTable tablePeriodos;
        private NovPeriodicaDias30DataTable tableNovPeriodicaDias30;
        private ConceptoPagoBeneficioDataTable tableConceptoPagoBeneficio;
        private VacacionesAplazadasDerDataTable tableVacacionesAplazadasDer;
        private VacacionesInterrumpidasDerDataTable tableVacacionesInterrumpidasDer;
        private NovPeriodicaValoresDataTable tableNovPeriodicaValores;
        private LiquidacionDataTable tableLiquidacion;
        private ColeccionConceptoDataTable tableColeccionConcepto;
        private NovReajusteDataTable tableNovReajuste;
        private NovPeriodicaDataTable tableNovPeriodica;
        private ProcesoLiquidacionValoresDataTable tableProcesoLiquidacionValores;
        private FechasDataTable tableFechas;
        /// <summary>
        /// Holds IncludeSchema, the SchemaSerializationMode value under which the table and column
        /// definitions travel together with the data.
        /// </summary>
        private SchemaSerializationMode _schemaSerializationMode = SchemaSerializationMode.IncludeSchema;

        public LiquidacionDs()
        {
            // InitClass runs between BeginInit and EndInit, the ISupportInitialize pair that
            // DataSet implements, so the set counts as initializing until EndInit returns.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// Table properties hand back the stored field without creating anything; the result is
        /// whatever instance the field holds at the time of the call.
        /// </summary>
        public VacacionesDerechoDataTable VacacionesDerecho
        {
            get { return this.tableVacacionesDerecho; }
        }

        public VacacionesPendientesDataTable VacacionesPendientes
        {
            get { return this.tableVacacionesPendientes; }
        }

        public VacacionesHistoricasDataTable VacacionesHistoricas
        {
            get { return this.tableVacacionesHistoricas; }
        }

        public AusenciasDataTable Ausencias
        {
            get { return this.tableAusencias; }
        }

        public CalendarioDataTable Calendario
        {
            get { return this.tableCalendario; }
        }

        public InformacionNominaDataTable InformacionNomina
        {
            get { return this.tableInformacionNomina; }
        }

        public NovOcasionalDataTable NovOcasional
        {
            get { return this.tableNovOcasional; }
        }

        public LiqHistoricaDataTable LiqHistorica
        {
            get { return this.tableLiqHistorica; }
        }

        public RetroActivoListaDataTable RetroActivoLista
        {
            get { return this.tableRetroActivoLista; }
        }

        public ReliquidacionListaDataTable ReliquidacionLista
        {
            get { return this.tableReliquidacionLista; }
        }

        public LiqFraccionDataTable LiqFraccion
        {
            get { return this.tableLiqFraccion; }
        }

        /// <summary>
        /// Returned like the rest. This table's class defines no columns, so its rows are read only
        /// by column name through the DataRow indexer.
        /// </summary>
        public ProcesoLiquidacionDataTable ProcesoLiquidacion
        {
            get { return this.tableProcesoLiquidacion; }
        }

        public ProcesoLiquidacionDetDataTable ProcesoLiquidacionDet
        {
            get { return this.tableProcesoLiquidacionDet; }
        }

        public VinculacionDataTable Vinculacion
        {
            get { return this.tableVinculacion; }
        }

        public VinculacionListaDataTable VinculacionLista
        {
            get { return this.tableVinculacionLista; }
        }

        public LiquidacionMensajeDataTable LiquidacionMensaje
        {
            get { return this.tableLiquidacionMensaje; }
        }

        public VinculacionDetDataTable VinculacionDet
        {
            get { return this.tableVinculacionDet; }
        }

        public ContratoDataTable Contrato
        {
            get { return this.tableContrato; }
        }

        public VacacionesTomarDataTable VacacionesTomar
        {
            get { return this.tableVacacionesTomar; }
        }

        public CargoListaDataTable CargoLista
        {
            get { return this.tableCargoLista; }
        }

        public SentenciaDataTable Sentencia
        {
            get { return this.tableSentencia; }
        }

        public ProcesoAdicionalDataTable ProcesoAdicional
        {
            get { return this.tableProcesoAdicional; }
        }

        public MultiPeriodoListaDataTable MultiPeriodoLista
        {
            get { return this.tableMultiPeriodoLista; }
        }

        public PeriodosDataTable Periodos
        {
            get { return this.tablePeriodos; }
        }

        public NovPeriodicaDias30DataTable NovPeriodicaDias30
        {
            get { return this.tableNovPeriodicaDias30; }
        }

        public ConceptoPagoBeneficioDataTable ConceptoPagoBeneficio
        {
            get { return this.tableConceptoPagoBeneficio; }
        }

        public VacacionesAplazadasDerDataTable VacacionesAplazadasDer
        {
            get { return this.tableVacacionesAplazadasDer; }
        }

        public VacacionesInterrumpidasDerDataTable VacacionesInterrumpidasDer
        {
            get { return this.tableVacacionesInterrumpidasDer; }
        }

        public NovPeriodicaValoresDataTable NovPeriodicaValores
        {
            get { return this.tableNovPeriodicaValores; }
        }

        public LiquidacionDataTable Liquidacion
        {
            get { return this.tableLiquidacion; }
        }

        public ColeccionConceptoDataTable ColeccionConcepto
        {
            get { return this.tableColeccionConcepto; }
        }

        public NovReajusteDataTable NovReajuste
        {
            get { return this.tableNovReajuste; }
        }

        public NovPeriodicaDataTable NovPeriodica
        {
            get { return this.tableNovPeriodica; }
        }

        public ProcesoLiquidacionValoresDataTable ProcesoLiquidacionValores
        {
            get { return this.tableProcesoLiquidacionValores; }
        }

        public FechasDataTable Fechas
        {
            get { return this.tableFechas; }
        }

        [Serializable]
        public partial class VacacionesDerechoDataTable : TypedTableBase<VacacionesDerechoRow>
        {
            /// <summary>
            /// The column fields are created in the constructor and rebound by name in InitVars.
            /// Row accessors use these fields rather than names, so a field left null makes its
            /// accessor throw ArgumentNullException.
            /// </summary>
            private DataColumn columnaFechaFin;
            private DataColumn columnaAcumuladoDiasL;
            private DataColumn columnaEstado;
            private DataColumn columnaFechaIni;
            private DataColumn columnaPeriodo;
            private DataColumn columnaDias;
            private DataColumn columnaCodNomina;
            private DataColumn columnaDiasTipo;

            /// <summary>
            /// Builds the eight columns in a fixed order: FechaFin, AcumuladoDiasL, Estado,
            /// FechaIni, Periodo, Dias, CodNomina, DiasTipo. ItemArray and positional access follow
            /// this order, so FechaFin is index 0 and DiasTipo index 7.
            /// </summary>
            public VacacionesDerechoDataTable()
            {
                this.TableName = "VacacionesDerecho";
                // No column sets a DefaultValue or forbids DBNull, so every cell of a new row
                // starts as DBNull and any of them may stay empty after the row is added.
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaAcumuladoDiasL = new DataColumn("AcumuladoDiasL", typeof(decimal));
                this.Columns.Add(this.columnaAcumuladoDiasL);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaPeriodo = new DataColumn("Periodo", typeof(decimal));
                this.Columns.Add(this.columnaPeriodo);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
                this.columnaCodNomina = new DataColumn("CodNomina", typeof(string));
                this.Columns.Add(this.columnaCodNomina);
                this.columnaDiasTipo = new DataColumn("DiasTipo", typeof(string));
                this.Columns.Add(this.columnaDiasTipo);
            }

            /// <summary>
            /// Takes only the name from the given table. No columns or rows are copied, so the new
            /// table starts empty until columns are added and InitVars rebinds the fields.
            /// </summary>
            internal VacacionesDerechoDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds each field by name through the Columns indexer, which returns null for a
            /// name the table does not hold; that field then stays null.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaFin = base.Columns["FechaFin"];
                this.columnaAcumuladoDiasL = base.Columns["AcumuladoDiasL"];
                this.columnaEstado = base.Columns["Estado"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaPeriodo = base.Columns["Periodo"];
                this.columnaDias = base.Columns["Dias"];
                this.columnaCodNomina = base.Columns["CodNomina"];
                this.columnaDiasTipo = base.Columns["DiasTipo"];
            }

            /// <summary>
            /// Deserialization constructor: the base restores the table name, columns and rows from
            /// info. The column fields are assigned only by the public constructor or by InitVars.
            /// </summary>
            protected VacacionesDerechoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Column accessors hand out the live DataColumn, usable in Select and Compute
            /// expressions or for sorting a DataView. Changing its DataType once the table holds
            /// data throws ArgumentException.
            /// </summary>
            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn AcumuladoDiasLColumn
            {
                get { return this.columnaAcumuladoDiasL; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn PeriodoColumn
            {
                get { return this.columnaPeriodo; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            public DataColumn CodNominaColumn
            {
                get { return this.columnaCodNomina; }
            }

            public DataColumn DiasTipoColumn
            {
                get { return this.columnaDiasTipo; }
            }

            /// <summary>
            /// Same number as Rows.Count, including rows marked Deleted that AcceptChanges has not
            /// yet removed.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Zero-based index into Rows in insertion order; an index outside 0 to Count-1 throws.
            /// A Deleted row is returned too, and its typed getters then throw
            /// DeletedRowInaccessibleException.
            /// </summary>
            public VacacionesDerechoRow this[int index]
            {
                get { return (VacacionesDerechoRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, which is why the cast to VacacionesDerechoRow
            /// holds. The row stays Detached and is not counted until it is added.
            /// </summary>
            public VacacionesDerechoRow NewVacacionesDerechoRow()
            {
                return (VacacionesDerechoRow)this.NewRow();
            }

            /// <summary>
            /// Appending a row that is already attached, or one created by another table, throws
            /// ArgumentException. A row added here gets RowState Added until AcceptChanges.
            /// </summary>
            public void AddVacacionesDerechoRow(VacacionesDerechoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable.Clone and Copy call this, so copies stay VacacionesDerechoDataTable with
            /// typed rows instead of becoming a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VacacionesDerechoDataTable();
            }

            /// <summary>
            /// Every row this table creates, including those made while loading or importing,
            /// passes through here, so each row of the table is a VacacionesDerechoRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesDerechoRow(builder);
            }

            /// <summary>
            /// DataTable uses this type when it builds row arrays, so the results of Select can be
            /// cast to VacacionesDerechoRow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VacacionesDerechoRow);
            }
        }

        public partial class VacacionesDerechoRow : DataRow
        {
            /// <summary>
            /// Set once in the constructor so each accessor reaches its DataColumn through a field
            /// instead of a name lookup.
            /// </summary>
            private VacacionesDerechoDataTable tabla;

            internal VacacionesDerechoRow(DataRowBuilder rb) : base(rb)
            {
                // The builder ties the row to the table that requested it, so for rows this table
                // creates the cast cannot fail.
                this.tabla = (VacacionesDerechoDataTable)this.Table;
            }

            public DateTime FechaFin
            {
                // The cast throws InvalidCastException on DBNull, as on a new row whose FechaFin
                // was never set; check IsFechaFinNull first.
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public decimal AcumuladoDiasL
            {
                // AcumuladoDiasL is decimal. An int assigned through the setter is widened before
                // it reaches the cell, so 15 is stored as 15m.
                get { return (decimal)this[this.tabla.AcumuladoDiasLColumn]; }
                set { this[this.tabla.AcumuladoDiasLColumn] = value; }
            }

            public string Estado
            {
                // A string cell with no value holds DBNull, not null, so this cast throws instead
                // of returning null or an empty string.
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public decimal Periodo
            {
                // Periodo is decimal like Dias. Both getters throw on DBNull, so rows loaded with
                // only a period or only a day count need the matching null test before reading.
                get { return (decimal)this[this.tabla.PeriodoColumn]; }
                set { this[this.tabla.PeriodoColumn] = value; }
            }

            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public string CodNomina
            {
                get { return (string)this[this.tabla.CodNominaColumn]; }
                set { this[this.tabla.CodNominaColumn] = value; }
            }

            public string DiasTipo
            {
                // DiasTipo is read as stored. Nothing in the row relates it to Dias or validates
                // its text.
                get { return (string)this[this.tabla.DiasTipoColumn]; }
                set { this[this.tabla.DiasTipoColumn] = value; }
            }

            /// <summary>
            /// Reads the current version of the cell. It returns true for a new row, after
            /// SetFechaFinNull, and for a value loaded as empty.
            /// </summary>
            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            /// <summary>
            /// Writing DBNull.Value is the only way to clear this cell, because the DateTime
            /// property cannot be set to null.
            /// </summary>
            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsAcumuladoDiasLNull()
            {
                return this.IsNull(this.tabla.AcumuladoDiasLColumn);
            }

            public void SetAcumuladoDiasLNull()
            {
                this[this.tabla.AcumuladoDiasLColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            /// <summary>
            /// Clears Estado; afterwards IsEstadoNull returns true and the Estado getter throws
            /// InvalidCastException.
            /// </summary>
            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsPeriodoNull()
            {
                return this.IsNull(this.tabla.PeriodoColumn);
            }

            public void SetPeriodoNull()
            {
                this[this.tabla.PeriodoColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                this[this.tabla.DiasColumn] = DBNull.Value;
            }

            public bool IsCodNominaNull()
            {
                return this.IsNull(this.tabla.CodNominaColumn);
            }

            public void SetCodNominaNull()
            {
                this[this.tabla.CodNominaColumn] = DBNull.Value;
            }

            /// <summary>
            /// Tests the last column of the row, DiasTipo at index 7, for DBNull.
            /// </summary>
            public bool IsDiasTipoNull()
            {
                return this.IsNull(this.tabla.DiasTipoColumn);
            }

            public void SetDiasTipoNull()
            {
                this[this.tabla.DiasTipoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class VacacionesPendientesDataTable : TypedTableBase<VacacionesPendientesRow>
        {
            /// <summary>
            /// Four columns sharing names with VacacionesDerecho but built as separate DataColumn
            /// objects. A row of one table rejects a column object of the other with
            /// ArgumentException.
            /// </summary>
            private DataColumn columnaPeriodo;
            private DataColumn columnaDias;
            private DataColumn columnaDiasTipo;
            private DataColumn columnaFechaIni;

            /// <summary>
            /// Positions are Periodo 0, Dias 1, DiasTipo 2 and FechaIni 3; ItemArray reads and
            /// writes in this order.
            /// </summary>
            public VacacionesPendientesDataTable()
            {
                this.TableName = "VacacionesPendientes";
                this.columnaPeriodo = new DataColumn("Periodo", typeof(decimal));
                this.Columns.Add(this.columnaPeriodo);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
                this.columnaDiasTipo = new DataColumn("DiasTipo", typeof(string));
                this.Columns.Add(this.columnaDiasTipo);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
            }

            /// <summary>
            /// Copies only the name. The source table's columns and rows are left behind, so the
            /// result has no columns until some are added.
            /// </summary>
            internal VacacionesPendientesDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Each lookup by name returns null when the column is absent. That leaves the field
            /// null, and its row accessor then throws ArgumentNullException.
            /// </summary>
            internal void InitVars()
            {
                this.columnaPeriodo = base.Columns["Periodo"];
                this.columnaDias = base.Columns["Dias"];
                this.columnaDiasTipo = base.Columns["DiasTipo"];
                this.columnaFechaIni = base.Columns["FechaIni"];
            }

            /// <summary>
            /// Deserialization constructor: the base restores schema and rows, while the four
            /// fields are assigned by the public constructor or InitVars.
            /// </summary>
            protected VacacionesPendientesDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PeriodoColumn
            {
                get { return this.columnaPeriodo; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            public DataColumn DiasTipoColumn
            {
                get { return this.columnaDiasTipo; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them. Reading a typed value
            /// from such a row throws DeletedRowInaccessibleException.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Position in Rows, not a Periodo value: index 0 is the first row added, whatever its
            /// period.
            /// </summary>
            public VacacionesPendientesRow this[int index]
            {
                get { return (VacacionesPendientesRow)this.Rows[index]; }
            }

            /// <summary>
            /// All four cells start as DBNull. The row is detached and not counted until
            /// AddVacacionesPendientesRow adds it.
            /// </summary>
            public VacacionesPendientesRow NewVacacionesPendientesRow()
            {
                return (VacacionesPendientesRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException for a row already attached or made by a different table; no
            /// key exists, so rows with equal values are accepted.
            /// </summary>
            public void AddVacacionesPendientesRow(VacacionesPendientesRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Called by Clone and Copy so that copies keep this class and its typed rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VacacionesPendientesDataTable();
            }

            /// <summary>
            /// Produces the typed row for every NewRow call on this table, which is what makes the
            /// casts in the indexer and in NewVacacionesPendientesRow valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesPendientesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesPendientesRow);
            }
        }

        public partial class VacacionesPendientesRow : DataRow
        {
            /// <summary>
            /// Cached so the accessors use the four column fields directly.
            /// </summary>
            private VacacionesPendientesDataTable tabla;

            internal VacacionesPendientesRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesPendientesDataTable)this.Table;
            }

            public decimal Periodo
            {
                // For a row loaded with Periodo empty, this getter throws InvalidCastException
                // while IsPeriodoNull returns true.
                get { return (decimal)this[this.tabla.PeriodoColumn]; }
                set { this[this.tabla.PeriodoColumn] = value; }
            }

            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public string DiasTipo
            {
                // Casting DBNull to string throws rather than giving null, so an absent DiasTipo
                // must be tested with IsDiasTipoNull.
                get { return (string)this[this.tabla.DiasTipoColumn]; }
                set { this[this.tabla.DiasTipoColumn] = value; }
            }

            public DateTime FechaIni
            {
                // The DateTime comes back exactly as stored, time of day included.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public bool IsPeriodoNull()
            {
                return this.IsNull(this.tabla.PeriodoColumn);
            }

            public void SetPeriodoNull()
            {
                this[this.tabla.PeriodoColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                this[this.tabla.DiasColumn] = DBNull.Value;
            }

            public bool IsDiasTipoNull()
            {
                return this.IsNull(this.tabla.DiasTipoColumn);
            }

            public void SetDiasTipoNull()
            {
                this[this.tabla.DiasTipoColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                // Tests the current version of the cell: true for a new row, after
                // SetFechaIniNull, and for a value loaded as empty.
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class VacacionesHistoricasDataTable : TypedTableBase<VacacionesHistoricasRow>
        {
            /// <summary>
            /// Two date columns describe each range. Nothing ties them together, so a row may carry
            /// a FechaFin earlier than its FechaIni or leave either as DBNull.
            /// </summary>
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;

            /// <summary>
            /// FechaIni sits at index 0 and FechaFin at index 1.
            /// </summary>
            public VacacionesHistoricasDataTable()
            {
                this.TableName = "VacacionesHistoricas";
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            /// <summary>
            /// Name only. The new table has no columns, so InitVars run on it would leave both
            /// fields null.
            /// </summary>
            internal VacacionesHistoricasDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the two fields to the columns named FechaIni and FechaFin, so the row
            /// accessors read through them.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
            }

            /// <summary>
            /// Deserialization constructor; the base brings back the two columns and the rows from
            /// info.
            /// </summary>
            protected VacacionesHistoricasDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            /// <summary>
            /// Counts all rows in Rows, whatever their dates, including rows marked Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Zero-based position in Rows in insertion order, not date order; outside 0 to Count-1
            /// it throws.
            /// </summary>
            public VacacionesHistoricasRow this[int index]
            {
                get { return (VacacionesHistoricasRow)this.Rows[index]; }
            }

            public VacacionesHistoricasRow NewVacacionesHistoricasRow()
            {
                return (VacacionesHistoricasRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException for a row already in a table or made by another table.
            /// After adding, the RowState is Added until AcceptChanges.
            /// </summary>
            public void AddVacacionesHistoricasRow(VacacionesHistoricasRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new VacacionesHistoricasDataTable();
            }

            /// <summary>
            /// Every row this table creates is a VacacionesHistoricasRow, which lets the cast in
            /// the indexer hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesHistoricasRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesHistoricasRow);
            }
        }

        public partial class VacacionesHistoricasRow : DataRow
        {
            private VacacionesHistoricasDataTable tabla;

            internal VacacionesHistoricasRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesHistoricasDataTable)this.Table;
            }

            public DateTime FechaIni
            {
                // The DateTime cast throws InvalidCastException on a DBNull cell; otherwise the
                // stored value comes back unchanged.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            /// <summary>
            /// Clears the cell with DBNull.Value, the only empty state a DateTime column can hold.
            /// </summary>
            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class AusenciasDataTable : TypedTableBase<AusenciasRow>
        {
            /// <summary>
            /// The start column is FechaInicio, not FechaIni as in the other tables, so code
            /// handling ranges across tables must use this name here.
            /// </summary>
            private DataColumn columnaFechaInicio;
            private DataColumn columnaFechaFin;

            /// <summary>
            /// FechaInicio is at index 0 and FechaFin at index 1; both start as DBNull in a new
            /// row.
            /// </summary>
            public AusenciasDataTable()
            {
                this.TableName = "Ausencias";
                this.columnaFechaInicio = new DataColumn("FechaInicio", typeof(DateTime));
                this.Columns.Add(this.columnaFechaInicio);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            /// <summary>
            /// Keeps only the table name of the argument; columns are added separately.
            /// </summary>
            internal AusenciasDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Looks up FechaInicio by name. A table whose start column is named FechaIni would
            /// leave this field null.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaInicio = base.Columns["FechaInicio"];
                this.columnaFechaFin = base.Columns["FechaFin"];
            }

            protected AusenciasDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaInicioColumn
            {
                get { return this.columnaFechaInicio; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            /// <summary>
            /// Counts every absence row, including those marked Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Returns the row at that position cast to AusenciasRow; the cast holds because this
            /// table creates only that row type.
            /// </summary>
            public AusenciasRow this[int index]
            {
                get { return (AusenciasRow)this.Rows[index]; }
            }

            public AusenciasRow NewAusenciasRow()
            {
                return (AusenciasRow)this.NewRow();
            }

            public void AddAusenciasRow(AusenciasRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy use this, so a clone has the same two columns and no rows, while a
            /// copy also carries the rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new AusenciasDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AusenciasRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(AusenciasRow);
            }
        }

        public partial class AusenciasRow : DataRow
        {
            private AusenciasDataTable tabla;

            internal AusenciasRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (AusenciasDataTable)this.Table;
            }

            public DateTime FechaInicio
            {
                // Throws InvalidCastException when the start date is DBNull; test
                // IsFechaInicioNull first.
                get { return (DateTime)this[this.tabla.FechaInicioColumn]; }
                set { this[this.tabla.FechaInicioColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsFechaInicioNull()
            {
                return this.IsNull(this.tabla.FechaInicioColumn);
            }

            public void SetFechaInicioNull()
            {
                this[this.tabla.FechaInicioColumn] = DBNull.Value;
            }

            /// <summary>
            /// True when FechaFin holds DBNull, as for a row loaded without an end date.
            /// </summary>
            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class CalendarioDataTable : TypedTableBase<CalendarioRow>
        {
            /// <summary>
            /// A single column. Each row holds one date, and with no key the same date may appear
            /// in several rows.
            /// </summary>
            private DataColumn columnaFechaNoHabil;

            /// <summary>
            /// FechaNoHabil is the only column, at index 0.
            /// </summary>
            public CalendarioDataTable()
            {
                this.TableName = "Calendario";
                this.columnaFechaNoHabil = new DataColumn("FechaNoHabil", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNoHabil);
            }

            /// <summary>
            /// Copies only the name of the argument.
            /// </summary>
            internal CalendarioDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the single field; if the table has no column of that name the field is null
            /// and the row getter throws ArgumentNullException.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaNoHabil = base.Columns["FechaNoHabil"];
            }

            protected CalendarioDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaNoHabilColumn
            {
                get { return this.columnaFechaNoHabil; }
            }

            /// <summary>
            /// Number of stored dates, counting duplicates and rows marked Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CalendarioRow this[int index]
            {
                get { return (CalendarioRow)this.Rows[index]; }
            }

            /// <summary>
            /// A new row's only cell is DBNull until FechaNoHabil is set.
            /// </summary>
            public CalendarioRow NewCalendarioRow()
            {
                return (CalendarioRow)this.NewRow();
            }

            public void AddCalendarioRow(CalendarioRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to create another CalendarioDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CalendarioDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CalendarioRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CalendarioRow);
            }
        }

        public partial class CalendarioRow : DataRow
        {
            private CalendarioDataTable tabla;

            internal CalendarioRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CalendarioDataTable)this.Table;
            }

            public DateTime FechaNoHabil
            {
                // Returns the stored DateTime with its time part. Two values on the same day but
                // at different times are different cells, which matters when comparing or
                // selecting.
                get { return (DateTime)this[this.tabla.FechaNoHabilColumn]; }
                set { this[this.tabla.FechaNoHabilColumn] = value; }
            }

            public bool IsFechaNoHabilNull()
            {
                return this.IsNull(this.tabla.FechaNoHabilColumn);
            }

            /// <summary>
            /// Sets the only cell to DBNull, leaving a row with no date in it.
            /// </summary>
            public void SetFechaNoHabilNull()
            {
                this[this.tabla.FechaNoHabilColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class InformacionNominaDataTable : TypedTableBase<InformacionNominaRow>
        {
            /// <summary>
            /// Seventeen columns: three decimals (DiasLaborados, PorcentajeRetencion and
            /// CupoDisponible) and fourteen strings.
            /// </summary>
            private DataColumn columnaDiasLaborados;
            private DataColumn columnaCargoEmpresa;
            private DataColumn columnaNivelContratacion;
            private DataColumn columnaDependencia;
            private DataColumn columnaCiudadUbicacionLaboral;
            private DataColumn columnaSituacionLaboral;
            private DataColumn columnaCentroCosto;
            private DataColumn columnaEncargo;
            private DataColumn columnaDependenciaEncargo;
            private DataColumn columnaCentroCostoEncargo;
            private DataColumn columnaProcedimientoRetencion;
            private DataColumn columnaPorcentajeRetencion;
            private DataColumn columnaCupoDisponible;
            private DataColumn columnaNombreCapacidad;
            private DataColumn columnaBanco;
            private DataColumn columnaCuentaTipo;
            private DataColumn columnaNumCuenta;

            /// <summary>
            /// Order sets positions: DiasLaborados is 0, PorcentajeRetencion 11, CupoDisponible 12
            /// and NumCuenta 16.
            /// </summary>
            public InformacionNominaDataTable()
            {
                this.TableName = "InformacionNomina";
                this.columnaDiasLaborados = new DataColumn("DiasLaborados", typeof(decimal));
                this.Columns.Add(this.columnaDiasLaborados);
                this.columnaCargoEmpresa = new DataColumn("CargoEmpresa", typeof(string));
                this.Columns.Add(this.columnaCargoEmpresa);
                this.columnaNivelContratacion = new DataColumn("NivelContratacion", typeof(string));
                this.Columns.Add(this.columnaNivelContratacion);
                this.columnaDependencia = new DataColumn("Dependencia", typeof(string));
                this.Columns.Add(this.columnaDependencia);
                this.columnaCiudadUbicacionLaboral = new DataColumn("CiudadUbicacionLaboral", typeof(string));
                this.Columns.Add(this.columnaCiudadUbicacionLaboral);
                this.columnaSituacionLaboral = new DataColumn("SituacionLaboral", typeof(string));
                this.Columns.Add(this.columnaSituacionLaboral);
                this.columnaCentroCosto = new DataColumn("CentroCosto", typeof(string));
                this.Columns.Add(this.columnaCentroCosto);
                this.columnaEncargo = new DataColumn("Encargo", typeof(string));
                this.Columns.Add(this.columnaEncargo);
                this.columnaDependenciaEncargo = new DataColumn("DependenciaEncargo", typeof(string));
                this.Columns.Add(this.columnaDependenciaEncargo);
                this.columnaCentroCostoEncargo = new DataColumn("CentroCostoEncargo", typeof(string));
                this.Columns.Add(this.columnaCentroCostoEncargo);
                this.columnaProcedimientoRetencion = new DataColumn("ProcedimientoRetencion", typeof(string));
                this.Columns.Add(this.columnaProcedimientoRetencion);
                // PorcentajeRetencion is stored as given; no scaling or range check is applied in
                // this class.
                this.columnaPorcentajeRetencion = new DataColumn("PorcentajeRetencion", typeof(decimal));
                this.Columns.Add(this.columnaPorcentajeRetencion);
                this.columnaCupoDisponible = new DataColumn("CupoDisponible", typeof(decimal));
                this.Columns.Add(this.columnaCupoDisponible);
                this.columnaNombreCapacidad = new DataColumn("NombreCapacidad", typeof(string));
                this.Columns.Add(this.columnaNombreCapacidad);
                this.columnaBanco = new DataColumn("Banco", typeof(string));
                this.Columns.Add(this.columnaBanco);
                this.columnaCuentaTipo = new DataColumn("CuentaTipo", typeof(string));
                this.Columns.Add(this.columnaCuentaTipo);
                this.columnaNumCuenta = new DataColumn("NumCuenta", typeof(string));
                this.Columns.Add(this.columnaNumCuenta);
            }

            /// <summary>
            /// Copies the name only; the seventeen columns are not created here.
            /// </summary>
            internal InformacionNominaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Seventeen lookups by name. Any name absent from the table leaves its field null.
            /// </summary>
            internal void InitVars()
            {
                this.columnaDiasLaborados = base.Columns["DiasLaborados"];
                this.columnaCargoEmpresa = base.Columns["CargoEmpresa"];
                this.columnaNivelContratacion = base.Columns["NivelContratacion"];
                this.columnaDependencia = base.Columns["Dependencia"];
                this.columnaCiudadUbicacionLaboral = base.Columns["CiudadUbicacionLaboral"];
                this.columnaSituacionLaboral = base.Columns["SituacionLaboral"];
                this.columnaCentroCosto = base.Columns["CentroCosto"];
                this.columnaEncargo = base.Columns["Encargo"];
                this.columnaDependenciaEncargo = base.Columns["DependenciaEncargo"];
                this.columnaCentroCostoEncargo = base.Columns["CentroCostoEncargo"];
                this.columnaProcedimientoRetencion = base.Columns["ProcedimientoRetencion"];
                this.columnaPorcentajeRetencion = base.Columns["PorcentajeRetencion"];
                this.columnaCupoDisponible = base.Columns["CupoDisponible"];
                this.columnaNombreCapacidad = base.Columns["NombreCapacidad"];
                this.columnaBanco = base.Columns["Banco"];
                this.columnaCuentaTipo = base.Columns["CuentaTipo"];
                this.columnaNumCuenta = base.Columns["NumCuenta"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores the columns and rows from info.
            /// </summary>
            protected InformacionNominaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn DiasLaboradosColumn
            {
                get { return this.columnaDiasLaborados; }
            }

            public DataColumn CargoEmpresaColumn
            {
                get { return this.columnaCargoEmpresa; }
            }

            public DataColumn NivelContratacionColumn
            {
                get { return this.columnaNivelContratacion; }
            }

            public DataColumn DependenciaColumn
            {
                get { return this.columnaDependencia; }
            }

            public DataColumn CiudadUbicacionLaboralColumn
            {
                get { return this.columnaCiudadUbicacionLaboral; }
            }

            public DataColumn SituacionLaboralColumn
            {
                get { return this.columnaSituacionLaboral; }
            }

            public DataColumn CentroCostoColumn
            {
                get { return this.columnaCentroCosto; }
            }

            public DataColumn EncargoColumn
            {
                get { return this.columnaEncargo; }
            }

            public DataColumn DependenciaEncargoColumn
            {
                get { return this.columnaDependenciaEncargo; }
            }

            public DataColumn CentroCostoEncargoColumn
            {
                get { return this.columnaCentroCostoEncargo; }
            }

            public DataColumn ProcedimientoRetencionColumn
            {
                get { return this.columnaProcedimientoRetencion; }
            }

            public DataColumn PorcentajeRetencionColumn
            {
                get { return this.columnaPorcentajeRetencion; }
            }

            public DataColumn CupoDisponibleColumn
            {
                get { return this.columnaCupoDisponible; }
            }

            public DataColumn NombreCapacidadColumn
            {
                get { return this.columnaNombreCapacidad; }
            }

            public DataColumn BancoColumn
            {
                get { return this.columnaBanco; }
            }

            public DataColumn CuentaTipoColumn
            {
                get { return this.columnaCuentaTipo; }
            }

            public DataColumn NumCuentaColumn
            {
                get { return this.columnaNumCuenta; }
            }

            /// <summary>
            /// Counts the rows held, including rows marked Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Zero-based position in Rows; out-of-range values throw.
            /// </summary>
            public InformacionNominaRow this[int index]
            {
                get { return (InformacionNominaRow)this.Rows[index]; }
            }

            /// <summary>
            /// All seventeen cells start as DBNull, so a new row must be filled before any getter
            /// reads it.
            /// </summary>
            public InformacionNominaRow NewInformacionNominaRow()
            {
                return (InformacionNominaRow)this.NewRow();
            }

            /// <summary>
            /// No key, so any number of rows may be added; a row attached to another table throws
            /// ArgumentException.
            /// </summary>
            public void AddInformacionNominaRow(InformacionNominaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new InformacionNominaDataTable();
            }

            /// <summary>
            /// Supplies the typed InformacionNominaRow for every row this table creates.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InformacionNominaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(InformacionNominaRow);
            }
        }

        public partial class InformacionNominaRow : DataRow
        {
            private InformacionNominaDataTable tabla;

            internal InformacionNominaRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so the seventeen accessors reach their columns through
                // fields.
                this.tabla = (InformacionNominaDataTable)this.Table;
            }

            public decimal DiasLaborados
            {
                // The decimal cast throws on DBNull; test IsDiasLaboradosNull for a row loaded
                // without that value.
                get { return (decimal)this[this.tabla.DiasLaboradosColumn]; }
                set { this[this.tabla.DiasLaboradosColumn] = value; }
            }

            public string CargoEmpresa
            {
                // String getters throw InvalidCastException on DBNull rather than returning null
                // or an empty string.
                get { return (string)this[this.tabla.CargoEmpresaColumn]; }
                set { this[this.tabla.CargoEmpresaColumn] = value; }
            }

            public string NivelContratacion
            {
                get { return (string)this[this.tabla.NivelContratacionColumn]; }
                set { this[this.tabla.NivelContratacionColumn] = value; }
            }

            public string Dependencia
            {
                get { return (string)this[this.tabla.DependenciaColumn]; }
                set { this[this.tabla.DependenciaColumn] = value; }
            }

            public string CiudadUbicacionLaboral
            {
                get { return (string)this[this.tabla.CiudadUbicacionLaboralColumn]; }
                set { this[this.tabla.CiudadUbicacionLaboralColumn] = value; }
            }

            public string SituacionLaboral
            {
                get { return (string)this[this.tabla.SituacionLaboralColumn]; }
                set { this[this.tabla.SituacionLaboralColumn] = value; }
            }

            public string CentroCosto
            {
                get { return (string)this[this.tabla.CentroCostoColumn]; }
                set { this[this.tabla.CentroCostoColumn] = value; }
            }

            public string Encargo
            {
                // Encargo and the two columns after it describe a second assignment alongside
                // Dependencia and CentroCosto. Each may be DBNull on its own, so each needs its
                // own null test.
                get { return (string)this[this.tabla.EncargoColumn]; }
                set { this[this.tabla.EncargoColumn] = value; }
            }

            public string DependenciaEncargo
            {
                get { return (string)this[this.tabla.DependenciaEncargoColumn]; }
                set { this[this.tabla.DependenciaEncargoColumn] = value; }
            }

            public string CentroCostoEncargo
            {
                get { return (string)this[this.tabla.CentroCostoEncargoColumn]; }
                set { this[this.tabla.CentroCostoEncargoColumn] = value; }
            }

            public string ProcedimientoRetencion
            {
                get { return (string)this[this.tabla.ProcedimientoRetencionColumn]; }
                set { this[this.tabla.ProcedimientoRetencionColumn] = value; }
            }

            public decimal PorcentajeRetencion
            {
                // The same DBNull rule applies to PorcentajeRetencion: the cast throws, so guard
                // the read with IsPorcentajeRetencionNull.
                get { return (decimal)this[this.tabla.PorcentajeRetencionColumn]; }
                set { this[this.tabla.PorcentajeRetencionColumn] = value; }
            }

            public decimal CupoDisponible
            {
                // CupoDisponible is decimal and stored without rounding.
                get { return (decimal)this[this.tabla.CupoDisponibleColumn]; }
                set { this[this.tabla.CupoDisponibleColumn] = value; }
            }

            public string NombreCapacidad
            {
                get { return (string)this[this.tabla.NombreCapacidadColumn]; }
                set { this[this.tabla.NombreCapacidadColumn] = value; }
            }

            public string Banco
            {
                get { return (string)this[this.tabla.BancoColumn]; }
                set { this[this.tabla.BancoColumn] = value; }
            }

            public string CuentaTipo
            {
                get { return (string)this[this.tabla.CuentaTipoColumn]; }
                set { this[this.tabla.CuentaTipoColumn] = value; }
            }

            public string NumCuenta
            {
                // NumCuenta is a string, so any leading zeros are kept as written.
                get { return (string)this[this.tabla.NumCuentaColumn]; }
                set { this[this.tabla.NumCuentaColumn] = value; }
            }

            public bool IsDiasLaboradosNull()
            {
                return this.IsNull(this.tabla.DiasLaboradosColumn);
            }

            /// <summary>
            /// Clears DiasLaborados to DBNull; the getter throws until a new value is set.
            /// </summary>
            public void SetDiasLaboradosNull()
            {
                this[this.tabla.DiasLaboradosColumn] = DBNull.Value;
            }

            public bool IsCargoEmpresaNull()
            {
                return this.IsNull(this.tabla.CargoEmpresaColumn);
            }

            public void SetCargoEmpresaNull()
            {
                this[this.tabla.CargoEmpresaColumn] = DBNull.Value;
            }

            public bool IsNivelContratacionNull()
            {
                return this.IsNull(this.tabla.NivelContratacionColumn);
            }

            public void SetNivelContratacionNull()
            {
                this[this.tabla.NivelContratacionColumn] = DBNull.Value;
            }

            public bool IsDependenciaNull()
            {
                return this.IsNull(this.tabla.DependenciaColumn);
            }

            public void SetDependenciaNull()
            {
                this[this.tabla.DependenciaColumn] = DBNull.Value;
            }

            public bool IsCiudadUbicacionLaboralNull()
            {
                return this.IsNull(this.tabla.CiudadUbicacionLaboralColumn);
            }

            public void SetCiudadUbicacionLaboralNull()
            {
                this[this.tabla.CiudadUbicacionLaboralColumn] = DBNull.Value;
            }

            public bool IsSituacionLaboralNull()
            {
                return this.IsNull(this.tabla.SituacionLaboralColumn);
            }

            public void SetSituacionLaboralNull()
            {
                this[this.tabla.SituacionLaboralColumn] = DBNull.Value;
            }

            public bool IsCentroCostoNull()
            {
                return this.IsNull(this.tabla.CentroCostoColumn);
            }

            public void SetCentroCostoNull()
            {
                this[this.tabla.CentroCostoColumn] = DBNull.Value;
            }

            public bool IsEncargoNull()
            {
                return this.IsNull(this.tabla.EncargoColumn);
            }

            public void SetEncargoNull()
            {
                this[this.tabla.EncargoColumn] = DBNull.Value;
            }

            public bool IsDependenciaEncargoNull()
            {
                return this.IsNull(this.tabla.DependenciaEncargoColumn);
            }

            public void SetDependenciaEncargoNull()
            {
                this[this.tabla.DependenciaEncargoColumn] = DBNull.Value;
            }

            public bool IsCentroCostoEncargoNull()
            {
                return this.IsNull(this.tabla.CentroCostoEncargoColumn);
            }

            public void SetCentroCostoEncargoNull()
            {
                this[this.tabla.CentroCostoEncargoColumn] = DBNull.Value;
            }

            public bool IsProcedimientoRetencionNull()
            {
                return this.IsNull(this.tabla.ProcedimientoRetencionColumn);
            }

            public void SetProcedimientoRetencionNull()
            {
                this[this.tabla.ProcedimientoRetencionColumn] = DBNull.Value;
            }

            public bool IsPorcentajeRetencionNull()
            {
                return this.IsNull(this.tabla.PorcentajeRetencionColumn);
            }

            public void SetPorcentajeRetencionNull()
            {
                this[this.tabla.PorcentajeRetencionColumn] = DBNull.Value;
            }

            public bool IsCupoDisponibleNull()
            {
                return this.IsNull(this.tabla.CupoDisponibleColumn);
            }

            public void SetCupoDisponibleNull()
            {
                this[this.tabla.CupoDisponibleColumn] = DBNull.Value;
            }

            public bool IsNombreCapacidadNull()
            {
                return this.IsNull(this.tabla.NombreCapacidadColumn);
            }

            public void SetNombreCapacidadNull()
            {
                this[this.tabla.NombreCapacidadColumn] = DBNull.Value;
            }

            public bool IsBancoNull()
            {
                return this.IsNull(this.tabla.BancoColumn);
            }

            public void SetBancoNull()
            {
                this[this.tabla.BancoColumn] = DBNull.Value;
            }

            public bool IsCuentaTipoNull()
            {
                return this.IsNull(this.tabla.CuentaTipoColumn);
            }

            public void SetCuentaTipoNull()
            {
                this[this.tabla.CuentaTipoColumn] = DBNull.Value;
            }

            public bool IsNumCuentaNull()
            {
                return this.IsNull(this.tabla.NumCuentaColumn);
            }

            /// <summary>
            /// Clears NumCuenta to DBNull; afterwards IsNumCuentaNull returns true and the
            /// NumCuenta getter throws.
            /// </summary>
            public void SetNumCuentaNull()
            {
                this[this.tabla.NumCuentaColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class NovOcasionalDataTable : TypedTableBase<NovOcasionalRow>
        {
            /// <summary>
            /// Nine columns keyed by CodConcepto, so the table holds at most one row per concept
            /// code.
            /// </summary>
            private DataColumn columnaCodConcepto;
            private DataColumn columnaFECHACREACION;
            private DataColumn columnaValor;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaValorTotal;
            private DataColumn columnaFechaRadicacion;
            private DataColumn columnaDescuentoLibranzaTipo;
            private DataColumn columnaBasicoXNovedad;
            private DataColumn columnaGradoHoraXNovedad;

            /// <summary>
            /// Types by position: CodConcepto string at 0 and FECHACREACION date at 1; Valor,
            /// ValorAcumulado and ValorTotal decimals at 2 to 4; FechaRadicacion date at 5;
            /// DescuentoLibranzaTipo string at 6; BasicoXNovedad and GradoHoraXNovedad decimals at
            /// 7 and 8.
            /// </summary>
            public NovOcasionalDataTable()
            {
                this.TableName = "NovOcasional";
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaFECHACREACION = new DataColumn("FECHACREACION", typeof(DateTime));
                this.Columns.Add(this.columnaFECHACREACION);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaFechaRadicacion = new DataColumn("FechaRadicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRadicacion);
                this.columnaDescuentoLibranzaTipo = new DataColumn("DescuentoLibranzaTipo", typeof(string));
                this.Columns.Add(this.columnaDescuentoLibranzaTipo);
                this.columnaBasicoXNovedad = new DataColumn("BasicoXNovedad", typeof(decimal));
                this.Columns.Add(this.columnaBasicoXNovedad);
                this.columnaGradoHoraXNovedad = new DataColumn("GradoHoraXNovedad", typeof(decimal));
                this.Columns.Add(this.columnaGradoHoraXNovedad);
                // Setting the key makes CodConcepto unique and not nullable. Adding a second row
                // with an existing code throws ConstraintException. Comparison follows the table's
                // CaseSensitive setting, false unless changed, so a code differing only in letter
                // case collides with the first.
                this.PrimaryKey = new DataColumn[] { this.Columns["CodConcepto"] };
            }

            /// <summary>
            /// Searches through the primary key index and returns null when no row matches. With
            /// CaseSensitive false, a code differing only in letter case still matches.
            /// </summary>
            public NovOcasionalRow FindByCodConcepto(string CodConcepto)
            {
                return (NovOcasionalRow)this.Rows.Find(new object[] { CodConcepto });
            }

            /// <summary>
            /// Copies only the name, with no columns and no primary key. FindByCodConcepto on such
            /// a table throws MissingPrimaryKeyException until a key is set.
            /// </summary>
            internal NovOcasionalDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the nine fields by name; it does not set the primary key.
            /// </summary>
            internal void InitVars()
            {
                this.columnaCodConcepto = base.Columns["CodConcepto"];
                this.columnaFECHACREACION = base.Columns["FECHACREACION"];
                this.columnaValor = base.Columns["Valor"];
                this.columnaValorAcumulado = base.Columns["ValorAcumulado"];
                this.columnaValorTotal = base.Columns["ValorTotal"];
                this.columnaFechaRadicacion = base.Columns["FechaRadicacion"];
                this.columnaDescuentoLibranzaTipo = base.Columns["DescuentoLibranzaTipo"];
                this.columnaBasicoXNovedad = base.Columns["BasicoXNovedad"];
                this.columnaGradoHoraXNovedad = base.Columns["GradoHoraXNovedad"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores the columns, the rows and the
            /// constraints stored with them.
            /// </summary>
            protected NovOcasionalDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            /// <summary>
            /// The column name is all capitals, so name-based access and Select expressions must
            /// use FECHACREACION.
            /// </summary>
            public DataColumn FECHACREACIONColumn
            {
                get { return this.columnaFECHACREACION; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn FechaRadicacionColumn
            {
                get { return this.columnaFechaRadicacion; }
            }

            public DataColumn DescuentoLibranzaTipoColumn
            {
                get { return this.columnaDescuentoLibranzaTipo; }
            }

            public DataColumn BasicoXNovedadColumn
            {
                get { return this.columnaBasicoXNovedad; }
            }

            public DataColumn GradoHoraXNovedadColumn
            {
                get { return this.columnaGradoHoraXNovedad; }
            }

            /// <summary>
            /// Counts rows, at most one per concept code among the rows that are not Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Position-based access. To reach a row by its code, use FindByCodConcepto.
            /// </summary>
            public NovOcasionalRow this[int index]
            {
                get { return (NovOcasionalRow)this.Rows[index]; }
            }

            /// <summary>
            /// A new row has DBNull in CodConcepto. It must receive a code before it is added,
            /// because the key rejects DBNull.
            /// </summary>
            public NovOcasionalRow NewNovOcasionalRow()
            {
                return (NovOcasionalRow)this.NewRow();
            }

            /// <summary>
            /// Throws ConstraintException when the code is already present, NoNullAllowedException
            /// when CodConcepto is DBNull, and ArgumentException for a row attached elsewhere.
            /// </summary>
            public void AddNovOcasionalRow(NovOcasionalRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this. A clone keeps the primary key definition along with the
            /// columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new NovOcasionalDataTable();
            }

            /// <summary>
            /// Every row this table creates is a NovOcasionalRow, which the Find cast relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovOcasionalRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(NovOcasionalRow);
            }
        }

        public partial class NovOcasionalRow : DataRow
        {
            private NovOcasionalDataTable tabla;

            internal NovOcasionalRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovOcasionalDataTable)this.Table;
            }

            public string CodConcepto
            {
                // Reads the key value, which cannot be DBNull on a row that is in the table.
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                // Changing the key of an attached row to a code another row already holds throws
                // ConstraintException.
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public DateTime FECHACREACION
            {
                // Throws InvalidCastException when FECHACREACION is DBNull.
                get { return (DateTime)this[this.tabla.FECHACREACIONColumn]; }
                set { this[this.tabla.FECHACREACIONColumn] = value; }
            }

            public decimal Valor
            {
                // Valor, ValorAcumulado and ValorTotal are independent cells; nothing here keeps
                // one equal to a sum of the others.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal ValorAcumulado
            {
                get { return (decimal)this[this.tabla.ValorAcumuladoColumn]; }
                set { this[this.tabla.ValorAcumuladoColumn] = value; }
            }

            public decimal ValorTotal
            {
                get { return (decimal)this[this.tabla.ValorTotalColumn]; }
                set { this[this.tabla.ValorTotalColumn] = value; }
            }

            public DateTime FechaRadicacion
            {
                // FechaRadicacion is optional like every non-key column; test
                // IsFechaRadicacionNull before reading.
                get { return (DateTime)this[this.tabla.FechaRadicacionColumn]; }
                set { this[this.tabla.FechaRadicacionColumn] = value; }
            }

            public string DescuentoLibranzaTipo
            {
                get { return (string)this[this.tabla.DescuentoLibranzaTipoColumn]; }
                set { this[this.tabla.DescuentoLibranzaTipoColumn] = value; }
            }

            public decimal BasicoXNovedad
            {
                // BasicoXNovedad is decimal in this table, but NovPeriodica declares a column of
                // the same name as string, so moving values between the two needs a conversion.
                get { return (decimal)this[this.tabla.BasicoXNovedadColumn]; }
                set { this[this.tabla.BasicoXNovedadColumn] = value; }
            }

            public decimal GradoHoraXNovedad
            {
                // GradoHoraXNovedad is also decimal here and string in NovPeriodica.
                get { return (decimal)this[this.tabla.GradoHoraXNovedadColumn]; }
                set { this[this.tabla.GradoHoraXNovedadColumn] = value; }
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            /// <summary>
            /// The key forbids DBNull in CodConcepto, so the table rejects a row cleared this way.
            /// </summary>
            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsFECHACREACIONNull()
            {
                return this.IsNull(this.tabla.FECHACREACIONColumn);
            }

            public void SetFECHACREACIONNull()
            {
                this[this.tabla.FECHACREACIONColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsValorAcumuladoNull()
            {
                return this.IsNull(this.tabla.ValorAcumuladoColumn);
            }

            public void SetValorAcumuladoNull()
            {
                this[this.tabla.ValorAcumuladoColumn] = DBNull.Value;
            }

            public bool IsValorTotalNull()
            {
                return this.IsNull(this.tabla.ValorTotalColumn);
            }

            public void SetValorTotalNull()
            {
                this[this.tabla.ValorTotalColumn] = DBNull.Value;
            }

            public bool IsFechaRadicacionNull()
            {
                return this.IsNull(this.tabla.FechaRadicacionColumn);
            }

            public void SetFechaRadicacionNull()
            {
                this[this.tabla.FechaRadicacionColumn] = DBNull.Value;
            }

            public bool IsDescuentoLibranzaTipoNull()
            {
                return this.IsNull(this.tabla.DescuentoLibranzaTipoColumn);
            }

            public void SetDescuentoLibranzaTipoNull()
            {
                this[this.tabla.DescuentoLibranzaTipoColumn] = DBNull.Value;
            }

            public bool IsBasicoXNovedadNull()
            {
                return this.IsNull(this.tabla.BasicoXNovedadColumn);
            }

            public void SetBasicoXNovedadNull()
            {
                this[this.tabla.BasicoXNovedadColumn] = DBNull.Value;
            }

            public bool IsGradoHoraXNovedadNull()
            {
                return this.IsNull(this.tabla.GradoHoraXNovedadColumn);
            }

            public void SetGradoHoraXNovedadNull()
            {
                this[this.tabla.GradoHoraXNovedadColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class LiqHistoricaDataTable : TypedTableBase<LiqHistoricaRow>
        {
            /// <summary>
            /// Eight columns with no key, so several rows may share the same concept, process and
            /// date.
            /// </summary>
            private DataColumn columnaFecha;
            private DataColumn columnaCodNomina;
            private DataColumn columnaFechaIni;
            private DataColumn columnaCodProceso;
            private DataColumn columnaCodEsquema;
            private DataColumn columnaFechaNomina;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaValor;

            /// <summary>
            /// Positions: Fecha 0, CodNomina 1, FechaIni 2, CodProceso 3, CodEsquema 4, FechaNomina
            /// 5, CodConcepto 6, Valor 7.
            /// </summary>
            public LiqHistoricaDataTable()
            {
                this.TableName = "LiqHistorica";
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaCodNomina = new DataColumn("CodNomina", typeof(string));
                this.Columns.Add(this.columnaCodNomina);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                // CodProceso and CodEsquema are decimals while CodNomina and CodConcepto are
                // strings, so each filter value must match its column's type.
                this.columnaCodProceso = new DataColumn("CodProceso", typeof(decimal));
                this.Columns.Add(this.columnaCodProceso);
                this.columnaCodEsquema = new DataColumn("CodEsquema", typeof(decimal));
                this.Columns.Add(this.columnaCodEsquema);
                this.columnaFechaNomina = new DataColumn("FechaNomina", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNomina);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
            }

            /// <summary>
            /// Copies the table name only; the eight columns are not created.
            /// </summary>
            internal LiqHistoricaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the eight fields by name; absent names leave nulls.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFecha = base.Columns["Fecha"];
                this.columnaCodNomina = base.Columns["CodNomina"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaCodProceso = base.Columns["CodProceso"];
                this.columnaCodEsquema = base.Columns["CodEsquema"];
                this.columnaFechaNomina = base.Columns["FechaNomina"];
                this.columnaCodConcepto = base.Columns["CodConcepto"];
                this.columnaValor = base.Columns["Valor"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores the stored columns and rows.
            /// </summary>
            protected LiqHistoricaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn CodNominaColumn
            {
                get { return this.columnaCodNomina; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn CodProcesoColumn
            {
                get { return this.columnaCodProceso; }
            }

            public DataColumn CodEsquemaColumn
            {
                get { return this.columnaCodEsquema; }
            }

            public DataColumn FechaNominaColumn
            {
                get { return this.columnaFechaNomina; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Includes every historical row held, Deleted ones too until accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Rows come back in insertion order; nothing sorts them by date or concept.
            /// </summary>
            public LiqHistoricaRow this[int index]
            {
                get { return (LiqHistoricaRow)this.Rows[index]; }
            }

            /// <summary>
            /// All eight cells of a new row start as DBNull.
            /// </summary>
            public LiqHistoricaRow NewLiqHistoricaRow()
            {
                return (LiqHistoricaRow)this.NewRow();
            }

            /// <summary>
            /// With no key, a duplicate of an existing row is accepted; only rows attached
            /// elsewhere are refused.
            /// </summary>
            public void AddLiqHistoricaRow(LiqHistoricaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to keep the LiqHistorica table type.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new LiqHistoricaDataTable();
            }

            /// <summary>
            /// Creates the LiqHistoricaRow used by every row of this table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiqHistoricaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LiqHistoricaRow);
            }
        }

        public partial class LiqHistoricaRow : DataRow
        {
            private LiqHistoricaDataTable tabla;

            internal LiqHistoricaRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table for the eight field-based accessors.
                this.tabla = (LiqHistoricaDataTable)this.Table;
            }

            public DateTime Fecha
            {
                // Throws InvalidCastException when Fecha is DBNull.
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string CodNomina
            {
                get { return (string)this[this.tabla.CodNominaColumn]; }
                set { this[this.tabla.CodNominaColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public decimal CodProceso
            {
                // The decimal cast throws on DBNull, so test IsCodProcesoNull on rows that may
                // lack a process.
                get { return (decimal)this[this.tabla.CodProcesoColumn]; }
                set { this[this.tabla.CodProcesoColumn] = value; }
            }

            public decimal CodEsquema
            {
                get { return (decimal)this[this.tabla.CodEsquemaColumn]; }
                set { this[this.tabla.CodEsquemaColumn] = value; }
            }

            public DateTime FechaNomina
            {
                get { return (DateTime)this[this.tabla.FechaNominaColumn]; }
                set { this[this.tabla.FechaNominaColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public decimal Valor
            {
                // Valor is stored as given, sign included; nothing here totals or rounds it.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public bool IsFechaNull()
            {
                return this.IsNull(this.tabla.FechaColumn);
            }

            public void SetFechaNull()
            {
                this[this.tabla.FechaColumn] = DBNull.Value;
            }

            public bool IsCodNominaNull()
            {
                return this.IsNull(this.tabla.CodNominaColumn);
            }

            public void SetCodNominaNull()
            {
                this[this.tabla.CodNominaColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsCodProcesoNull()
            {
                return this.IsNull(this.tabla.CodProcesoColumn);
            }

            public void SetCodProcesoNull()
            {
                this[this.tabla.CodProcesoColumn] = DBNull.Value;
            }

            public bool IsCodEsquemaNull()
            {
                return this.IsNull(this.tabla.CodEsquemaColumn);
            }

            public void SetCodEsquemaNull()
            {
                this[this.tabla.CodEsquemaColumn] = DBNull.Value;
            }

            public bool IsFechaNominaNull()
            {
                return this.IsNull(this.tabla.FechaNominaColumn);
            }

            public void SetFechaNominaNull()
            {
                this[this.tabla.FechaNominaColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            /// <summary>
            /// Clears Valor; a later read throws until a value is set again.
            /// </summary>
            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class RetroActivoListaDataTable : TypedTableBase<RetroActivoListaRow>
        {
            /// <summary>
            /// Three columns: a decimal NumVinculacion at 0 and a date range with FechaIni at 1 and
            /// FechaFin at 2.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;

            /// <summary>
            /// Creates the three columns; no key, so one NumVinculacion may have several ranges.
            /// </summary>
            public RetroActivoListaDataTable()
            {
                this.TableName = "RetroActivoLista";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            /// <summary>
            /// Copies only the name from the given table.
            /// </summary>
            internal RetroActivoListaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds NumVinculacion, FechaIni and FechaFin by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaNumVinculacion = base.Columns["NumVinculacion"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores columns and rows.
            /// </summary>
            protected RetroActivoListaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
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

            /// <summary>
            /// Number of ranges listed, counting rows marked Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public RetroActivoListaRow this[int index]
            {
                get { return (RetroActivoListaRow)this.Rows[index]; }
            }

            /// <summary>
            /// A new row starts with all three cells as DBNull.
            /// </summary>
            public RetroActivoListaRow NewRetroActivoListaRow()
            {
                return (RetroActivoListaRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException only for a row attached elsewhere; equal rows are accepted.
            /// </summary>
            public void AddRetroActivoListaRow(RetroActivoListaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new RetroActivoListaDataTable();
            }

            /// <summary>
            /// Every row this table creates is a RetroActivoListaRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RetroActivoListaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(RetroActivoListaRow);
            }
        }

        public partial class RetroActivoListaRow : DataRow
        {
            private RetroActivoListaDataTable tabla;

            internal RetroActivoListaRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table for the three accessors.
                this.tabla = (RetroActivoListaDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // NumVinculacion is decimal; an int such as 3 is widened exactly to 3m when
                // assigned.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public DateTime FechaIni
            {
                // The date getters throw InvalidCastException on DBNull.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Clears NumVinculacion to DBNull; IsNumVinculacionNull then returns true.
            /// </summary>
            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ReliquidacionListaDataTable : TypedTableBase<ReliquidacionListaRow>
        {

            /// <summary>
            /// Four columns added by name with no fields: NumVinculacion 0, FechaIni 1, FechaFin 2,
            /// CodEmpleado 3. Rows reach them by name, so they work whether or not InitVars runs.
            /// </summary>
            public ReliquidacionListaDataTable()
            {
                this.TableName = "ReliquidacionLista";
                this.Columns.Add("NumVinculacion", typeof(decimal));
                this.Columns.Add("FechaIni", typeof(DateTime));
                this.Columns.Add("FechaFin", typeof(DateTime));
                this.Columns.Add("CodEmpleado", typeof(decimal));
            }

            /// <summary>
            /// Copies only the name; no columns are created.
            /// </summary>
            internal ReliquidacionListaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// There is nothing to rebind, because this table keeps no column fields.
            /// </summary>
            internal void InitVars()
            {
            }

            /// <summary>
            /// Deserialization constructor; the base restores the four columns by name along with
            /// the rows.
            /// </summary>
            protected ReliquidacionListaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Counts the reliquidation rows, including Deleted ones.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Returns the row at that position cast to the typed row.
            /// </summary>
            public ReliquidacionListaRow this[int index]
            {
                get { return (ReliquidacionListaRow)this.Rows[index]; }
            }

            /// <summary>
            /// The four cells of a new row start as DBNull.
            /// </summary>
            public ReliquidacionListaRow NewReliquidacionListaRow()
            {
                return (ReliquidacionListaRow)this.NewRow();
            }

            /// <summary>
            /// No key, so the same link and range may be added more than once.
            /// </summary>
            public void AddReliquidacionListaRow(ReliquidacionListaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this; a clone carries the four named columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ReliquidacionListaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ReliquidacionListaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ReliquidacionListaRow);
            }
        }

        public partial class ReliquidacionListaRow : DataRow
        {
            /// <summary>
            /// Each access looks the column up by name. If the table has no NumVinculacion column,
            /// the indexer throws ArgumentException.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                // Name-based test that is true while the cell holds DBNull.
                return this.IsNull("NumVinculacion");
            }

            public DateTime FechaIni
            {
                // Throws InvalidCastException when FechaIni is DBNull.
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull("FechaIni");
            }

            public DateTime FechaFin
            {
                // Same rule for FechaFin; test IsFechaFinNull first.
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull("FechaFin");
            }

            public decimal CodEmpleado
            {
                // The decimal cast throws on DBNull; IsCodEmpleadoNull guards it.
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public bool IsCodEmpleadoNull()
            {
                return this.IsNull("CodEmpleado");
            }

            private ReliquidacionListaDataTable tabla;

            /// <summary>
            /// The builder supplies the owning table, so the cast to ReliquidacionListaDataTable
            /// holds for rows this table creates.
            /// </summary>
            internal ReliquidacionListaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ReliquidacionListaDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class LiqFraccionDataTable : TypedTableBase<LiqFraccionRow>
        {
            /// <summary>
            /// Two date columns. This table also offers an overload that builds and adds a row from
            /// two dates in one call.
            /// </summary>
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;

            /// <summary>
            /// FechaIni is at index 0 and FechaFin at 1.
            /// </summary>
            public LiqFraccionDataTable()
            {
                this.TableName = "LiqFraccion";
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            /// <summary>
            /// Writes both cells by name, adds the row and returns it; no key exists to fail. For
            /// example, AddLiqFraccionRow(a, b) yields a row with FechaIni a, FechaFin b and
            /// RowState Added.
            /// </summary>
            public LiqFraccionRow AddLiqFraccionRow(DateTime FechaIni, DateTime FechaFin)
            {
                LiqFraccionRow row = (LiqFraccionRow)this.NewRow();
                row["FechaIni"] = FechaIni;
                row["FechaFin"] = FechaFin;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Copies only the name from the given table.
            /// </summary>
            internal LiqFraccionDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the two date fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
            }

            protected LiqFraccionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            /// <summary>
            /// Counts the fractions held, including rows marked Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public LiqFraccionRow this[int index]
            {
                get { return (LiqFraccionRow)this.Rows[index]; }
            }

            /// <summary>
            /// A new row starts with both dates as DBNull.
            /// </summary>
            public LiqFraccionRow NewLiqFraccionRow()
            {
                return (LiqFraccionRow)this.NewRow();
            }

            /// <summary>
            /// Overload for a prepared row. The compiler picks it when the argument is a
            /// LiqFraccionRow instead of two dates.
            /// </summary>
            public void AddLiqFraccionRow(LiqFraccionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to keep the typed table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new LiqFraccionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiqFraccionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LiqFraccionRow);
            }
        }

        public partial class LiqFraccionRow : DataRow
        {
            private LiqFraccionDataTable tabla;

            internal LiqFraccionRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table for both accessors.
                this.tabla = (LiqFraccionDataTable)this.Table;
            }

            public DateTime FechaIni
            {
                // Throws InvalidCastException when FechaIni is DBNull.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            /// <summary>
            /// Clears FechaFin to DBNull; IsFechaFinNull then returns true.
            /// </summary>
            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ProcesoLiquidacionDataTable : TypedTableBase<ProcesoLiquidacionRow>
        {

            /// <summary>
            /// Only the name is set. The class declares no columns, so rows carry only columns
            /// added later and have no typed accessors.
            /// </summary>
            public ProcesoLiquidacionDataTable()
            {
                this.TableName = "ProcesoLiquidacion";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal ProcesoLiquidacionDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Empty because the table keeps no column fields.
            /// </summary>
            internal void InitVars()
            {
            }

            /// <summary>
            /// Deserialization constructor; the base restores whatever columns and rows were
            /// stored.
            /// </summary>
            protected ProcesoLiquidacionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Counts rows, including Deleted ones.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ProcesoLiquidacionRow this[int index]
            {
                get { return (ProcesoLiquidacionRow)this.Rows[index]; }
            }

            /// <summary>
            /// With no columns defined, a new row has no cells until columns are added to the
            /// table.
            /// </summary>
            public ProcesoLiquidacionRow NewProcesoLiquidacionRow()
            {
                return (ProcesoLiquidacionRow)this.NewRow();
            }

            public void AddProcesoLiquidacionRow(ProcesoLiquidacionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to keep the class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ProcesoLiquidacionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProcesoLiquidacionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcesoLiquidacionRow);
            }
        }

        public partial class ProcesoLiquidacionRow : DataRow
        {
            private ProcesoLiquidacionDataTable tabla;

            internal ProcesoLiquidacionRow(DataRowBuilder rb) : base(rb)
            {
                // The row class defines no accessors; its values are reached with the DataRow
                // indexer by column name.
                this.tabla = (ProcesoLiquidacionDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class ProcesoLiquidacionDetDataTable : TypedTableBase<ProcesoLiquidacionDetRow>
        {

            /// <summary>
            /// Name only, like ProcesoLiquidacion; the row type exposes no typed columns.
            /// </summary>
            public ProcesoLiquidacionDetDataTable()
            {
                this.TableName = "ProcesoLiquidacionDet";
            }

            /// <summary>
            /// Copies only the name from the argument.
            /// </summary>
            internal ProcesoLiquidacionDetDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// No column fields exist, so there is nothing to bind.
            /// </summary>
            internal void InitVars()
            {
            }

            protected ProcesoLiquidacionDetDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Rows.Count, Deleted rows included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ProcesoLiquidacionDetRow this[int index]
            {
                get { return (ProcesoLiquidacionDetRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder returns a ProcesoLiquidacionDetRow.
            /// </summary>
            public ProcesoLiquidacionDetRow NewProcesoLiquidacionDetRow()
            {
                return (ProcesoLiquidacionDetRow)this.NewRow();
            }

            public void AddProcesoLiquidacionDetRow(ProcesoLiquidacionDetRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the table type in clones and copies.
                return new ProcesoLiquidacionDetDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProcesoLiquidacionDetRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcesoLiquidacionDetRow);
            }
        }

        public partial class ProcesoLiquidacionDetRow : DataRow
        {
            private ProcesoLiquidacionDetDataTable tabla;

            internal ProcesoLiquidacionDetRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; any cell is read by name through the DataRow indexer.
                this.tabla = (ProcesoLiquidacionDetDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class VinculacionDataTable : TypedTableBase<VinculacionRow>
        {
            /// <summary>
            /// Five columns have fields; five more are added by name in the constructor and read by
            /// name from the row.
            /// </summary>
            private DataColumn columnaCodVacacionesMetodo;
            private DataColumn columnaFechaIngresoEmpresa;
            private DataColumn columnaCodCalendario;
            private DataColumn columnaRetiroFecha;
            private DataColumn columnaRetiroConfirmado;

            /// <summary>
            /// Positions: CodVacacionesMetodo 0, FechaIngresoEmpresa 1, CodCalendario 2,
            /// RetiroFecha 3, RetiroConfirmado 4, then the name-only columns CodEmpleado 5,
            /// FechaIngresoNomina 6, RetiroFechaLiq 7, CodVinculacionEstado 8 and RetiroDesligar 9.
            /// </summary>
            public VinculacionDataTable()
            {
                this.TableName = "Vinculacion";
                this.columnaCodVacacionesMetodo = new DataColumn("CodVacacionesMetodo", typeof(decimal));
                this.Columns.Add(this.columnaCodVacacionesMetodo);
                this.columnaFechaIngresoEmpresa = new DataColumn("FechaIngresoEmpresa", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIngresoEmpresa);
                this.columnaCodCalendario = new DataColumn("CodCalendario", typeof(decimal));
                this.Columns.Add(this.columnaCodCalendario);
                this.columnaRetiroFecha = new DataColumn("RetiroFecha", typeof(DateTime));
                this.Columns.Add(this.columnaRetiroFecha);
                this.columnaRetiroConfirmado = new DataColumn("RetiroConfirmado", typeof(string));
                this.Columns.Add(this.columnaRetiroConfirmado);
                // Columns.Add with a name and type creates the column and returns it. It is not
                // kept in a field, so access goes through its name.
                this.Columns.Add("CodEmpleado", typeof(decimal));
                this.Columns.Add("FechaIngresoNomina", typeof(DateTime));
                this.Columns.Add("RetiroFechaLiq", typeof(DateTime));
                this.Columns.Add("CodVinculacionEstado", typeof(decimal));
                this.Columns.Add("RetiroDesligar", typeof(string));
            }

            /// <summary>
            /// Copies only the name; none of the ten columns are created.
            /// </summary>
            internal VinculacionDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds only the five fields; the name-only columns need no rebinding.
            /// </summary>
            internal void InitVars()
            {
                this.columnaCodVacacionesMetodo = base.Columns["CodVacacionesMetodo"];
                this.columnaFechaIngresoEmpresa = base.Columns["FechaIngresoEmpresa"];
                this.columnaCodCalendario = base.Columns["CodCalendario"];
                this.columnaRetiroFecha = base.Columns["RetiroFecha"];
                this.columnaRetiroConfirmado = base.Columns["RetiroConfirmado"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores all ten columns with the rows.
            /// </summary>
            protected VinculacionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodVacacionesMetodoColumn
            {
                get { return this.columnaCodVacacionesMetodo; }
            }

            public DataColumn FechaIngresoEmpresaColumn
            {
                get { return this.columnaFechaIngresoEmpresa; }
            }

            public DataColumn CodCalendarioColumn
            {
                get { return this.columnaCodCalendario; }
            }

            public DataColumn RetiroFechaColumn
            {
                get { return this.columnaRetiroFecha; }
            }

            public DataColumn RetiroConfirmadoColumn
            {
                get { return this.columnaRetiroConfirmado; }
            }

            /// <summary>
            /// Counts the rows, including Deleted ones.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VinculacionRow this[int index]
            {
                get { return (VinculacionRow)this.Rows[index]; }
            }

            /// <summary>
            /// All ten cells of a new row start as DBNull.
            /// </summary>
            public VinculacionRow NewVinculacionRow()
            {
                return (VinculacionRow)this.NewRow();
            }

            /// <summary>
            /// No key, so several rows may share a CodEmpleado.
            /// </summary>
            public void AddVinculacionRow(VinculacionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, keeping the ten columns in the clone.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VinculacionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionRow);
            }
        }

        public partial class VinculacionRow : DataRow
        {
            /// <summary>
            /// Looked up by name on each access. A column name missing from the table makes the
            /// indexer throw ArgumentException.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public bool IsCodEmpleadoNull()
            {
                return this.IsNull("CodEmpleado");
            }

            public DateTime FechaIngresoNomina
            {
                // Throws InvalidCastException when FechaIngresoNomina is DBNull.
                get { return (DateTime)this["FechaIngresoNomina"]; }
                set { this["FechaIngresoNomina"] = value; }
            }

            public bool IsFechaIngresoNominaNull()
            {
                return this.IsNull("FechaIngresoNomina");
            }

            public DateTime RetiroFechaLiq
            {
                // RetiroFechaLiq is optional; read it only after IsRetiroFechaLiqNull returns
                // false.
                get { return (DateTime)this["RetiroFechaLiq"]; }
                set { this["RetiroFechaLiq"] = value; }
            }

            public bool IsRetiroFechaLiqNull()
            {
                return this.IsNull("RetiroFechaLiq");
            }

            public decimal CodVinculacionEstado
            {
                // Decimal cast; DBNull makes it throw.
                get { return (decimal)this["CodVinculacionEstado"]; }
                set { this["CodVinculacionEstado"] = value; }
            }

            public bool IsCodVinculacionEstadoNull()
            {
                return this.IsNull("CodVinculacionEstado");
            }

            public string RetiroDesligar
            {
                // Casting DBNull to string throws, so test IsRetiroDesligarNull first.
                get { return (string)this["RetiroDesligar"]; }
                set { this["RetiroDesligar"] = value; }
            }

            public bool IsRetiroDesligarNull()
            {
                return this.IsNull("RetiroDesligar");
            }

            /// <summary>
            /// Holds the owning table for the field-based accessors below.
            /// </summary>
            private VinculacionDataTable tabla;

            internal VinculacionRow(DataRowBuilder rb) : base(rb)
            {
                // The builder binds the row to this table type, so the cast holds.
                this.tabla = (VinculacionDataTable)this.Table;
            }

            public decimal CodVacacionesMetodo
            {
                // Throws on DBNull like every getter of this row.
                get { return (decimal)this[this.tabla.CodVacacionesMetodoColumn]; }
                set { this[this.tabla.CodVacacionesMetodoColumn] = value; }
            }

            public DateTime FechaIngresoEmpresa
            {
                // Returns the stored DateTime unchanged, time part included.
                get { return (DateTime)this[this.tabla.FechaIngresoEmpresaColumn]; }
                set { this[this.tabla.FechaIngresoEmpresaColumn] = value; }
            }

            public decimal CodCalendario
            {
                get { return (decimal)this[this.tabla.CodCalendarioColumn]; }
                set { this[this.tabla.CodCalendarioColumn] = value; }
            }

            public DateTime RetiroFecha
            {
                get { return (DateTime)this[this.tabla.RetiroFechaColumn]; }
                set { this[this.tabla.RetiroFechaColumn] = value; }
            }

            /// <summary>
            /// RetiroConfirmado is a string; comparing it against a flag value is left to callers.
            /// </summary>
            public string RetiroConfirmado
            {
                get { return (string)this[this.tabla.RetiroConfirmadoColumn]; }
                set { this[this.tabla.RetiroConfirmadoColumn] = value; }
            }

            public bool IsCodVacacionesMetodoNull()
            {
                return this.IsNull(this.tabla.CodVacacionesMetodoColumn);
            }

            public void SetCodVacacionesMetodoNull()
            {
                this[this.tabla.CodVacacionesMetodoColumn] = DBNull.Value;
            }

            public bool IsFechaIngresoEmpresaNull()
            {
                return this.IsNull(this.tabla.FechaIngresoEmpresaColumn);
            }

            public void SetFechaIngresoEmpresaNull()
            {
                this[this.tabla.FechaIngresoEmpresaColumn] = DBNull.Value;
            }

            public bool IsCodCalendarioNull()
            {
                return this.IsNull(this.tabla.CodCalendarioColumn);
            }

            public void SetCodCalendarioNull()
            {
                this[this.tabla.CodCalendarioColumn] = DBNull.Value;
            }

            public bool IsRetiroFechaNull()
            {
                return this.IsNull(this.tabla.RetiroFechaColumn);
            }

            /// <summary>
            /// Clears RetiroFecha to DBNull; the RetiroFecha getter then throws.
            /// </summary>
            public void SetRetiroFechaNull()
            {
                this[this.tabla.RetiroFechaColumn] = DBNull.Value;
            }

            public bool IsRetiroConfirmadoNull()
            {
                return this.IsNull(this.tabla.RetiroConfirmadoColumn);
            }

            public void SetRetiroConfirmadoNull()
            {
                this[this.tabla.RetiroConfirmadoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class PensionadoDataTable : TypedTableBase<PensionadoRow>
        {

            /// <summary>
            /// Name only; Pensionado rows expose no typed columns.
            /// </summary>
            public PensionadoDataTable()
            {
                this.TableName = "Pensionado";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal PensionadoDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Empty, because the table holds no column fields.
            /// </summary>
            internal void InitVars()
            {
            }

            protected PensionadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Rows.Count, counting Deleted rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public PensionadoRow this[int index]
            {
                get { return (PensionadoRow)this.Rows[index]; }
            }

            /// <summary>
            /// With no columns defined here, the new row has no cells of its own.
            /// </summary>
            public PensionadoRow NewPensionadoRow()
            {
                return (PensionadoRow)this.NewRow();
            }

            public void AddPensionadoRow(PensionadoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this for the Pensionado type.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PensionadoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PensionadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PensionadoRow);
            }
        }

        public partial class PensionadoRow : DataRow
        {
            private PensionadoDataTable tabla;

            internal PensionadoRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; cells are read by name through the DataRow indexer.
                this.tabla = (PensionadoDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class VinculacionListaDataTable : TypedTableBase<VinculacionListaRow>
        {
            /// <summary>
            /// Three columns matching RetroActivoLista by name, but as separate column objects of
            /// this table.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;

            /// <summary>
            /// NumVinculacion is at 0, FechaIni at 1 and FechaFin at 2.
            /// </summary>
            public VinculacionListaDataTable()
            {
                this.TableName = "VinculacionLista";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal VinculacionListaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the three fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaNumVinculacion = base.Columns["NumVinculacion"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
            }

            protected VinculacionListaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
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

            /// <summary>
            /// Counts the listed links, Deleted rows included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VinculacionListaRow this[int index]
            {
                get { return (VinculacionListaRow)this.Rows[index]; }
            }

            /// <summary>
            /// All three cells start as DBNull.
            /// </summary>
            public VinculacionListaRow NewVinculacionListaRow()
            {
                return (VinculacionListaRow)this.NewRow();
            }

            /// <summary>
            /// No key, so the same link may appear more than once.
            /// </summary>
            public void AddVinculacionListaRow(VinculacionListaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps VinculacionListaDataTable as the type of clones and copies.
                return new VinculacionListaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionListaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionListaRow);
            }
        }

        public partial class VinculacionListaRow : DataRow
        {
            private VinculacionListaDataTable tabla;

            internal VinculacionListaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VinculacionListaDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // The decimal cast throws when NumVinculacion is DBNull.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public DateTime FechaIni
            {
                // Throws InvalidCastException on a DBNull FechaIni.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                // Clears FechaFin to DBNull.
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class LiquidacionMensajeDataTable : TypedTableBase<LiquidacionMensajeRow>
        {

            /// <summary>
            /// Name only; LiquidacionMensaje rows carry no typed columns.
            /// </summary>
            public LiquidacionMensajeDataTable()
            {
                this.TableName = "LiquidacionMensaje";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal LiquidacionMensajeDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Nothing to rebind.
            /// </summary>
            internal void InitVars()
            {
            }

            protected LiquidacionMensajeDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Counts rows, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public LiquidacionMensajeRow this[int index]
            {
                get { return (LiquidacionMensajeRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder below returns the typed row.
            /// </summary>
            public LiquidacionMensajeRow NewLiquidacionMensajeRow()
            {
                return (LiquidacionMensajeRow)this.NewRow();
            }

            public void AddLiquidacionMensajeRow(LiquidacionMensajeRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new LiquidacionMensajeDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiquidacionMensajeRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LiquidacionMensajeRow);
            }
        }

        public partial class LiquidacionMensajeRow : DataRow
        {
            private LiquidacionMensajeDataTable tabla;

            internal LiquidacionMensajeRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; values are read by name through the DataRow indexer.
                this.tabla = (LiquidacionMensajeDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class VinculacionDetDataTable : TypedTableBase<VinculacionDetRow>
        {
            /// <summary>
            /// Seven columns with fields, FechaIni to FrecuenciaFechaFin, and fourteen more added
            /// by name only: twenty-one in all.
            /// </summary>
            private DataColumn columnaFechaIni;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaCodSituacionLaboral;
            private DataColumn columnaFechaIniLiq;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFrecuenciaFechaIni;
            private DataColumn columnaFrecuenciaFechaFin;

            /// <summary>
            /// The field columns occupy positions 0 to 6, FechaIni through FrecuenciaFechaFin. The
            /// name-only columns follow, from CodCentroCosto at 7 to CodCargoTipo at 20.
            /// </summary>
            public VinculacionDetDataTable()
            {
                this.TableName = "VinculacionDet";
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaCodSituacionLaboral = new DataColumn("CodSituacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodSituacionLaboral);
                this.columnaFechaIniLiq = new DataColumn("FechaIniLiq", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIniLiq);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFrecuenciaFechaIni = new DataColumn("FrecuenciaFechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFrecuenciaFechaIni);
                this.columnaFrecuenciaFechaFin = new DataColumn("FrecuenciaFechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFrecuenciaFechaFin);
                // Of the name-only columns, CodEsquema, Basico, RefNumVinculacion, BasicoEncargo,
                // HorasTrab, CodNivelContratacion and CodFrecuencia are decimals, and the other
                // seven are strings.
                this.Columns.Add("CodCentroCosto", typeof(string));
                this.Columns.Add("CodEsquema", typeof(decimal));
                this.Columns.Add("CodCargo", typeof(string));
                this.Columns.Add("Basico", typeof(decimal));
                this.Columns.Add("Grado", typeof(string));
                this.Columns.Add("CodCargoEmpresa", typeof(string));
                this.Columns.Add("RefNumVinculacion", typeof(decimal));
                this.Columns.Add("CodEncargo", typeof(string));
                this.Columns.Add("BasicoEncargo", typeof(decimal));
                this.Columns.Add("GradoEncargo", typeof(string));
                this.Columns.Add("HorasTrab", typeof(decimal));
                this.Columns.Add("CodNivelContratacion", typeof(decimal));
                this.Columns.Add("CodFrecuencia", typeof(decimal));
                this.Columns.Add("CodCargoTipo", typeof(string));
            }

            /// <summary>
            /// Copies only the name; none of the twenty-one columns are created.
            /// </summary>
            internal VinculacionDetDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the seven fields. The fourteen name-only columns are found by name on every
            /// access.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaVinculacionDet = base.Columns["VinculacionDet"];
                this.columnaCodSituacionLaboral = base.Columns["CodSituacionLaboral"];
                this.columnaFechaIniLiq = base.Columns["FechaIniLiq"];
                this.columnaFechaFin = base.Columns["FechaFin"];
                this.columnaFrecuenciaFechaIni = base.Columns["FrecuenciaFechaIni"];
                this.columnaFrecuenciaFechaFin = base.Columns["FrecuenciaFechaFin"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores all columns and rows.
            /// </summary>
            protected VinculacionDetDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn CodSituacionLaboralColumn
            {
                get { return this.columnaCodSituacionLaboral; }
            }

            public DataColumn FechaIniLiqColumn
            {
                get { return this.columnaFechaIniLiq; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FrecuenciaFechaIniColumn
            {
                get { return this.columnaFrecuenciaFechaIni; }
            }

            public DataColumn FrecuenciaFechaFinColumn
            {
                get { return this.columnaFrecuenciaFechaFin; }
            }

            /// <summary>
            /// Counts the detail rows, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VinculacionDetRow this[int index]
            {
                get { return (VinculacionDetRow)this.Rows[index]; }
            }

            /// <summary>
            /// All twenty-one cells of a new row start as DBNull.
            /// </summary>
            public VinculacionDetRow NewVinculacionDetRow()
            {
                return (VinculacionDetRow)this.NewRow();
            }

            /// <summary>
            /// No key, so several detail rows may share FechaIni.
            /// </summary>
            public void AddVinculacionDetRow(VinculacionDetRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to keep the detail table type.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VinculacionDetDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionDetRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionDetRow);
            }
        }

        public partial class VinculacionDetRow : DataRow
        {
            public string CodCentroCosto
            {
                // Looked up by name on each call; a missing column throws ArgumentException.
                get { return (string)this["CodCentroCosto"]; }
                set { this["CodCentroCosto"] = value; }
            }

            public bool IsCodCentroCostoNull()
            {
                return this.IsNull("CodCentroCosto");
            }

            public decimal CodEsquema
            {
                get { return (decimal)this["CodEsquema"]; }
                set { this["CodEsquema"] = value; }
            }

            public bool IsCodEsquemaNull()
            {
                return this.IsNull("CodEsquema");
            }

            public string CodCargo
            {
                get { return (string)this["CodCargo"]; }
                set { this["CodCargo"] = value; }
            }

            public bool IsCodCargoNull()
            {
                return this.IsNull("CodCargo");
            }

            public decimal Basico
            {
                // Basico is decimal while Grado, just below, is a string; each throws on DBNull.
                get { return (decimal)this["Basico"]; }
                set { this["Basico"] = value; }
            }

            public bool IsBasicoNull()
            {
                return this.IsNull("Basico");
            }

            public string Grado
            {
                get { return (string)this["Grado"]; }
                set { this["Grado"] = value; }
            }

            public bool IsGradoNull()
            {
                return this.IsNull("Grado");
            }

            public string CodCargoEmpresa
            {
                get { return (string)this["CodCargoEmpresa"]; }
                set { this["CodCargoEmpresa"] = value; }
            }

            public bool IsCodCargoEmpresaNull()
            {
                return this.IsNull("CodCargoEmpresa");
            }

            public decimal RefNumVinculacion
            {
                // RefNumVinculacion is decimal and optional; guard reads with
                // IsRefNumVinculacionNull.
                get { return (decimal)this["RefNumVinculacion"]; }
                set { this["RefNumVinculacion"] = value; }
            }

            public bool IsRefNumVinculacionNull()
            {
                return this.IsNull("RefNumVinculacion");
            }

            public string CodEncargo
            {
                get { return (string)this["CodEncargo"]; }
                set { this["CodEncargo"] = value; }
            }

            public bool IsCodEncargoNull()
            {
                return this.IsNull("CodEncargo");
            }

            public decimal BasicoEncargo
            {
                // BasicoEncargo follows the same DBNull rule as Basico.
                get { return (decimal)this["BasicoEncargo"]; }
                set { this["BasicoEncargo"] = value; }
            }

            public bool IsBasicoEncargoNull()
            {
                return this.IsNull("BasicoEncargo");
            }

            public string GradoEncargo
            {
                get { return (string)this["GradoEncargo"]; }
                set { this["GradoEncargo"] = value; }
            }

            public bool IsGradoEncargoNull()
            {
                return this.IsNull("GradoEncargo");
            }

            public decimal HorasTrab
            {
                // HorasTrab is decimal and stored as given.
                get { return (decimal)this["HorasTrab"]; }
                set { this["HorasTrab"] = value; }
            }

            public bool IsHorasTrabNull()
            {
                return this.IsNull("HorasTrab");
            }

            public decimal CodNivelContratacion
            {
                get { return (decimal)this["CodNivelContratacion"]; }
                set { this["CodNivelContratacion"] = value; }
            }

            public bool IsCodNivelContratacionNull()
            {
                return this.IsNull("CodNivelContratacion");
            }

            public decimal CodFrecuencia
            {
                get { return (decimal)this["CodFrecuencia"]; }
                set { this["CodFrecuencia"] = value; }
            }

            public bool IsCodFrecuenciaNull()
            {
                return this.IsNull("CodFrecuencia");
            }

            public string CodCargoTipo
            {
                get { return (string)this["CodCargoTipo"]; }
                set { this["CodCargoTipo"] = value; }
            }

            public bool IsCodCargoTipoNull()
            {
                return this.IsNull("CodCargoTipo");
            }

            /// <summary>
            /// Holds the owning table for the seven field-based accessors below.
            /// </summary>
            private VinculacionDetDataTable tabla;

            internal VinculacionDetRow(DataRowBuilder rb) : base(rb)
            {
                // The builder binds the row to this table type, so the cast holds.
                this.tabla = (VinculacionDetDataTable)this.Table;
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public decimal VinculacionDet
            {
                // VinculacionDet names both this decimal column and the table; this property reads
                // the column.
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public decimal CodSituacionLaboral
            {
                get { return (decimal)this[this.tabla.CodSituacionLaboralColumn]; }
                set { this[this.tabla.CodSituacionLaboralColumn] = value; }
            }

            public DateTime FechaIniLiq
            {
                // FechaIniLiq is a separate cell from FechaIni; each may be DBNull on its own.
                get { return (DateTime)this[this.tabla.FechaIniLiqColumn]; }
                set { this[this.tabla.FechaIniLiqColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FrecuenciaFechaIni
            {
                get { return (DateTime)this[this.tabla.FrecuenciaFechaIniColumn]; }
                set { this[this.tabla.FrecuenciaFechaIniColumn] = value; }
            }

            public DateTime FrecuenciaFechaFin
            {
                // Throws on DBNull like the other date getters.
                get { return (DateTime)this[this.tabla.FrecuenciaFechaFinColumn]; }
                set { this[this.tabla.FrecuenciaFechaFinColumn] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsVinculacionDetNull()
            {
                return this.IsNull(this.tabla.VinculacionDetColumn);
            }

            public void SetVinculacionDetNull()
            {
                this[this.tabla.VinculacionDetColumn] = DBNull.Value;
            }

            public bool IsCodSituacionLaboralNull()
            {
                return this.IsNull(this.tabla.CodSituacionLaboralColumn);
            }

            public void SetCodSituacionLaboralNull()
            {
                this[this.tabla.CodSituacionLaboralColumn] = DBNull.Value;
            }

            public bool IsFechaIniLiqNull()
            {
                return this.IsNull(this.tabla.FechaIniLiqColumn);
            }

            public void SetFechaIniLiqNull()
            {
                this[this.tabla.FechaIniLiqColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsFrecuenciaFechaIniNull()
            {
                return this.IsNull(this.tabla.FrecuenciaFechaIniColumn);
            }

            public void SetFrecuenciaFechaIniNull()
            {
                this[this.tabla.FrecuenciaFechaIniColumn] = DBNull.Value;
            }

            public bool IsFrecuenciaFechaFinNull()
            {
                return this.IsNull(this.tabla.FrecuenciaFechaFinColumn);
            }

            /// <summary>
            /// Clears FrecuenciaFechaFin to DBNull.
            /// </summary>
            public void SetFrecuenciaFechaFinNull()
            {
                this[this.tabla.FrecuenciaFechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ContratoDataTable : TypedTableBase<ContratoRow>
        {

            /// <summary>
            /// Name only; Contrato rows expose no typed columns.
            /// </summary>
            public ContratoDataTable()
            {
                this.TableName = "Contrato";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal ContratoDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Nothing to rebind.
            /// </summary>
            internal void InitVars()
            {
            }

            protected ContratoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Rows.Count, Deleted rows included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ContratoRow this[int index]
            {
                get { return (ContratoRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder returns a ContratoRow.
            /// </summary>
            public ContratoRow NewContratoRow()
            {
                return (ContratoRow)this.NewRow();
            }

            public void AddContratoRow(ContratoRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the Contrato type in clones.
                return new ContratoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ContratoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ContratoRow);
            }
        }

        public partial class ContratoRow : DataRow
        {
            private ContratoDataTable tabla;

            internal ContratoRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; cells are read by column name.
                this.tabla = (ContratoDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class VacacionesTomarDataTable : TypedTableBase<VacacionesTomarRow>
        {
            /// <summary>
            /// Two date columns, with FechaIni at 0 and FechaFin at 1; nothing requires FechaIni to
            /// come first in time.
            /// </summary>
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;

            public VacacionesTomarDataTable()
            {
                this.TableName = "VacacionesTomar";
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal VacacionesTomarDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds both date fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
            }

            protected VacacionesTomarDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            /// <summary>
            /// Counts the vacation ranges held.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VacacionesTomarRow this[int index]
            {
                get { return (VacacionesTomarRow)this.Rows[index]; }
            }

            /// <summary>
            /// Both cells of a new row start as DBNull.
            /// </summary>
            public VacacionesTomarRow NewVacacionesTomarRow()
            {
                return (VacacionesTomarRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException only for a row attached elsewhere.
            /// </summary>
            public void AddVacacionesTomarRow(VacacionesTomarRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new VacacionesTomarDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesTomarRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesTomarRow);
            }
        }

        public partial class VacacionesTomarRow : DataRow
        {
            private VacacionesTomarDataTable tabla;

            internal VacacionesTomarRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesTomarDataTable)this.Table;
            }

            public DateTime FechaIni
            {
                // Throws InvalidCastException on a DBNull FechaIni.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                // Clears FechaFin to DBNull.
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class CargoListaDataTable : TypedTableBase<CargoListaRow>
        {
            /// <summary>
            /// Two string columns, CodCargo at 0 and Grado at 1, with no key, so the same pair may
            /// repeat.
            /// </summary>
            private DataColumn columnaCodCargo;
            private DataColumn columnaGrado;

            public CargoListaDataTable()
            {
                this.TableName = "CargoLista";
                this.columnaCodCargo = new DataColumn("CodCargo", typeof(string));
                this.Columns.Add(this.columnaCodCargo);
                this.columnaGrado = new DataColumn("Grado", typeof(string));
                this.Columns.Add(this.columnaGrado);
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal CargoListaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the two string fields.
            /// </summary>
            internal void InitVars()
            {
                this.columnaCodCargo = base.Columns["CodCargo"];
                this.columnaGrado = base.Columns["Grado"];
            }

            protected CargoListaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodCargoColumn
            {
                get { return this.columnaCodCargo; }
            }

            public DataColumn GradoColumn
            {
                get { return this.columnaGrado; }
            }

            /// <summary>
            /// Counts the cargo rows, duplicates included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CargoListaRow this[int index]
            {
                get { return (CargoListaRow)this.Rows[index]; }
            }

            /// <summary>
            /// Both cells start as DBNull.
            /// </summary>
            public CargoListaRow NewCargoListaRow()
            {
                return (CargoListaRow)this.NewRow();
            }

            public void AddCargoListaRow(CargoListaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the CargoLista type in clones.
                return new CargoListaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CargoListaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CargoListaRow);
            }
        }

        public partial class CargoListaRow : DataRow
        {
            private CargoListaDataTable tabla;

            internal CargoListaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CargoListaDataTable)this.Table;
            }

            public string CodCargo
            {
                // Casting DBNull to string throws, so test IsCodCargoNull before reading.
                get { return (string)this[this.tabla.CodCargoColumn]; }
                set { this[this.tabla.CodCargoColumn] = value; }
            }

            public string Grado
            {
                // Grado is kept as text, so a value such as 07 keeps its leading zero.
                get { return (string)this[this.tabla.GradoColumn]; }
                set { this[this.tabla.GradoColumn] = value; }
            }

            public bool IsCodCargoNull()
            {
                return this.IsNull(this.tabla.CodCargoColumn);
            }

            public void SetCodCargoNull()
            {
                this[this.tabla.CodCargoColumn] = DBNull.Value;
            }

            public bool IsGradoNull()
            {
                return this.IsNull(this.tabla.GradoColumn);
            }

            public void SetGradoNull()
            {
                // Clears Grado to DBNull.
                this[this.tabla.GradoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class SentenciaDataTable : TypedTableBase<SentenciaRow>
        {
            /// <summary>
            /// CodConceptoGrupo is a string at 0 and CodTablaAjuste a decimal at 1.
            /// </summary>
            private DataColumn columnaCodConceptoGrupo;
            private DataColumn columnaCodTablaAjuste;

            public SentenciaDataTable()
            {
                this.TableName = "Sentencia";
                this.columnaCodConceptoGrupo = new DataColumn("CodConceptoGrupo", typeof(string));
                this.Columns.Add(this.columnaCodConceptoGrupo);
                this.columnaCodTablaAjuste = new DataColumn("CodTablaAjuste", typeof(decimal));
                this.Columns.Add(this.columnaCodTablaAjuste);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal SentenciaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds both fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaCodConceptoGrupo = base.Columns["CodConceptoGrupo"];
                this.columnaCodTablaAjuste = base.Columns["CodTablaAjuste"];
            }

            protected SentenciaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConceptoGrupoColumn
            {
                get { return this.columnaCodConceptoGrupo; }
            }

            public DataColumn CodTablaAjusteColumn
            {
                get { return this.columnaCodTablaAjuste; }
            }

            /// <summary>
            /// Counts the rows, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public SentenciaRow this[int index]
            {
                get { return (SentenciaRow)this.Rows[index]; }
            }

            /// <summary>
            /// Both cells of a new row start as DBNull.
            /// </summary>
            public SentenciaRow NewSentenciaRow()
            {
                return (SentenciaRow)this.NewRow();
            }

            public void AddSentenciaRow(SentenciaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new SentenciaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SentenciaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SentenciaRow);
            }
        }

        public partial class SentenciaRow : DataRow
        {
            private SentenciaDataTable tabla;

            internal SentenciaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (SentenciaDataTable)this.Table;
            }

            public string CodConceptoGrupo
            {
                // Throws InvalidCastException when CodConceptoGrupo is DBNull.
                get { return (string)this[this.tabla.CodConceptoGrupoColumn]; }
                set { this[this.tabla.CodConceptoGrupoColumn] = value; }
            }

            public decimal CodTablaAjuste
            {
                // The decimal cast throws on DBNull; IsCodTablaAjusteNull guards it.
                get { return (decimal)this[this.tabla.CodTablaAjusteColumn]; }
                set { this[this.tabla.CodTablaAjusteColumn] = value; }
            }

            public bool IsCodConceptoGrupoNull()
            {
                return this.IsNull(this.tabla.CodConceptoGrupoColumn);
            }

            public void SetCodConceptoGrupoNull()
            {
                this[this.tabla.CodConceptoGrupoColumn] = DBNull.Value;
            }

            public bool IsCodTablaAjusteNull()
            {
                return this.IsNull(this.tabla.CodTablaAjusteColumn);
            }

            public void SetCodTablaAjusteNull()
            {
                this[this.tabla.CodTablaAjusteColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ProcesoAdicionalDataTable : TypedTableBase<ProcesoAdicionalRow>
        {
            /// <summary>
            /// Months and days for the cut-off and the liquidation are separate decimals. Nothing
            /// here checks ranges, so 13 as a month or 31 in a 30-day month is stored as given.
            /// </summary>
            private DataColumn columnaMesCorte;
            private DataColumn columnaDiaCorte;
            private DataColumn columnaMesLiquidacion;
            private DataColumn columnaDiaLiquidacion;
            private DataColumn columnaCodConceptoGrupo;
            private DataColumn columnaCodProceso;

            /// <summary>
            /// Positions: MesCorte 0, DiaCorte 1, MesLiquidacion 2, DiaLiquidacion 3,
            /// CodConceptoGrupo 4, CodProceso 5.
            /// </summary>
            public ProcesoAdicionalDataTable()
            {
                this.TableName = "ProcesoAdicional";
                this.columnaMesCorte = new DataColumn("MesCorte", typeof(decimal));
                this.Columns.Add(this.columnaMesCorte);
                this.columnaDiaCorte = new DataColumn("DiaCorte", typeof(decimal));
                this.Columns.Add(this.columnaDiaCorte);
                this.columnaMesLiquidacion = new DataColumn("MesLiquidacion", typeof(decimal));
                this.Columns.Add(this.columnaMesLiquidacion);
                this.columnaDiaLiquidacion = new DataColumn("DiaLiquidacion", typeof(decimal));
                this.Columns.Add(this.columnaDiaLiquidacion);
                this.columnaCodConceptoGrupo = new DataColumn("CodConceptoGrupo", typeof(string));
                this.Columns.Add(this.columnaCodConceptoGrupo);
                this.columnaCodProceso = new DataColumn("CodProceso", typeof(decimal));
                this.Columns.Add(this.columnaCodProceso);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal ProcesoAdicionalDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the six fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaMesCorte = base.Columns["MesCorte"];
                this.columnaDiaCorte = base.Columns["DiaCorte"];
                this.columnaMesLiquidacion = base.Columns["MesLiquidacion"];
                this.columnaDiaLiquidacion = base.Columns["DiaLiquidacion"];
                this.columnaCodConceptoGrupo = base.Columns["CodConceptoGrupo"];
                this.columnaCodProceso = base.Columns["CodProceso"];
            }

            protected ProcesoAdicionalDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn MesCorteColumn
            {
                get { return this.columnaMesCorte; }
            }

            public DataColumn DiaCorteColumn
            {
                get { return this.columnaDiaCorte; }
            }

            public DataColumn MesLiquidacionColumn
            {
                get { return this.columnaMesLiquidacion; }
            }

            public DataColumn DiaLiquidacionColumn
            {
                get { return this.columnaDiaLiquidacion; }
            }

            public DataColumn CodConceptoGrupoColumn
            {
                get { return this.columnaCodConceptoGrupo; }
            }

            public DataColumn CodProcesoColumn
            {
                get { return this.columnaCodProceso; }
            }

            /// <summary>
            /// Counts the rows held.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ProcesoAdicionalRow this[int index]
            {
                get { return (ProcesoAdicionalRow)this.Rows[index]; }
            }

            /// <summary>
            /// All six cells start as DBNull.
            /// </summary>
            public ProcesoAdicionalRow NewProcesoAdicionalRow()
            {
                return (ProcesoAdicionalRow)this.NewRow();
            }

            public void AddProcesoAdicionalRow(ProcesoAdicionalRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the ProcesoAdicional type in clones.
                return new ProcesoAdicionalDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProcesoAdicionalRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcesoAdicionalRow);
            }
        }

        public partial class ProcesoAdicionalRow : DataRow
        {
            private ProcesoAdicionalDataTable tabla;

            internal ProcesoAdicionalRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ProcesoAdicionalDataTable)this.Table;
            }

            public decimal MesCorte
            {
                // The decimal cast throws on DBNull; MesCorte holds whatever number was stored,
                // fractions included.
                get { return (decimal)this[this.tabla.MesCorteColumn]; }
                set { this[this.tabla.MesCorteColumn] = value; }
            }

            public decimal DiaCorte
            {
                get { return (decimal)this[this.tabla.DiaCorteColumn]; }
                set { this[this.tabla.DiaCorteColumn] = value; }
            }

            public decimal MesLiquidacion
            {
                get { return (decimal)this[this.tabla.MesLiquidacionColumn]; }
                set { this[this.tabla.MesLiquidacionColumn] = value; }
            }

            public decimal DiaLiquidacion
            {
                get { return (decimal)this[this.tabla.DiaLiquidacionColumn]; }
                set { this[this.tabla.DiaLiquidacionColumn] = value; }
            }

            public string CodConceptoGrupo
            {
                // CodConceptoGrupo is the only string column here.
                get { return (string)this[this.tabla.CodConceptoGrupoColumn]; }
                set { this[this.tabla.CodConceptoGrupoColumn] = value; }
            }

            public decimal CodProceso
            {
                get { return (decimal)this[this.tabla.CodProcesoColumn]; }
                set { this[this.tabla.CodProcesoColumn] = value; }
            }

            public bool IsMesCorteNull()
            {
                return this.IsNull(this.tabla.MesCorteColumn);
            }

            public void SetMesCorteNull()
            {
                this[this.tabla.MesCorteColumn] = DBNull.Value;
            }

            public bool IsDiaCorteNull()
            {
                return this.IsNull(this.tabla.DiaCorteColumn);
            }

            public void SetDiaCorteNull()
            {
                this[this.tabla.DiaCorteColumn] = DBNull.Value;
            }

            public bool IsMesLiquidacionNull()
            {
                return this.IsNull(this.tabla.MesLiquidacionColumn);
            }

            public void SetMesLiquidacionNull()
            {
                this[this.tabla.MesLiquidacionColumn] = DBNull.Value;
            }

            public bool IsDiaLiquidacionNull()
            {
                return this.IsNull(this.tabla.DiaLiquidacionColumn);
            }

            public void SetDiaLiquidacionNull()
            {
                this[this.tabla.DiaLiquidacionColumn] = DBNull.Value;
            }

            public bool IsCodConceptoGrupoNull()
            {
                return this.IsNull(this.tabla.CodConceptoGrupoColumn);
            }

            public void SetCodConceptoGrupoNull()
            {
                this[this.tabla.CodConceptoGrupoColumn] = DBNull.Value;
            }

            public bool IsCodProcesoNull()
            {
                return this.IsNull(this.tabla.CodProcesoColumn);
            }

            public void SetCodProcesoNull()
            {
                // Clears CodProceso to DBNull.
                this[this.tabla.CodProcesoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class MultiPeriodoListaDataTable : TypedTableBase<MultiPeriodoListaRow>
        {
            /// <summary>
            /// Four columns: NumVinculacion decimal, a FechaIni and FechaFin range, and the string
            /// CodSentencia.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaCodSentencia;

            /// <summary>
            /// Positions: NumVinculacion 0, FechaIni 1, FechaFin 2, CodSentencia 3.
            /// </summary>
            public MultiPeriodoListaDataTable()
            {
                this.TableName = "MultiPeriodoLista";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaCodSentencia = new DataColumn("CodSentencia", typeof(string));
                this.Columns.Add(this.columnaCodSentencia);
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal MultiPeriodoListaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the four fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaNumVinculacion = base.Columns["NumVinculacion"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
                this.columnaCodSentencia = base.Columns["CodSentencia"];
            }

            protected MultiPeriodoListaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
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

            public DataColumn CodSentenciaColumn
            {
                get { return this.columnaCodSentencia; }
            }

            /// <summary>
            /// Counts the periods listed, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public MultiPeriodoListaRow this[int index]
            {
                get { return (MultiPeriodoListaRow)this.Rows[index]; }
            }

            /// <summary>
            /// All four cells of a new row start as DBNull.
            /// </summary>
            public MultiPeriodoListaRow NewMultiPeriodoListaRow()
            {
                return (MultiPeriodoListaRow)this.NewRow();
            }

            public void AddMultiPeriodoListaRow(MultiPeriodoListaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new MultiPeriodoListaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MultiPeriodoListaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MultiPeriodoListaRow);
            }
        }

        public partial class MultiPeriodoListaRow : DataRow
        {
            private MultiPeriodoListaDataTable tabla;

            internal MultiPeriodoListaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (MultiPeriodoListaDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // Throws on DBNull; NumVinculacion is widened from int when set with one.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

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

            public string CodSentencia
            {
                // Casting DBNull to string throws, so test IsCodSentenciaNull first.
                get { return (string)this[this.tabla.CodSentenciaColumn]; }
                set { this[this.tabla.CodSentenciaColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsCodSentenciaNull()
            {
                return this.IsNull(this.tabla.CodSentenciaColumn);
            }

            public void SetCodSentenciaNull()
            {
                // Clears CodSentencia to DBNull.
                this[this.tabla.CodSentenciaColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class PeriodosDataTable : TypedTableBase<PeriodosRow>
        {
            /// <summary>
            /// Five columns: three dates, a string CodConceptoGrupo and a decimal CodProceso.
            /// </summary>
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaNomina;
            private DataColumn columnaCodConceptoGrupo;
            private DataColumn columnaCodProceso;

            /// <summary>
            /// Positions are FechaIni 0, FechaFin 1, FechaNomina 2, CodConceptoGrupo 3 and
            /// CodProceso 4; AddPeriodosRow below depends on this order.
            /// </summary>
            public PeriodosDataTable()
            {
                this.TableName = "Periodos";
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaNomina = new DataColumn("FechaNomina", typeof(DateTime));
                this.Columns.Add(this.columnaFechaNomina);
                this.columnaCodConceptoGrupo = new DataColumn("CodConceptoGrupo", typeof(string));
                this.Columns.Add(this.columnaCodConceptoGrupo);
                this.columnaCodProceso = new DataColumn("CodProceso", typeof(decimal));
                this.Columns.Add(this.columnaCodProceso);
            }

            /// <summary>
            /// Builds, fills, adds and returns a row in one call; no key exists, so adding fails
            /// only for structural reasons.
            /// </summary>
            public PeriodosRow AddPeriodosRow(DateTime FechaIni, DateTime FechaFin, DateTime FechaNomina, string CodConceptoGrupo, decimal CodProceso)
            {
                PeriodosRow row = (PeriodosRow)this.NewRow();
                // ItemArray assigns by position, so the five values follow column order. With a
                // call (a, b, c, "G", 4m), FechaIni gets a and CodProceso gets 4. An array longer
                // than the column count throws ArgumentException.
                row.ItemArray = new object[] { FechaIni, FechaFin, FechaNomina, CodConceptoGrupo, CodProceso };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Copies only the name; AddPeriodosRow on such a table has no columns to fill and
            /// throws.
            /// </summary>
            internal PeriodosDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the five fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
                this.columnaFechaNomina = base.Columns["FechaNomina"];
                this.columnaCodConceptoGrupo = base.Columns["CodConceptoGrupo"];
                this.columnaCodProceso = base.Columns["CodProceso"];
            }

            protected PeriodosDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaNominaColumn
            {
                get { return this.columnaFechaNomina; }
            }

            public DataColumn CodConceptoGrupoColumn
            {
                get { return this.columnaCodConceptoGrupo; }
            }

            public DataColumn CodProcesoColumn
            {
                get { return this.columnaCodProceso; }
            }

            /// <summary>
            /// Counts the periods held.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public PeriodosRow this[int index]
            {
                get { return (PeriodosRow)this.Rows[index]; }
            }

            /// <summary>
            /// All five cells start as DBNull.
            /// </summary>
            public PeriodosRow NewPeriodosRow()
            {
                return (PeriodosRow)this.NewRow();
            }

            /// <summary>
            /// Overload for a prepared row, chosen when the single argument is a PeriodosRow.
            /// </summary>
            public void AddPeriodosRow(PeriodosRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the Periodos type in clones.
                return new PeriodosDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PeriodosRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PeriodosRow);
            }
        }

        public partial class PeriodosRow : DataRow
        {
            private PeriodosDataTable tabla;

            internal PeriodosRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (PeriodosDataTable)this.Table;
            }

            public DateTime FechaIni
            {
                // Throws InvalidCastException on a DBNull FechaIni.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public DateTime FechaNomina
            {
                get { return (DateTime)this[this.tabla.FechaNominaColumn]; }
                set { this[this.tabla.FechaNominaColumn] = value; }
            }

            public string CodConceptoGrupo
            {
                get { return (string)this[this.tabla.CodConceptoGrupoColumn]; }
                set { this[this.tabla.CodConceptoGrupoColumn] = value; }
            }

            public decimal CodProceso
            {
                // The decimal cast throws when CodProceso is DBNull.
                get { return (decimal)this[this.tabla.CodProcesoColumn]; }
                set { this[this.tabla.CodProcesoColumn] = value; }
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsFechaNominaNull()
            {
                return this.IsNull(this.tabla.FechaNominaColumn);
            }

            public void SetFechaNominaNull()
            {
                this[this.tabla.FechaNominaColumn] = DBNull.Value;
            }

            public bool IsCodConceptoGrupoNull()
            {
                return this.IsNull(this.tabla.CodConceptoGrupoColumn);
            }

            public void SetCodConceptoGrupoNull()
            {
                this[this.tabla.CodConceptoGrupoColumn] = DBNull.Value;
            }

            public bool IsCodProcesoNull()
            {
                return this.IsNull(this.tabla.CodProcesoColumn);
            }

            public void SetCodProcesoNull()
            {
                // Clears CodProceso to DBNull.
                this[this.tabla.CodProcesoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class NovPeriodicaDias30DataTable : TypedTableBase<NovPeriodicaDias30Row>
        {
            /// <summary>
            /// Nine columns with no key, unlike NovPeriodica, so the same concept code may appear
            /// in several rows.
            /// </summary>
            private DataColumn columnaCodConcepto;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaValor;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaValorTotal;
            private DataColumn columnaFechaRadicacion;
            private DataColumn columnaDescuentoLibranzaTipo;
            private DataColumn columnaSecuenciaNovPeriodica;

            /// <summary>
            /// Positions: CodConcepto 0, FechaIni 1, FechaFin 2, Valor 3, ValorAcumulado 4,
            /// ValorTotal 5, FechaRadicacion 6, DescuentoLibranzaTipo 7, SecuenciaNovPeriodica 8.
            /// </summary>
            public NovPeriodicaDias30DataTable()
            {
                this.TableName = "NovPeriodicaDias30";
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaFechaRadicacion = new DataColumn("FechaRadicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRadicacion);
                this.columnaDescuentoLibranzaTipo = new DataColumn("DescuentoLibranzaTipo", typeof(string));
                this.Columns.Add(this.columnaDescuentoLibranzaTipo);
                this.columnaSecuenciaNovPeriodica = new DataColumn("SecuenciaNovPeriodica", typeof(decimal));
                this.Columns.Add(this.columnaSecuenciaNovPeriodica);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal NovPeriodicaDias30DataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the nine fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaCodConcepto = base.Columns["CodConcepto"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
                this.columnaValor = base.Columns["Valor"];
                this.columnaValorAcumulado = base.Columns["ValorAcumulado"];
                this.columnaValorTotal = base.Columns["ValorTotal"];
                this.columnaFechaRadicacion = base.Columns["FechaRadicacion"];
                this.columnaDescuentoLibranzaTipo = base.Columns["DescuentoLibranzaTipo"];
                this.columnaSecuenciaNovPeriodica = base.Columns["SecuenciaNovPeriodica"];
            }

            protected NovPeriodicaDias30DataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn FechaRadicacionColumn
            {
                get { return this.columnaFechaRadicacion; }
            }

            public DataColumn DescuentoLibranzaTipoColumn
            {
                get { return this.columnaDescuentoLibranzaTipo; }
            }

            public DataColumn SecuenciaNovPeriodicaColumn
            {
                get { return this.columnaSecuenciaNovPeriodica; }
            }

            /// <summary>
            /// Counts the rows, with repeated concept codes each counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public NovPeriodicaDias30Row this[int index]
            {
                get { return (NovPeriodicaDias30Row)this.Rows[index]; }
            }

            /// <summary>
            /// All nine cells of a new row start as DBNull.
            /// </summary>
            public NovPeriodicaDias30Row NewNovPeriodicaDias30Row()
            {
                return (NovPeriodicaDias30Row)this.NewRow();
            }

            /// <summary>
            /// No key, so duplicate concept codes are accepted.
            /// </summary>
            public void AddNovPeriodicaDias30Row(NovPeriodicaDias30Row row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new NovPeriodicaDias30DataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovPeriodicaDias30Row(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(NovPeriodicaDias30Row);
            }
        }

        public partial class NovPeriodicaDias30Row : DataRow
        {
            private NovPeriodicaDias30DataTable tabla;

            internal NovPeriodicaDias30Row(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovPeriodicaDias30DataTable)this.Table;
            }

            public string CodConcepto
            {
                // Casting DBNull to string throws; test IsCodConceptoNull first.
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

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

            public decimal Valor
            {
                // Valor is stored as given; nothing here relates it to ValorAcumulado or
                // ValorTotal.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal ValorAcumulado
            {
                get { return (decimal)this[this.tabla.ValorAcumuladoColumn]; }
                set { this[this.tabla.ValorAcumuladoColumn] = value; }
            }

            public decimal ValorTotal
            {
                get { return (decimal)this[this.tabla.ValorTotalColumn]; }
                set { this[this.tabla.ValorTotalColumn] = value; }
            }

            public DateTime FechaRadicacion
            {
                get { return (DateTime)this[this.tabla.FechaRadicacionColumn]; }
                set { this[this.tabla.FechaRadicacionColumn] = value; }
            }

            public string DescuentoLibranzaTipo
            {
                get { return (string)this[this.tabla.DescuentoLibranzaTipoColumn]; }
                set { this[this.tabla.DescuentoLibranzaTipoColumn] = value; }
            }

            public decimal SecuenciaNovPeriodica
            {
                // SecuenciaNovPeriodica is decimal; it can tell rows with the same concept apart
                // where no other column does.
                get { return (decimal)this[this.tabla.SecuenciaNovPeriodicaColumn]; }
                set { this[this.tabla.SecuenciaNovPeriodicaColumn] = value; }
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

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsValorAcumuladoNull()
            {
                return this.IsNull(this.tabla.ValorAcumuladoColumn);
            }

            public void SetValorAcumuladoNull()
            {
                this[this.tabla.ValorAcumuladoColumn] = DBNull.Value;
            }

            public bool IsValorTotalNull()
            {
                return this.IsNull(this.tabla.ValorTotalColumn);
            }

            public void SetValorTotalNull()
            {
                this[this.tabla.ValorTotalColumn] = DBNull.Value;
            }

            public bool IsFechaRadicacionNull()
            {
                return this.IsNull(this.tabla.FechaRadicacionColumn);
            }

            public void SetFechaRadicacionNull()
            {
                this[this.tabla.FechaRadicacionColumn] = DBNull.Value;
            }

            public bool IsDescuentoLibranzaTipoNull()
            {
                return this.IsNull(this.tabla.DescuentoLibranzaTipoColumn);
            }

            public void SetDescuentoLibranzaTipoNull()
            {
                this[this.tabla.DescuentoLibranzaTipoColumn] = DBNull.Value;
            }

            public bool IsSecuenciaNovPeriodicaNull()
            {
                return this.IsNull(this.tabla.SecuenciaNovPeriodicaColumn);
            }

            public void SetSecuenciaNovPeriodicaNull()
            {
                // Clears SecuenciaNovPeriodica to DBNull.
                this[this.tabla.SecuenciaNovPeriodicaColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ConceptoPagoBeneficioDataTable : TypedTableBase<ConceptoPagoBeneficioRow>
        {
            /// <summary>
            /// A single string column whose name is all lower case; name-based access must use
            /// ctopagobeneficio.
            /// </summary>
            private DataColumn columnactopagobeneficio;

            /// <summary>
            /// The only column, at index 0.
            /// </summary>
            public ConceptoPagoBeneficioDataTable()
            {
                this.TableName = "ConceptoPagoBeneficio";
                this.columnactopagobeneficio = new DataColumn("ctopagobeneficio", typeof(string));
                this.Columns.Add(this.columnactopagobeneficio);
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal ConceptoPagoBeneficioDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the one field by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnactopagobeneficio = base.Columns["ctopagobeneficio"];
            }

            protected ConceptoPagoBeneficioDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ctopagobeneficioColumn
            {
                get { return this.columnactopagobeneficio; }
            }

            /// <summary>
            /// Counts the rows held, duplicates included since there is no key.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ConceptoPagoBeneficioRow this[int index]
            {
                get { return (ConceptoPagoBeneficioRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row's only cell is DBNull.
            /// </summary>
            public ConceptoPagoBeneficioRow NewConceptoPagoBeneficioRow()
            {
                return (ConceptoPagoBeneficioRow)this.NewRow();
            }

            public void AddConceptoPagoBeneficioRow(ConceptoPagoBeneficioRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the ConceptoPagoBeneficio type in clones.
                return new ConceptoPagoBeneficioDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConceptoPagoBeneficioRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ConceptoPagoBeneficioRow);
            }
        }

        public partial class ConceptoPagoBeneficioRow : DataRow
        {
            private ConceptoPagoBeneficioDataTable tabla;

            internal ConceptoPagoBeneficioRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ConceptoPagoBeneficioDataTable)this.Table;
            }

            public string ctopagobeneficio
            {
                // Throws InvalidCastException when the cell is DBNull.
                get { return (string)this[this.tabla.ctopagobeneficioColumn]; }
                set { this[this.tabla.ctopagobeneficioColumn] = value; }
            }

            public bool IsctopagobeneficioNull()
            {
                return this.IsNull(this.tabla.ctopagobeneficioColumn);
            }

            public void SetctopagobeneficioNull()
            {
                // Clears the only cell to DBNull.
                this[this.tabla.ctopagobeneficioColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class VacacionesAplazadasDerDataTable : TypedTableBase<VacacionesAplazadasDerRow>
        {
            /// <summary>
            /// Two decimals, Periodo at 0 and Dias at 1, with no key.
            /// </summary>
            private DataColumn columnaPeriodo;
            private DataColumn columnaDias;

            public VacacionesAplazadasDerDataTable()
            {
                this.TableName = "VacacionesAplazadasDer";
                this.columnaPeriodo = new DataColumn("Periodo", typeof(decimal));
                this.Columns.Add(this.columnaPeriodo);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal VacacionesAplazadasDerDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds both fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaPeriodo = base.Columns["Periodo"];
                this.columnaDias = base.Columns["Dias"];
            }

            protected VacacionesAplazadasDerDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PeriodoColumn
            {
                get { return this.columnaPeriodo; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            /// <summary>
            /// Counts the deferred-vacation rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VacacionesAplazadasDerRow this[int index]
            {
                get { return (VacacionesAplazadasDerRow)this.Rows[index]; }
            }

            /// <summary>
            /// Both cells start as DBNull.
            /// </summary>
            public VacacionesAplazadasDerRow NewVacacionesAplazadasDerRow()
            {
                return (VacacionesAplazadasDerRow)this.NewRow();
            }

            public void AddVacacionesAplazadasDerRow(VacacionesAplazadasDerRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new VacacionesAplazadasDerDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesAplazadasDerRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesAplazadasDerRow);
            }
        }

        public partial class VacacionesAplazadasDerRow : DataRow
        {
            private VacacionesAplazadasDerDataTable tabla;

            internal VacacionesAplazadasDerRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesAplazadasDerDataTable)this.Table;
            }

            public decimal Periodo
            {
                // The decimal cast throws on DBNull; IsPeriodoNull guards it.
                get { return (decimal)this[this.tabla.PeriodoColumn]; }
                set { this[this.tabla.PeriodoColumn] = value; }
            }

            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public bool IsPeriodoNull()
            {
                return this.IsNull(this.tabla.PeriodoColumn);
            }

            public void SetPeriodoNull()
            {
                this[this.tabla.PeriodoColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                // Clears Dias to DBNull.
                this[this.tabla.DiasColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class VacacionesInterrumpidasDerDataTable : TypedTableBase<VacacionesInterrumpidasDerRow>
        {
            /// <summary>
            /// Same two decimals as VacacionesAplazadasDer, built as this table's own column
            /// objects.
            /// </summary>
            private DataColumn columnaPeriodo;
            private DataColumn columnaDias;

            public VacacionesInterrumpidasDerDataTable()
            {
                this.TableName = "VacacionesInterrumpidasDer";
                this.columnaPeriodo = new DataColumn("Periodo", typeof(decimal));
                this.Columns.Add(this.columnaPeriodo);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal VacacionesInterrumpidasDerDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds Periodo and Dias by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaPeriodo = base.Columns["Periodo"];
                this.columnaDias = base.Columns["Dias"];
            }

            protected VacacionesInterrumpidasDerDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PeriodoColumn
            {
                get { return this.columnaPeriodo; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            /// <summary>
            /// Counts the rows held.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VacacionesInterrumpidasDerRow this[int index]
            {
                get { return (VacacionesInterrumpidasDerRow)this.Rows[index]; }
            }

            /// <summary>
            /// Both cells of a new row start as DBNull.
            /// </summary>
            public VacacionesInterrumpidasDerRow NewVacacionesInterrumpidasDerRow()
            {
                return (VacacionesInterrumpidasDerRow)this.NewRow();
            }

            public void AddVacacionesInterrumpidasDerRow(VacacionesInterrumpidasDerRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the VacacionesInterrumpidasDer type in clones.
                return new VacacionesInterrumpidasDerDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesInterrumpidasDerRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesInterrumpidasDerRow);
            }
        }

        public partial class VacacionesInterrumpidasDerRow : DataRow
        {
            private VacacionesInterrumpidasDerDataTable tabla;

            internal VacacionesInterrumpidasDerRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesInterrumpidasDerDataTable)this.Table;
            }

            public decimal Periodo
            {
                // Throws InvalidCastException when Periodo is DBNull.
                get { return (decimal)this[this.tabla.PeriodoColumn]; }
                set { this[this.tabla.PeriodoColumn] = value; }
            }

            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public bool IsPeriodoNull()
            {
                return this.IsNull(this.tabla.PeriodoColumn);
            }

            public void SetPeriodoNull()
            {
                this[this.tabla.PeriodoColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                // Clears Dias to DBNull.
                this[this.tabla.DiasColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class NovPeriodicaValoresDataTable : TypedTableBase<NovPeriodicaValoresRow>
        {
            /// <summary>
            /// Four columns: three decimals (ValorTotal, ValorAcumulado and ValorLiquidacion) and
            /// CodConcepto last, with no key.
            /// </summary>
            private DataColumn columnaValorTotal;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaValorLiquidacion;
            private DataColumn columnaCodConcepto;

            /// <summary>
            /// Positions: ValorTotal 0, ValorAcumulado 1, ValorLiquidacion 2, CodConcepto 3.
            /// </summary>
            public NovPeriodicaValoresDataTable()
            {
                this.TableName = "NovPeriodicaValores";
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaValorLiquidacion = new DataColumn("ValorLiquidacion", typeof(decimal));
                this.Columns.Add(this.columnaValorLiquidacion);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal NovPeriodicaValoresDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the four fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaValorTotal = base.Columns["ValorTotal"];
                this.columnaValorAcumulado = base.Columns["ValorAcumulado"];
                this.columnaValorLiquidacion = base.Columns["ValorLiquidacion"];
                this.columnaCodConcepto = base.Columns["CodConcepto"];
            }

            protected NovPeriodicaValoresDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
            }

            public DataColumn ValorLiquidacionColumn
            {
                get { return this.columnaValorLiquidacion; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            /// <summary>
            /// Counts the value rows; a concept may appear more than once.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public NovPeriodicaValoresRow this[int index]
            {
                get { return (NovPeriodicaValoresRow)this.Rows[index]; }
            }

            /// <summary>
            /// All four cells start as DBNull.
            /// </summary>
            public NovPeriodicaValoresRow NewNovPeriodicaValoresRow()
            {
                return (NovPeriodicaValoresRow)this.NewRow();
            }

            public void AddNovPeriodicaValoresRow(NovPeriodicaValoresRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new NovPeriodicaValoresDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovPeriodicaValoresRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(NovPeriodicaValoresRow);
            }
        }

        public partial class NovPeriodicaValoresRow : DataRow
        {
            private NovPeriodicaValoresDataTable tabla;

            internal NovPeriodicaValoresRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovPeriodicaValoresDataTable)this.Table;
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

            public decimal ValorLiquidacion
            {
                // ValorLiquidacion is a separate cell; nothing keeps it in step with the other two
                // decimals.
                get { return (decimal)this[this.tabla.ValorLiquidacionColumn]; }
                set { this[this.tabla.ValorLiquidacionColumn] = value; }
            }

            public string CodConcepto
            {
                // Throws InvalidCastException when CodConcepto is DBNull.
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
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

            public bool IsValorLiquidacionNull()
            {
                return this.IsNull(this.tabla.ValorLiquidacionColumn);
            }

            public void SetValorLiquidacionNull()
            {
                this[this.tabla.ValorLiquidacionColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                // Clears CodConcepto to DBNull.
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class LiquidacionDataTable : TypedTableBase<LiquidacionRow>
        {

            /// <summary>
            /// Name only; Liquidacion rows carry no typed columns.
            /// </summary>
            public LiquidacionDataTable()
            {
                this.TableName = "Liquidacion";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal LiquidacionDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Nothing to rebind.
            /// </summary>
            internal void InitVars()
            {
            }

            protected LiquidacionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Rows.Count, Deleted rows included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public LiquidacionRow this[int index]
            {
                get { return (LiquidacionRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder returns a LiquidacionRow.
            /// </summary>
            public LiquidacionRow NewLiquidacionRow()
            {
                return (LiquidacionRow)this.NewRow();
            }

            public void AddLiquidacionRow(LiquidacionRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the Liquidacion type in clones.
                return new LiquidacionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiquidacionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LiquidacionRow);
            }
        }

        public partial class LiquidacionRow : DataRow
        {
            private LiquidacionDataTable tabla;

            internal LiquidacionRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; values are read by column name.
                this.tabla = (LiquidacionDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class ColeccionConceptoDataTable : TypedTableBase<ColeccionConceptoRow>
        {

            /// <summary>
            /// Name only; ColeccionConcepto defines no columns of its own.
            /// </summary>
            public ColeccionConceptoDataTable()
            {
                this.TableName = "ColeccionConcepto";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal ColeccionConceptoDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Empty, since no fields exist.
            /// </summary>
            internal void InitVars()
            {
            }

            protected ColeccionConceptoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Counts rows, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ColeccionConceptoRow this[int index]
            {
                get { return (ColeccionConceptoRow)this.Rows[index]; }
            }

            /// <summary>
            /// With no columns defined here, a new row has no cells until columns are added.
            /// </summary>
            public ColeccionConceptoRow NewColeccionConceptoRow()
            {
                return (ColeccionConceptoRow)this.NewRow();
            }

            public void AddColeccionConceptoRow(ColeccionConceptoRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new ColeccionConceptoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ColeccionConceptoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ColeccionConceptoRow);
            }
        }

        public partial class ColeccionConceptoRow : DataRow
        {
            private ColeccionConceptoDataTable tabla;

            internal ColeccionConceptoRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; cells are read by name.
                this.tabla = (ColeccionConceptoDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class NovReajusteDataTable : TypedTableBase<NovReajusteRow>
        {
            /// <summary>
            /// Eight columns with no key: four decimals, three strings and one date.
            /// </summary>
            private DataColumn columnaPrioridadDescuento;
            private DataColumn columnaTipoConcepto;
            private DataColumn columnaValor;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaFechaOcurrencia;
            private DataColumn columnaClaseConcepto;
            private DataColumn columnaValorTotal;
            private DataColumn columnaValorAcumulado;

            /// <summary>
            /// Positions: PrioridadDescuento 0, TipoConcepto 1, Valor 2, CodConcepto 3,
            /// FechaOcurrencia 4, ClaseConcepto 5, ValorTotal 6, ValorAcumulado 7.
            /// </summary>
            public NovReajusteDataTable()
            {
                this.TableName = "NovReajuste";
                this.columnaPrioridadDescuento = new DataColumn("PrioridadDescuento", typeof(decimal));
                this.Columns.Add(this.columnaPrioridadDescuento);
                this.columnaTipoConcepto = new DataColumn("TipoConcepto", typeof(string));
                this.Columns.Add(this.columnaTipoConcepto);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaFechaOcurrencia = new DataColumn("FechaOcurrencia", typeof(DateTime));
                this.Columns.Add(this.columnaFechaOcurrencia);
                this.columnaClaseConcepto = new DataColumn("ClaseConcepto", typeof(string));
                this.Columns.Add(this.columnaClaseConcepto);
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
            }

            /// <summary>
            /// Copies the name only.
            /// </summary>
            internal NovReajusteDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the eight fields by name.
            /// </summary>
            internal void InitVars()
            {
                this.columnaPrioridadDescuento = base.Columns["PrioridadDescuento"];
                this.columnaTipoConcepto = base.Columns["TipoConcepto"];
                this.columnaValor = base.Columns["Valor"];
                this.columnaCodConcepto = base.Columns["CodConcepto"];
                this.columnaFechaOcurrencia = base.Columns["FechaOcurrencia"];
                this.columnaClaseConcepto = base.Columns["ClaseConcepto"];
                this.columnaValorTotal = base.Columns["ValorTotal"];
                this.columnaValorAcumulado = base.Columns["ValorAcumulado"];
            }

            protected NovReajusteDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PrioridadDescuentoColumn
            {
                get { return this.columnaPrioridadDescuento; }
            }

            public DataColumn TipoConceptoColumn
            {
                get { return this.columnaTipoConcepto; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn FechaOcurrenciaColumn
            {
                get { return this.columnaFechaOcurrencia; }
            }

            public DataColumn ClaseConceptoColumn
            {
                get { return this.columnaClaseConcepto; }
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
            }

            /// <summary>
            /// Counts the readjustment rows, repeated concepts included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public NovReajusteRow this[int index]
            {
                get { return (NovReajusteRow)this.Rows[index]; }
            }

            /// <summary>
            /// All eight cells start as DBNull.
            /// </summary>
            public NovReajusteRow NewNovReajusteRow()
            {
                return (NovReajusteRow)this.NewRow();
            }

            /// <summary>
            /// No key, so a concept may be added several times.
            /// </summary>
            public void AddNovReajusteRow(NovReajusteRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the NovReajuste type in clones.
                return new NovReajusteDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovReajusteRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(NovReajusteRow);
            }
        }

        public partial class NovReajusteRow : DataRow
        {
            private NovReajusteDataTable tabla;

            internal NovReajusteRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovReajusteDataTable)this.Table;
            }

            public decimal PrioridadDescuento
            {
                // PrioridadDescuento is decimal; nothing here orders the rows by it.
                get { return (decimal)this[this.tabla.PrioridadDescuentoColumn]; }
                set { this[this.tabla.PrioridadDescuentoColumn] = value; }
            }

            public string TipoConcepto
            {
                get { return (string)this[this.tabla.TipoConceptoColumn]; }
                set { this[this.tabla.TipoConceptoColumn] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public DateTime FechaOcurrencia
            {
                // Throws InvalidCastException when FechaOcurrencia is DBNull.
                get { return (DateTime)this[this.tabla.FechaOcurrenciaColumn]; }
                set { this[this.tabla.FechaOcurrenciaColumn] = value; }
            }

            public string ClaseConcepto
            {
                get { return (string)this[this.tabla.ClaseConceptoColumn]; }
                set { this[this.tabla.ClaseConceptoColumn] = value; }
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

            public bool IsPrioridadDescuentoNull()
            {
                return this.IsNull(this.tabla.PrioridadDescuentoColumn);
            }

            public void SetPrioridadDescuentoNull()
            {
                this[this.tabla.PrioridadDescuentoColumn] = DBNull.Value;
            }

            public bool IsTipoConceptoNull()
            {
                return this.IsNull(this.tabla.TipoConceptoColumn);
            }

            public void SetTipoConceptoNull()
            {
                this[this.tabla.TipoConceptoColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsFechaOcurrenciaNull()
            {
                return this.IsNull(this.tabla.FechaOcurrenciaColumn);
            }

            public void SetFechaOcurrenciaNull()
            {
                this[this.tabla.FechaOcurrenciaColumn] = DBNull.Value;
            }

            public bool IsClaseConceptoNull()
            {
                return this.IsNull(this.tabla.ClaseConceptoColumn);
            }

            public void SetClaseConceptoNull()
            {
                this[this.tabla.ClaseConceptoColumn] = DBNull.Value;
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
                // Clears ValorAcumulado to DBNull.
                this[this.tabla.ValorAcumuladoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class NovPeriodicaDataTable : TypedTableBase<NovPeriodicaRow>
        {
            /// <summary>
            /// Fourteen columns keyed by CodConcepto, one row per concept code.
            /// </summary>
            private DataColumn columnaValorTotal;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaTipoConcepto;
            private DataColumn columnaClaseConcepto;
            private DataColumn columnaPrioridadDescuento;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaValor;
            private DataColumn columnaFechaRadicacion;
            private DataColumn columnaDescuentoLibranzaTipo;
            private DataColumn columnaEstado;
            private DataColumn columnaBasicoXNovedad;
            private DataColumn columnaGradoHoraXNovedad;

            /// <summary>
            /// Positions: ValorTotal 0, ValorAcumulado 1, CodConcepto 2, TipoConcepto 3,
            /// ClaseConcepto 4, PrioridadDescuento 5, FechaIni 6, FechaFin 7, Valor 8,
            /// FechaRadicacion 9, DescuentoLibranzaTipo 10, Estado 11, BasicoXNovedad 12,
            /// GradoHoraXNovedad 13.
            /// </summary>
            public NovPeriodicaDataTable()
            {
                this.TableName = "NovPeriodica";
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaTipoConcepto = new DataColumn("TipoConcepto", typeof(string));
                this.Columns.Add(this.columnaTipoConcepto);
                this.columnaClaseConcepto = new DataColumn("ClaseConcepto", typeof(string));
                this.Columns.Add(this.columnaClaseConcepto);
                this.columnaPrioridadDescuento = new DataColumn("PrioridadDescuento", typeof(decimal));
                this.Columns.Add(this.columnaPrioridadDescuento);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaFechaRadicacion = new DataColumn("FechaRadicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRadicacion);
                this.columnaDescuentoLibranzaTipo = new DataColumn("DescuentoLibranzaTipo", typeof(string));
                this.Columns.Add(this.columnaDescuentoLibranzaTipo);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                // BasicoXNovedad and GradoHoraXNovedad are strings here, whereas NovOcasional
                // types them as decimal.
                this.columnaBasicoXNovedad = new DataColumn("BasicoXNovedad", typeof(string));
                this.Columns.Add(this.columnaBasicoXNovedad);
                this.columnaGradoHoraXNovedad = new DataColumn("GradoHoraXNovedad", typeof(string));
                this.Columns.Add(this.columnaGradoHoraXNovedad);
                // The key makes CodConcepto unique and not nullable. A second row with the same
                // code, or one differing only in letter case while CaseSensitive is false, throws
                // ConstraintException when added.
                this.PrimaryKey = new DataColumn[] { this.Columns["CodConcepto"] };
            }

            /// <summary>
            /// Uses the primary key index and returns null when no row holds the code.
            /// </summary>
            public NovPeriodicaRow FindByCodConcepto(string CodConcepto)
            {
                return (NovPeriodicaRow)this.Rows.Find(new object[] { CodConcepto });
            }

            /// <summary>
            /// Copies only the name, without columns or key; FindByCodConcepto then throws
            /// MissingPrimaryKeyException.
            /// </summary>
            internal NovPeriodicaDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Rebinds the fourteen fields by name; the primary key is not set here.
            /// </summary>
            internal void InitVars()
            {
                this.columnaValorTotal = base.Columns["ValorTotal"];
                this.columnaValorAcumulado = base.Columns["ValorAcumulado"];
                this.columnaCodConcepto = base.Columns["CodConcepto"];
                this.columnaTipoConcepto = base.Columns["TipoConcepto"];
                this.columnaClaseConcepto = base.Columns["ClaseConcepto"];
                this.columnaPrioridadDescuento = base.Columns["PrioridadDescuento"];
                this.columnaFechaIni = base.Columns["FechaIni"];
                this.columnaFechaFin = base.Columns["FechaFin"];
                this.columnaValor = base.Columns["Valor"];
                this.columnaFechaRadicacion = base.Columns["FechaRadicacion"];
                this.columnaDescuentoLibranzaTipo = base.Columns["DescuentoLibranzaTipo"];
                this.columnaEstado = base.Columns["Estado"];
                this.columnaBasicoXNovedad = base.Columns["BasicoXNovedad"];
                this.columnaGradoHoraXNovedad = base.Columns["GradoHoraXNovedad"];
            }

            /// <summary>
            /// Deserialization constructor; the base restores columns, rows and the stored
            /// constraints.
            /// </summary>
            protected NovPeriodicaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ValorTotalColumn
            {
                get { return this.columnaValorTotal; }
            }

            public DataColumn ValorAcumuladoColumn
            {
                get { return this.columnaValorAcumulado; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn TipoConceptoColumn
            {
                get { return this.columnaTipoConcepto; }
            }

            public DataColumn ClaseConceptoColumn
            {
                get { return this.columnaClaseConcepto; }
            }

            public DataColumn PrioridadDescuentoColumn
            {
                get { return this.columnaPrioridadDescuento; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn FechaRadicacionColumn
            {
                get { return this.columnaFechaRadicacion; }
            }

            public DataColumn DescuentoLibranzaTipoColumn
            {
                get { return this.columnaDescuentoLibranzaTipo; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn BasicoXNovedadColumn
            {
                get { return this.columnaBasicoXNovedad; }
            }

            public DataColumn GradoHoraXNovedadColumn
            {
                get { return this.columnaGradoHoraXNovedad; }
            }

            /// <summary>
            /// Counts rows, at most one per concept code among the rows that are not Deleted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public NovPeriodicaRow this[int index]
            {
                get { return (NovPeriodicaRow)this.Rows[index]; }
            }

            /// <summary>
            /// CodConcepto starts as DBNull and must be set before adding, since the key rejects
            /// DBNull.
            /// </summary>
            public NovPeriodicaRow NewNovPeriodicaRow()
            {
                return (NovPeriodicaRow)this.NewRow();
            }

            /// <summary>
            /// Throws ConstraintException for a repeated code, NoNullAllowedException for a missing
            /// one, and ArgumentException for a row attached elsewhere.
            /// </summary>
            public void AddNovPeriodicaRow(NovPeriodicaRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this; the clone keeps the key.
                return new NovPeriodicaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovPeriodicaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(NovPeriodicaRow);
            }
        }

        public partial class NovPeriodicaRow : DataRow
        {
            private NovPeriodicaDataTable tabla;

            internal NovPeriodicaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovPeriodicaDataTable)this.Table;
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

            public string CodConcepto
            {
                // Reads the key, which is never DBNull on a row that is in the table.
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                // Setting a code that another row already holds throws ConstraintException.
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public string TipoConcepto
            {
                get { return (string)this[this.tabla.TipoConceptoColumn]; }
                set { this[this.tabla.TipoConceptoColumn] = value; }
            }

            public string ClaseConcepto
            {
                get { return (string)this[this.tabla.ClaseConceptoColumn]; }
                set { this[this.tabla.ClaseConceptoColumn] = value; }
            }

            public decimal PrioridadDescuento
            {
                get { return (decimal)this[this.tabla.PrioridadDescuentoColumn]; }
                set { this[this.tabla.PrioridadDescuentoColumn] = value; }
            }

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

            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public DateTime FechaRadicacion
            {
                get { return (DateTime)this[this.tabla.FechaRadicacionColumn]; }
                set { this[this.tabla.FechaRadicacionColumn] = value; }
            }

            public string DescuentoLibranzaTipo
            {
                get { return (string)this[this.tabla.DescuentoLibranzaTipoColumn]; }
                set { this[this.tabla.DescuentoLibranzaTipoColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string BasicoXNovedad
            {
                // Returns the string as stored. A numeric value must be parsed by the caller,
                // unlike the decimal column of the same name in NovOcasional.
                get { return (string)this[this.tabla.BasicoXNovedadColumn]; }
                set { this[this.tabla.BasicoXNovedadColumn] = value; }
            }

            public string GradoHoraXNovedad
            {
                get { return (string)this[this.tabla.GradoHoraXNovedadColumn]; }
                set { this[this.tabla.GradoHoraXNovedadColumn] = value; }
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

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                // The key forbids DBNull in CodConcepto, so the table rejects a row cleared this
                // way.
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsTipoConceptoNull()
            {
                return this.IsNull(this.tabla.TipoConceptoColumn);
            }

            public void SetTipoConceptoNull()
            {
                this[this.tabla.TipoConceptoColumn] = DBNull.Value;
            }

            public bool IsClaseConceptoNull()
            {
                return this.IsNull(this.tabla.ClaseConceptoColumn);
            }

            public void SetClaseConceptoNull()
            {
                this[this.tabla.ClaseConceptoColumn] = DBNull.Value;
            }

            public bool IsPrioridadDescuentoNull()
            {
                return this.IsNull(this.tabla.PrioridadDescuentoColumn);
            }

            public void SetPrioridadDescuentoNull()
            {
                this[this.tabla.PrioridadDescuentoColumn] = DBNull.Value;
            }

            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            public bool IsFechaFinNull()
            {
                return this.IsNull(this.tabla.FechaFinColumn);
            }

            public void SetFechaFinNull()
            {
                this[this.tabla.FechaFinColumn] = DBNull.Value;
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsFechaRadicacionNull()
            {
                return this.IsNull(this.tabla.FechaRadicacionColumn);
            }

            public void SetFechaRadicacionNull()
            {
                this[this.tabla.FechaRadicacionColumn] = DBNull.Value;
            }

            public bool IsDescuentoLibranzaTipoNull()
            {
                return this.IsNull(this.tabla.DescuentoLibranzaTipoColumn);
            }

            public void SetDescuentoLibranzaTipoNull()
            {
                this[this.tabla.DescuentoLibranzaTipoColumn] = DBNull.Value;
            }

            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsBasicoXNovedadNull()
            {
                return this.IsNull(this.tabla.BasicoXNovedadColumn);
            }

            public void SetBasicoXNovedadNull()
            {
                this[this.tabla.BasicoXNovedadColumn] = DBNull.Value;
            }

            public bool IsGradoHoraXNovedadNull()
            {
                return this.IsNull(this.tabla.GradoHoraXNovedadColumn);
            }

            public void SetGradoHoraXNovedadNull()
            {
                // Clears GradoHoraXNovedad to DBNull.
                this[this.tabla.GradoHoraXNovedadColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class ProcesoLiquidacionValoresDataTable : TypedTableBase<ProcesoLiquidacionValoresRow>
        {

            /// <summary>
            /// Name only; ProcesoLiquidacionValores rows have no typed columns.
            /// </summary>
            public ProcesoLiquidacionValoresDataTable()
            {
                this.TableName = "ProcesoLiquidacionValores";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal ProcesoLiquidacionValoresDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Nothing to rebind.
            /// </summary>
            internal void InitVars()
            {
            }

            protected ProcesoLiquidacionValoresDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Counts rows, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ProcesoLiquidacionValoresRow this[int index]
            {
                get { return (ProcesoLiquidacionValoresRow)this.Rows[index]; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder returns the typed row.
            /// </summary>
            public ProcesoLiquidacionValoresRow NewProcesoLiquidacionValoresRow()
            {
                return (ProcesoLiquidacionValoresRow)this.NewRow();
            }

            public void AddProcesoLiquidacionValoresRow(ProcesoLiquidacionValoresRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this.
                return new ProcesoLiquidacionValoresDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProcesoLiquidacionValoresRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcesoLiquidacionValoresRow);
            }
        }

        public partial class ProcesoLiquidacionValoresRow : DataRow
        {
            private ProcesoLiquidacionValoresDataTable tabla;

            internal ProcesoLiquidacionValoresRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; cells are read by column name.
                this.tabla = (ProcesoLiquidacionValoresDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class FechasDataTable : TypedTableBase<FechasRow>
        {

            /// <summary>
            /// Name only; Fechas rows have no typed columns.
            /// </summary>
            public FechasDataTable()
            {
                this.TableName = "Fechas";
            }

            /// <summary>
            /// Copies only the name.
            /// </summary>
            internal FechasDataTable(DataTable table)
            {
                this.TableName = table.TableName;
            }

            /// <summary>
            /// Empty, since no column fields exist.
            /// </summary>
            internal void InitVars()
            {
            }

            protected FechasDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Counts rows, Deleted ones included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FechasRow this[int index]
            {
                get { return (FechasRow)this.Rows[index]; }
            }

            /// <summary>
            /// With no columns defined here, a new row has no cells until columns are added.
            /// </summary>
            public FechasRow NewFechasRow()
            {
                return (FechasRow)this.NewRow();
            }

            public void AddFechasRow(FechasRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps the Fechas type in clones and copies.
                return new FechasDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FechasRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FechasRow);
            }
        }

        public partial class FechasRow : DataRow
        {
            private FechasDataTable tabla;

            internal FechasRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table; values are read through the DataRow indexer by column
                // name.
                this.tabla = (FechasDataTable)this.Table;
            }
        }
    }
}

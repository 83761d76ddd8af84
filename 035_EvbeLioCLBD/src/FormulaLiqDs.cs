/*
 * Defines an in-memory typed DataSet with two tables, Formulacion and LiqParcial. Both are keyed
 * on the string column CodConcepto, so each code appears at most once per table. The set's
 * constructor builds each table, and each table's own constructor creates its columns and primary
 * key. The typed row classes then read and write cells through column references cached on the
 * owning table. Rows are created detached, filled, and come under the key constraint only when
 * passed to an Add...Row method; callers look them up with FindByCodConcepto and test Is...Null
 * before reading a nullable cell.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FormulaLiqDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FormulaLiqDs : DataSet
    {
        /// <summary>
        /// Typed references to the two tables, assigned once in the constructor; the Formulacion
        /// and LiqParcial properties return these same instances for the life of the set.
        /// </summary>
        private FormulacionDataTable tablaFormulacion;
        private LiqParcialDataTable tablaLiqParcial;

        /// <summary>
        /// Creates both tables and registers them in this order, so Tables[0] is Formulacion and
        /// Tables[1] is LiqParcial. The two table names must differ or the DataTableCollection
        /// rejects the second Add. No relation is declared between them even though both carry
        /// CodConcepto and Valor.
        /// </summary>
        public FormulaLiqDs()
        {
            this.DataSetName = "FormulaLiqDs";
            this.tablaFormulacion = new FormulacionDataTable();
            this.Tables.Add(this.tablaFormulacion);
            this.tablaLiqParcial = new LiqParcialDataTable();
            this.Tables.Add(this.tablaLiqParcial);
        }

        /// <summary>
        /// Read-only, so callers fill or clear the table created in the constructor rather than
        /// replace it.
        /// </summary>
        public FormulacionDataTable Formulacion
        {
            get { return this.tablaFormulacion; }
        }

        public LiqParcialDataTable LiqParcial
        {
            get { return this.tablaLiqParcial; }
        }

        [Serializable]
        public partial class FormulacionDataTable : TypedTableBase<FormulacionRow>
        {
            /// <summary>
            /// One field per column, kept so the Column properties and the row accessors reach each
            /// column by reference instead of by name lookup.
            /// </summary>
            private DataColumn columnaValor;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaValorHist;
            private DataColumn columnaNovOcasional;
            private DataColumn columnaNovPeriodica;
            private DataColumn columnaTipoConcepto;
            private DataColumn columnaPrioridadDescuento;
            private DataColumn columnaFecha;
            private DataColumn columnaTipoRetAct;
            private DataColumn columnaFormula;
            private DataColumn columnaTipoNovedad;
            private DataColumn columnaSecuenciaNovedad;
            private DataColumn columnaClaseConcepto;
            private DataColumn columnaFuncionNovedad;
            private DataColumn columnaRedondeo;
            private DataColumn columnaPrioridadDescuento2;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaValorAcumulado;
            private DataColumn columnaValorTotal;
            private DataColumn columnaFechaRadicacion;
            private DataColumn columnaDescuentoLibranzaTipo;
            private DataColumn columnaEmbargoPrioridad;
            private DataColumn columnaEmbargoFecha;

            /// <summary>
            /// Columns are added in a fixed order, which sets their ordinals: Valor is 0,
            /// CodConcepto 1 and EmbargoFecha 23, so ItemArray values or positional loads must
            /// follow this order. No DefaultValue is set, so every cell of a new row starts as
            /// DBNull.
            /// </summary>
            public FormulacionDataTable()
            {
                this.TableName = "Formulacion";
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaValorHist = new DataColumn("ValorHist", typeof(decimal));
                this.Columns.Add(this.columnaValorHist);
                this.columnaNovOcasional = new DataColumn("NovOcasional", typeof(string));
                this.Columns.Add(this.columnaNovOcasional);
                this.columnaNovPeriodica = new DataColumn("NovPeriodica", typeof(string));
                this.Columns.Add(this.columnaNovPeriodica);
                this.columnaTipoConcepto = new DataColumn("TipoConcepto", typeof(string));
                this.Columns.Add(this.columnaTipoConcepto);
                this.columnaPrioridadDescuento = new DataColumn("PrioridadDescuento", typeof(decimal));
                this.Columns.Add(this.columnaPrioridadDescuento);
                this.columnaFecha = new DataColumn("Fecha", typeof(DateTime));
                this.Columns.Add(this.columnaFecha);
                this.columnaTipoRetAct = new DataColumn("TipoRetAct", typeof(string));
                this.Columns.Add(this.columnaTipoRetAct);
                this.columnaFormula = new DataColumn("Formula", typeof(string));
                this.Columns.Add(this.columnaFormula);
                this.columnaTipoNovedad = new DataColumn("TipoNovedad", typeof(string));
                this.Columns.Add(this.columnaTipoNovedad);
                this.columnaSecuenciaNovedad = new DataColumn("SecuenciaNovedad", typeof(decimal));
                this.Columns.Add(this.columnaSecuenciaNovedad);
                this.columnaClaseConcepto = new DataColumn("ClaseConcepto", typeof(string));
                this.Columns.Add(this.columnaClaseConcepto);
                this.columnaFuncionNovedad = new DataColumn("FuncionNovedad", typeof(string));
                this.Columns.Add(this.columnaFuncionNovedad);
                this.columnaRedondeo = new DataColumn("Redondeo", typeof(string));
                this.Columns.Add(this.columnaRedondeo);
                this.columnaPrioridadDescuento2 = new DataColumn("PrioridadDescuento2", typeof(decimal));
                this.Columns.Add(this.columnaPrioridadDescuento2);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaValorAcumulado = new DataColumn("ValorAcumulado", typeof(decimal));
                this.Columns.Add(this.columnaValorAcumulado);
                this.columnaValorTotal = new DataColumn("ValorTotal", typeof(decimal));
                this.Columns.Add(this.columnaValorTotal);
                this.columnaFechaRadicacion = new DataColumn("FechaRadicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaRadicacion);
                this.columnaDescuentoLibranzaTipo = new DataColumn("DescuentoLibranzaTipo", typeof(string));
                this.Columns.Add(this.columnaDescuentoLibranzaTipo);
                this.columnaEmbargoPrioridad = new DataColumn("EmbargoPrioridad", typeof(decimal));
                this.Columns.Add(this.columnaEmbargoPrioridad);
                this.columnaEmbargoFecha = new DataColumn("EmbargoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaEmbargoFecha);
                // Making CodConcepto the primary key makes DataTable mark that column unique and
                // non-null. Adding a second row with code "A" throws ConstraintException, and
                // adding one with no code throws NoNullAllowedException. The key also provides the
                // index that Rows.Find uses below.
                this.PrimaryKey = new DataColumn[] { this.Columns["CodConcepto"] };
            }

            /// <summary>
            /// Looks the code up through the primary-key index and returns null rather than
            /// throwing when nothing matches: with rows "A" and "B" loaded, FindByCodConcepto("C")
            /// returns null. The string comparison follows the table's CaseSensitive setting.
            /// </summary>
            public FormulacionRow FindByCodConcepto(string CodConcepto)
            {
                return (FormulacionRow)this.Rows.Find(new object[] { CodConcepto });
            }

            /// <summary>
            /// Used by binary deserialization; it passes the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected FormulacionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Column accessors return the cached DataColumn objects, which the row properties use
            /// as indexer keys and callers can pass to column-based calls such as DataRow.IsNull.
            /// </summary>
            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn ValorHistColumn
            {
                get { return this.columnaValorHist; }
            }

            public DataColumn NovOcasionalColumn
            {
                get { return this.columnaNovOcasional; }
            }

            public DataColumn NovPeriodicaColumn
            {
                get { return this.columnaNovPeriodica; }
            }

            public DataColumn TipoConceptoColumn
            {
                get { return this.columnaTipoConcepto; }
            }

            public DataColumn PrioridadDescuentoColumn
            {
                get { return this.columnaPrioridadDescuento; }
            }

            public DataColumn FechaColumn
            {
                get { return this.columnaFecha; }
            }

            public DataColumn TipoRetActColumn
            {
                get { return this.columnaTipoRetAct; }
            }

            public DataColumn FormulaColumn
            {
                get { return this.columnaFormula; }
            }

            public DataColumn TipoNovedadColumn
            {
                get { return this.columnaTipoNovedad; }
            }

            public DataColumn SecuenciaNovedadColumn
            {
                get { return this.columnaSecuenciaNovedad; }
            }

            public DataColumn ClaseConceptoColumn
            {
                get { return this.columnaClaseConcepto; }
            }

            public DataColumn FuncionNovedadColumn
            {
                get { return this.columnaFuncionNovedad; }
            }

            public DataColumn RedondeoColumn
            {
                get { return this.columnaRedondeo; }
            }

            public DataColumn PrioridadDescuento2Column
            {
                get { return this.columnaPrioridadDescuento2; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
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

            public DataColumn EmbargoPrioridadColumn
            {
                get { return this.columnaEmbargoPrioridad; }
            }

            public DataColumn EmbargoFechaColumn
            {
                get { return this.columnaEmbargoFecha; }
            }

            /// <summary>
            /// Count and the int indexer read Rows directly, so indexes run from 0 to Count - 1 and
            /// include rows marked Deleted until AcceptChanges removes them. An index outside that
            /// range makes the indexer throw IndexOutOfRangeException.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FormulacionRow this[int index]
            {
                get { return (FormulacionRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached FormulacionRow built through NewRowFromBuilder. It is not in Rows
            /// and gets no key check until AddFormulacionRow is called, so CodConcepto has to be
            /// set before adding.
            /// </summary>
            public FormulacionRow NewFormulacionRow()
            {
                return (FormulacionRow)this.NewRow();
            }

            /// <summary>
            /// The primary key is enforced here: a duplicate or missing CodConcepto throws, and the
            /// row stays out of the table.
            /// </summary>
            public void AddFormulacionRow(FormulacionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The base class calls this when it clones or copies the table, so Clone and Copy
            /// produce a FormulacionDataTable with its typed columns rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new FormulacionDataTable();
            }

            /// <summary>
            /// Rows the table builds itself, as NewRow does, come from here, which is what makes
            /// the casts in this[int] and NewFormulacionRow valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FormulacionRow(builder);
            }

            /// <summary>
            /// Tells the base class the concrete row type, which it uses when it creates typed row
            /// arrays.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(FormulacionRow);
            }
        }

        public partial class FormulacionRow : DataRow
        {
            /// <summary>
            /// Owning table, cached at construction; every property indexes this row through that
            /// table's column fields.
            /// </summary>
            private FormulacionDataTable tabla;

            /// <summary>
            /// The builder comes from the table's NewRowFromBuilder, so Table is a
            /// FormulacionDataTable and the cast holds.
            /// </summary>
            internal FormulacionRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FormulacionDataTable)this.Table;
            }

            /// <summary>
            /// Each typed getter unboxes the stored value directly, so reading a cell that holds
            /// DBNull, the state of every new cell, throws InvalidCastException; call IsValorNull
            /// first. The setter boxes the value and raises the usual column change events.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            /// <summary>
            /// Setting CodConcepto on a row already in the table changes its key, so a value
            /// another row already uses throws ConstraintException at the assignment.
            /// </summary>
            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public decimal ValorHist
            {
                get { return (decimal)this[this.tabla.ValorHistColumn]; }
                set { this[this.tabla.ValorHistColumn] = value; }
            }

            /// <summary>
            /// The string getters also throw on DBNull rather than returning null, so a missing
            /// text value has to be tested with its Is...Null method.
            /// </summary>
            public string NovOcasional
            {
                get { return (string)this[this.tabla.NovOcasionalColumn]; }
                set { this[this.tabla.NovOcasionalColumn] = value; }
            }

            public string NovPeriodica
            {
                get { return (string)this[this.tabla.NovPeriodicaColumn]; }
                set { this[this.tabla.NovPeriodicaColumn] = value; }
            }

            public string TipoConcepto
            {
                get { return (string)this[this.tabla.TipoConceptoColumn]; }
                set { this[this.tabla.TipoConceptoColumn] = value; }
            }

            public decimal PrioridadDescuento
            {
                get { return (decimal)this[this.tabla.PrioridadDescuentoColumn]; }
                set { this[this.tabla.PrioridadDescuentoColumn] = value; }
            }

            /// <summary>
            /// DateTime getters behave the same way: an empty date cell throws instead of yielding
            /// DateTime.MinValue.
            /// </summary>
            public DateTime Fecha
            {
                get { return (DateTime)this[this.tabla.FechaColumn]; }
                set { this[this.tabla.FechaColumn] = value; }
            }

            public string TipoRetAct
            {
                get { return (string)this[this.tabla.TipoRetActColumn]; }
                set { this[this.tabla.TipoRetActColumn] = value; }
            }

            public string Formula
            {
                get { return (string)this[this.tabla.FormulaColumn]; }
                set { this[this.tabla.FormulaColumn] = value; }
            }

            public string TipoNovedad
            {
                get { return (string)this[this.tabla.TipoNovedadColumn]; }
                set { this[this.tabla.TipoNovedadColumn] = value; }
            }

            /// <summary>
            /// SecuenciaNovedad, like the other numeric columns here, is stored as decimal, so a
            /// caller that needs an integer converts it and decides how fractions are handled.
            /// </summary>
            public decimal SecuenciaNovedad
            {
                get { return (decimal)this[this.tabla.SecuenciaNovedadColumn]; }
                set { this[this.tabla.SecuenciaNovedadColumn] = value; }
            }

            public string ClaseConcepto
            {
                get { return (string)this[this.tabla.ClaseConceptoColumn]; }
                set { this[this.tabla.ClaseConceptoColumn] = value; }
            }

            public string FuncionNovedad
            {
                get { return (string)this[this.tabla.FuncionNovedadColumn]; }
                set { this[this.tabla.FuncionNovedadColumn] = value; }
            }

            public string Redondeo
            {
                get { return (string)this[this.tabla.RedondeoColumn]; }
                set { this[this.tabla.RedondeoColumn] = value; }
            }

            public decimal PrioridadDescuento2
            {
                get { return (decimal)this[this.tabla.PrioridadDescuento2Column]; }
                set { this[this.tabla.PrioridadDescuento2Column] = value; }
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

            public decimal EmbargoPrioridad
            {
                get { return (decimal)this[this.tabla.EmbargoPrioridadColumn]; }
                set { this[this.tabla.EmbargoPrioridadColumn] = value; }
            }

            public DateTime EmbargoFecha
            {
                get { return (DateTime)this[this.tabla.EmbargoFechaColumn]; }
                set { this[this.tabla.EmbargoFechaColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null method tests one cell for DBNull, and each Set...Null method writes
            /// DBNull. Writing DBNull is the only way to empty a decimal or DateTime cell, because
            /// their typed setters take non-nullable values.
            /// </summary>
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

            /// <summary>
            /// On a row already in the table, this breaks the non-null primary key and throws
            /// NoNullAllowedException. On a detached row it succeeds, and the failure comes later
            /// at AddFormulacionRow.
            /// </summary>
            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsValorHistNull()
            {
                return this.IsNull(this.tabla.ValorHistColumn);
            }

            public void SetValorHistNull()
            {
                this[this.tabla.ValorHistColumn] = DBNull.Value;
            }

            public bool IsNovOcasionalNull()
            {
                return this.IsNull(this.tabla.NovOcasionalColumn);
            }

            public void SetNovOcasionalNull()
            {
                this[this.tabla.NovOcasionalColumn] = DBNull.Value;
            }

            public bool IsNovPeriodicaNull()
            {
                return this.IsNull(this.tabla.NovPeriodicaColumn);
            }

            public void SetNovPeriodicaNull()
            {
                this[this.tabla.NovPeriodicaColumn] = DBNull.Value;
            }

            public bool IsTipoConceptoNull()
            {
                return this.IsNull(this.tabla.TipoConceptoColumn);
            }

            public void SetTipoConceptoNull()
            {
                this[this.tabla.TipoConceptoColumn] = DBNull.Value;
            }

            public bool IsPrioridadDescuentoNull()
            {
                return this.IsNull(this.tabla.PrioridadDescuentoColumn);
            }

            public void SetPrioridadDescuentoNull()
            {
                this[this.tabla.PrioridadDescuentoColumn] = DBNull.Value;
            }

            public bool IsFechaNull()
            {
                return this.IsNull(this.tabla.FechaColumn);
            }

            public void SetFechaNull()
            {
                this[this.tabla.FechaColumn] = DBNull.Value;
            }

            public bool IsTipoRetActNull()
            {
                return this.IsNull(this.tabla.TipoRetActColumn);
            }

            public void SetTipoRetActNull()
            {
                this[this.tabla.TipoRetActColumn] = DBNull.Value;
            }

            public bool IsFormulaNull()
            {
                return this.IsNull(this.tabla.FormulaColumn);
            }

            public void SetFormulaNull()
            {
                this[this.tabla.FormulaColumn] = DBNull.Value;
            }

            public bool IsTipoNovedadNull()
            {
                return this.IsNull(this.tabla.TipoNovedadColumn);
            }

            public void SetTipoNovedadNull()
            {
                this[this.tabla.TipoNovedadColumn] = DBNull.Value;
            }

            public bool IsSecuenciaNovedadNull()
            {
                return this.IsNull(this.tabla.SecuenciaNovedadColumn);
            }

            public void SetSecuenciaNovedadNull()
            {
                this[this.tabla.SecuenciaNovedadColumn] = DBNull.Value;
            }

            public bool IsClaseConceptoNull()
            {
                return this.IsNull(this.tabla.ClaseConceptoColumn);
            }

            public void SetClaseConceptoNull()
            {
                this[this.tabla.ClaseConceptoColumn] = DBNull.Value;
            }

            public bool IsFuncionNovedadNull()
            {
                return this.IsNull(this.tabla.FuncionNovedadColumn);
            }

            public void SetFuncionNovedadNull()
            {
                this[this.tabla.FuncionNovedadColumn] = DBNull.Value;
            }

            public bool IsRedondeoNull()
            {
                return this.IsNull(this.tabla.RedondeoColumn);
            }

            public void SetRedondeoNull()
            {
                this[this.tabla.RedondeoColumn] = DBNull.Value;
            }

            public bool IsPrioridadDescuento2Null()
            {
                return this.IsNull(this.tabla.PrioridadDescuento2Column);
            }

            public void SetPrioridadDescuento2Null()
            {
                this[this.tabla.PrioridadDescuento2Column] = DBNull.Value;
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

            public bool IsEmbargoPrioridadNull()
            {
                return this.IsNull(this.tabla.EmbargoPrioridadColumn);
            }

            public void SetEmbargoPrioridadNull()
            {
                this[this.tabla.EmbargoPrioridadColumn] = DBNull.Value;
            }

            public bool IsEmbargoFechaNull()
            {
                return this.IsNull(this.tabla.EmbargoFechaColumn);
            }

            public void SetEmbargoFechaNull()
            {
                this[this.tabla.EmbargoFechaColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class LiqParcialDataTable : TypedTableBase<LiqParcialRow>
        {
            /// <summary>
            /// Only Valor gets a field; CodConcepto is added by name in the constructor and reached
            /// through the string indexer.
            /// </summary>
            private DataColumn columnaValor;

            /// <summary>
            /// Builds Valor at ordinal 0 and CodConcepto at ordinal 1, the same leading order as
            /// Formulacion. CodConcepto then becomes the primary key, so each code has at most one
            /// partial value and cannot be null.
            /// </summary>
            public LiqParcialDataTable()
            {
                this.TableName = "LiqParcial";
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.Columns.Add("CodConcepto", typeof(string)); this.PrimaryKey = new DataColumn[] { this.Columns["CodConcepto"] };
            }

            /// <summary>
            /// Returns the row for the code through the primary-key index, or null when no row has
            /// it.
            /// </summary>
            public LiqParcialRow FindByCodConcepto(string CodConcepto)
            {
                return (LiqParcialRow)this.Rows.Find(new object[] { CodConcepto });
            }

            /// <summary>
            /// Creates, fills and adds a row in one call and returns it. Because Rows.Add runs
            /// last, adding code "A" twice throws ConstraintException on the second call and that
            /// row is not added. To change an existing code's value, find its row and set Valor
            /// instead.
            /// </summary>
            public LiqParcialRow AddLiqParcialRow(string CodConcepto, decimal Valor)
            {
                LiqParcialRow row = (LiqParcialRow)this.NewRow();
                // Cells are set by column name because no CodConcepto field exists, so these
                // strings must match the names given in the constructor.
                row["CodConcepto"] = CodConcepto;
                row["Valor"] = Valor;
                this.Rows.Add(row);
                return row;
            }

            protected LiqParcialDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            /// <summary>
            /// Count and the indexer mirror Rows: zero-based, Deleted rows included until
            /// AcceptChanges, and IndexOutOfRangeException outside 0 to Count - 1.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public LiqParcialRow this[int index]
            {
                get { return (LiqParcialRow)this.Rows[index]; }
            }

            /// <summary>
            /// Detached row with both cells DBNull; the key is checked only when it is passed to
            /// AddLiqParcialRow.
            /// </summary>
            public LiqParcialRow NewLiqParcialRow()
            {
                return (LiqParcialRow)this.NewRow();
            }

            public void AddLiqParcialRow(LiqParcialRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// These three overrides play the same roles as in FormulacionDataTable: typed clones
            /// and copies, LiqParcialRow instances for every row the table builds, and the row type
            /// for arrays.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new LiqParcialDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LiqParcialRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LiqParcialRow);
            }
        }

        public partial class LiqParcialRow : DataRow
        {
            /// <summary>
            /// Cached owning table. The row exposes only Valor as a typed property, so its code is
            /// read as row["CodConcepto"].
            /// </summary>
            private LiqParcialDataTable tabla;

            internal LiqParcialRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (LiqParcialDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException when the cell is DBNull, so check IsValorNull first. A
            /// row made by AddLiqParcialRow(string, decimal) has Valor set until SetValorNull
            /// clears it.
            /// </summary>
            public decimal Valor
            {
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }
        }
    }
}

/*
 * Gives typed, in-memory access to a single table with 23 columns: ten strings, eight decimals and
 * five dates. NovOcasionalDs builds NovOcasional_TCLDataTable and adds it to its Tables. The table
 * declares the columns and exposes each one as a property. Through NewRowFromBuilder it makes
 * every row a NovOcasional_TCLRow, whose properties cast the stored values to their column types.
 * Rows start with DBNull in every field, because no default is set. A caller creates a row with
 * NewNovOcasional_TCLRow, assigns the fields it has, adds the row with AddNovOcasional_TCLRow, and
 * checks IsXNull before reading any field that may still be empty.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovOcasionalDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovOcasionalDs : DataSet
    {
        /// <summary>
        /// Set only by the constructor. This is the single table the DataSet owns, and the
        /// NovOcasional_TCL property always returns this reference.
        /// </summary>
        private NovOcasional_TCLDataTable tablaNovOcasional_TCL;

        public NovOcasionalDs()
        {
            // DataSetName gives the root element name used when the DataSet is written to or read
            // from XML.
            this.DataSetName = "NovOcasionalDs";
            this.tablaNovOcasional_TCL = new NovOcasional_TCLDataTable();
            // After this call the table is also reachable in Tables by the name
            // "NovOcasional_TCL". A DataTable can belong to only one DataSet, so this instance is
            // not shared.
            this.Tables.Add(this.tablaNovOcasional_TCL);
        }

        /// <summary>
        /// Returns the same table on each call. Rows added through any reference to it land in this
        /// DataSet.
        /// </summary>
        public NovOcasional_TCLDataTable NovOcasional_TCL
        {
            get { return this.tablaNovOcasional_TCL; }
        }

        [Serializable]
        public partial class NovOcasional_TCLDataTable : TypedTableBase<NovOcasional_TCLRow>
        {
            private DataColumn columnaCodConcepto;
            private DataColumn columnaClaseConcepto;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaFechaOcurrencia;
            private DataColumn columnaTmpCodNomina;
            private DataColumn columnaSecuenciaNovOcasional;
            private DataColumn columnaEstado;
            private DataColumn columnaESRELIQUIDACION;
            private DataColumn columnaCODCENTROCOSTO;
            private DataColumn columnaCODAREA;
            private DataColumn columnaValor;
            private DataColumn columnaOrigen;
            private DataColumn columnaDetOrigen;
            private DataColumn columnaFechaCreacion;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaObs;
            private DataColumn columnaCodTurnoLaboral;
            private DataColumn columnaTmpFechaReaj;
            private DataColumn columnaTieneReferencia;
            private DataColumn columnaCodDependenciaRef;
            private DataColumn columnaCodJuzgado;

            /// <summary>
            /// The 23 columns are added in the order below, so their ordinals are fixed:
            /// CodConcepto is 0, Estado 6, CODAREA 9, Valor 10, Obs 17 and CodJuzgado 22. For
            /// example, row[10] is Valor. Each column gets just a name and a type, which allows
            /// DBNull and leaves the default as DBNull. This constructor sets no key or unique
            /// constraint, so rows that repeat the same values are all kept.
            /// </summary>
            public NovOcasional_TCLDataTable()
            {
                this.TableName = "NovOcasional_TCL";
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                this.columnaClaseConcepto = new DataColumn("ClaseConcepto", typeof(string));
                this.Columns.Add(this.columnaClaseConcepto);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                this.columnaFechaOcurrencia = new DataColumn("FechaOcurrencia", typeof(DateTime));
                this.Columns.Add(this.columnaFechaOcurrencia);
                // TmpCodNomina is a string column, while SecuenciaNovOcasional just below is
                // decimal.
                this.columnaTmpCodNomina = new DataColumn("TmpCodNomina", typeof(string));
                this.Columns.Add(this.columnaTmpCodNomina);
                this.columnaSecuenciaNovOcasional = new DataColumn("SecuenciaNovOcasional", typeof(decimal));
                this.Columns.Add(this.columnaSecuenciaNovOcasional);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                // ESRELIQUIDACION and CODCENTROCOSTO are upper-case column names and string
                // columns, while CODAREA is upper-case but decimal. Check a column's type before
                // assigning to it.
                this.columnaESRELIQUIDACION = new DataColumn("ESRELIQUIDACION", typeof(string));
                this.Columns.Add(this.columnaESRELIQUIDACION);
                this.columnaCODCENTROCOSTO = new DataColumn("CODCENTROCOSTO", typeof(string));
                this.Columns.Add(this.columnaCODCENTROCOSTO);
                this.columnaCODAREA = new DataColumn("CODAREA", typeof(decimal));
                this.Columns.Add(this.columnaCODAREA);
                // Valor, Origen and DetOrigen are decimal columns with no range limit, so 0 and
                // negative amounts are stored as given.
                this.columnaValor = new DataColumn("Valor", typeof(decimal));
                this.Columns.Add(this.columnaValor);
                this.columnaOrigen = new DataColumn("Origen", typeof(decimal));
                this.Columns.Add(this.columnaOrigen);
                this.columnaDetOrigen = new DataColumn("DetOrigen", typeof(decimal));
                this.Columns.Add(this.columnaDetOrigen);
                // FechaCreacion is a plain DateTime column and is not filled automatically. Like
                // every other date here, it stays DBNull until it is assigned.
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                // ActoAdministrativoNumero holds text, while CodActoAdministrativo just above
                // holds a decimal. The two are kept as separate fields of different types.
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaCodTurnoLaboral = new DataColumn("CodTurnoLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodTurnoLaboral);
                // TmpFechaReaj is the fifth DateTime column, after FechaLiquidacion,
                // FechaOcurrencia, FechaCreacion and ActoAdministrativoFecha.
                this.columnaTmpFechaReaj = new DataColumn("TmpFechaReaj", typeof(DateTime));
                this.Columns.Add(this.columnaTmpFechaReaj);
                this.columnaTieneReferencia = new DataColumn("TieneReferencia", typeof(string));
                this.Columns.Add(this.columnaTieneReferencia);
                this.columnaCodDependenciaRef = new DataColumn("CodDependenciaRef", typeof(string));
                this.Columns.Add(this.columnaCodDependenciaRef);
                // CodJuzgado is the last column added, so its ordinal is 22 and the table has 23
                // columns in all.
                this.columnaCodJuzgado = new DataColumn("CodJuzgado", typeof(decimal));
                this.Columns.Add(this.columnaCodJuzgado);
            }

            /// <summary>
            /// Used when a serialized table is rebuilt. The base constructor restores the table
            /// from info, and this body adds nothing.
            /// </summary>
            protected NovOcasional_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Each column property returns the DataColumn made in the constructor. The row class
            /// reads and writes its fields through these, not through the column names.
            /// </summary>
            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn ClaseConceptoColumn
            {
                get { return this.columnaClaseConcepto; }
            }

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn FechaOcurrenciaColumn
            {
                get { return this.columnaFechaOcurrencia; }
            }

            public DataColumn TmpCodNominaColumn
            {
                get { return this.columnaTmpCodNomina; }
            }

            public DataColumn SecuenciaNovOcasionalColumn
            {
                get { return this.columnaSecuenciaNovOcasional; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            /// <summary>
            /// The column is named "ESRELIQUIDACION" exactly as written, and so are its Is/Set
            /// methods on the row.
            /// </summary>
            public DataColumn ESRELIQUIDACIONColumn
            {
                get { return this.columnaESRELIQUIDACION; }
            }

            public DataColumn CODCENTROCOSTOColumn
            {
                get { return this.columnaCODCENTROCOSTO; }
            }

            public DataColumn CODAREAColumn
            {
                get { return this.columnaCODAREA; }
            }

            /// <summary>
            /// Valor is found at ordinal 10. Code that sums or filters amounts through a DataView
            /// or expression can refer to it by the name "Valor".
            /// </summary>
            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public DataColumn OrigenColumn
            {
                get { return this.columnaOrigen; }
            }

            public DataColumn DetOrigenColumn
            {
                get { return this.columnaDetOrigen; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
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

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn CodTurnoLaboralColumn
            {
                get { return this.columnaCodTurnoLaboral; }
            }

            public DataColumn TmpFechaReajColumn
            {
                get { return this.columnaTmpFechaReaj; }
            }

            public DataColumn TieneReferenciaColumn
            {
                get { return this.columnaTieneReferencia; }
            }

            public DataColumn CodDependenciaRefColumn
            {
                get { return this.columnaCodDependenciaRef; }
            }

            public DataColumn CodJuzgadoColumn
            {
                get { return this.columnaCodJuzgado; }
            }

            /// <summary>
            /// Returns Rows.Count. A row that has been deleted but not yet accepted still counts; a
            /// row made with NewNovOcasional_TCLRow but never added does not.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder creates every row of this table as a
            /// NovOcasional_TCLRow. An index outside 0 to Count - 1 throws from Rows.
            /// </summary>
            public NovOcasional_TCLRow this[int index]
            {
                get { return (NovOcasional_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with all 23 fields set to DBNull. It does not appear in Rows
            /// or in Count until AddNovOcasional_TCLRow is called.
            /// </summary>
            public NovOcasional_TCLRow NewNovOcasional_TCLRow()
            {
                return (NovOcasional_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Takes only a row created by this table and not yet added. A row from another table,
            /// or one already in Rows, makes Rows.Add throw. Unset fields do not block the add,
            /// because every column allows DBNull.
            /// </summary>
            public void AddNovOcasional_TCLRow(NovOcasional_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets the DataTable base create another instance of this typed class, for example in
            /// Clone or Copy, and not a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new NovOcasional_TCLDataTable();
            }

            /// <summary>
            /// Every row of the table is built here, which is what lets the indexer and
            /// NewNovOcasional_TCLRow cast without failing.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovOcasional_TCLRow(builder);
            }

            /// <summary>
            /// Tells the DataTable base which row class this table holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(NovOcasional_TCLRow);
            }
        }

        public partial class NovOcasional_TCLRow : DataRow
        {
            private NovOcasional_TCLDataTable tabla;

            internal NovOcasional_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Casts Table once and keeps the result, so all 23 properties reach their columns
                // through tabla without casting again.
                this.tabla = (NovOcasional_TCLDataTable)this.Table;
            }

            public string CodConcepto
            {
                // Throws InvalidCastException when CodConcepto is DBNull, because DBNull cannot be
                // cast to string. The getter never returns null.
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public string ClaseConcepto
            {
                get { return (string)this[this.tabla.ClaseConceptoColumn]; }
                set { this[this.tabla.ClaseConceptoColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                // FechaLiquidacion has no default, so reading it on a row where it was never set
                // throws and does not return DateTime.MinValue.
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            public DateTime FechaOcurrencia
            {
                get { return (DateTime)this[this.tabla.FechaOcurrenciaColumn]; }
                set { this[this.tabla.FechaOcurrenciaColumn] = value; }
            }

            public string TmpCodNomina
            {
                get { return (string)this[this.tabla.TmpCodNominaColumn]; }
                set { this[this.tabla.TmpCodNominaColumn] = value; }
            }

            public decimal SecuenciaNovOcasional
            {
                // Unboxing DBNull to decimal throws. SecuenciaNovOcasional therefore reads as a
                // number only after it has been assigned.
                get { return (decimal)this[this.tabla.SecuenciaNovOcasionalColumn]; }
                set { this[this.tabla.SecuenciaNovOcasionalColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string ESRELIQUIDACION
            {
                get { return (string)this[this.tabla.ESRELIQUIDACIONColumn]; }
                set { this[this.tabla.ESRELIQUIDACIONColumn] = value; }
            }

            public string CODCENTROCOSTO
            {
                get { return (string)this[this.tabla.CODCENTROCOSTOColumn]; }
                set { this[this.tabla.CODCENTROCOSTOColumn] = value; }
            }

            public decimal CODAREA
            {
                // CODAREA is a decimal, unlike the string CODCENTROCOSTO above. An empty CODAREA
                // throws here rather than reading as 0.
                get { return (decimal)this[this.tabla.CODAREAColumn]; }
                set { this[this.tabla.CODAREAColumn] = value; }
            }

            public decimal Valor
            {
                // Suppose a row has had only CodConcepto and Valor assigned. Reading Valor returns
                // the amount, but reading Origen, DetOrigen or any date on that row throws until
                // those fields are set.
                get { return (decimal)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }

            public decimal Origen
            {
                get { return (decimal)this[this.tabla.OrigenColumn]; }
                set { this[this.tabla.OrigenColumn] = value; }
            }

            public decimal DetOrigen
            {
                get { return (decimal)this[this.tabla.DetOrigenColumn]; }
                set { this[this.tabla.DetOrigenColumn] = value; }
            }

            public DateTime FechaCreacion
            {
                // FechaCreacion is read exactly as stored; nothing in this class fills it when a
                // row is created or added.
                get { return (DateTime)this[this.tabla.FechaCreacionColumn]; }
                set { this[this.tabla.FechaCreacionColumn] = value; }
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

            public string Obs
            {
                // Obs is free text. An unset Obs throws here, so check IsObsNull before reading
                // it.
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public decimal CodTurnoLaboral
            {
                get { return (decimal)this[this.tabla.CodTurnoLaboralColumn]; }
                set { this[this.tabla.CodTurnoLaboralColumn] = value; }
            }

            public DateTime TmpFechaReaj
            {
                // TmpFechaReaj is a DateTime column and behaves like the other dates: DBNull until
                // assigned, and an exception if it is read while empty.
                get { return (DateTime)this[this.tabla.TmpFechaReajColumn]; }
                set { this[this.tabla.TmpFechaReajColumn] = value; }
            }

            public string TieneReferencia
            {
                // TieneReferencia is a string column. Any text the caller assigns is stored,
                // because the column has no constraint that limits its values.
                get { return (string)this[this.tabla.TieneReferenciaColumn]; }
                set { this[this.tabla.TieneReferenciaColumn] = value; }
            }

            public string CodDependenciaRef
            {
                get { return (string)this[this.tabla.CodDependenciaRefColumn]; }
                set { this[this.tabla.CodDependenciaRefColumn] = value; }
            }

            public decimal CodJuzgado
            {
                // CodJuzgado is the last typed property and is a decimal. Like the other value
                // types it throws on DBNull.
                get { return (decimal)this[this.tabla.CodJuzgadoColumn]; }
                set { this[this.tabla.CodJuzgadoColumn] = value; }
            }

            /// <summary>
            /// Each IsXNull method reports whether its column holds DBNull. For a row fresh from
            /// NewNovOcasional_TCLRow all 23 report true.
            /// </summary>
            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsClaseConceptoNull()
            {
                return this.IsNull(this.tabla.ClaseConceptoColumn);
            }

            public void SetClaseConceptoNull()
            {
                this[this.tabla.ClaseConceptoColumn] = DBNull.Value;
            }

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            public bool IsFechaOcurrenciaNull()
            {
                return this.IsNull(this.tabla.FechaOcurrenciaColumn);
            }

            public void SetFechaOcurrenciaNull()
            {
                this[this.tabla.FechaOcurrenciaColumn] = DBNull.Value;
            }

            public bool IsTmpCodNominaNull()
            {
                return this.IsNull(this.tabla.TmpCodNominaColumn);
            }

            public void SetTmpCodNominaNull()
            {
                this[this.tabla.TmpCodNominaColumn] = DBNull.Value;
            }

            public bool IsSecuenciaNovOcasionalNull()
            {
                return this.IsNull(this.tabla.SecuenciaNovOcasionalColumn);
            }

            public void SetSecuenciaNovOcasionalNull()
            {
                this[this.tabla.SecuenciaNovOcasionalColumn] = DBNull.Value;
            }

            /// <summary>
            /// Estado is a string here, so this check and the Estado getter behave like those of
            /// the other string columns.
            /// </summary>
            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsESRELIQUIDACIONNull()
            {
                return this.IsNull(this.tabla.ESRELIQUIDACIONColumn);
            }

            public void SetESRELIQUIDACIONNull()
            {
                this[this.tabla.ESRELIQUIDACIONColumn] = DBNull.Value;
            }

            public bool IsCODCENTROCOSTONull()
            {
                return this.IsNull(this.tabla.CODCENTROCOSTOColumn);
            }

            public void SetCODCENTROCOSTONull()
            {
                this[this.tabla.CODCENTROCOSTOColumn] = DBNull.Value;
            }

            public bool IsCODAREANull()
            {
                return this.IsNull(this.tabla.CODAREAColumn);
            }

            public void SetCODAREANull()
            {
                this[this.tabla.CODAREAColumn] = DBNull.Value;
            }

            /// <summary>
            /// Check this before reading Valor on rows where an amount may be missing. It is the
            /// only way to tell an empty Valor apart from 0.
            /// </summary>
            public bool IsValorNull()
            {
                return this.IsNull(this.tabla.ValorColumn);
            }

            /// <summary>
            /// Empties Valor; after this, IsValorNull returns true and reading Valor throws again.
            /// </summary>
            public void SetValorNull()
            {
                this[this.tabla.ValorColumn] = DBNull.Value;
            }

            public bool IsOrigenNull()
            {
                return this.IsNull(this.tabla.OrigenColumn);
            }

            public void SetOrigenNull()
            {
                this[this.tabla.OrigenColumn] = DBNull.Value;
            }

            public bool IsDetOrigenNull()
            {
                return this.IsNull(this.tabla.DetOrigenColumn);
            }

            public void SetDetOrigenNull()
            {
                this[this.tabla.DetOrigenColumn] = DBNull.Value;
            }

            /// <summary>
            /// Since FechaCreacion is never filled by this class, this returns true until some
            /// caller assigns it.
            /// </summary>
            public bool IsFechaCreacionNull()
            {
                return this.IsNull(this.tabla.FechaCreacionColumn);
            }

            public void SetFechaCreacionNull()
            {
                this[this.tabla.FechaCreacionColumn] = DBNull.Value;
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

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }

            public bool IsCodTurnoLaboralNull()
            {
                return this.IsNull(this.tabla.CodTurnoLaboralColumn);
            }

            public void SetCodTurnoLaboralNull()
            {
                this[this.tabla.CodTurnoLaboralColumn] = DBNull.Value;
            }

            /// <summary>
            /// Guards the TmpFechaReaj getter, which throws when this returns true.
            /// </summary>
            public bool IsTmpFechaReajNull()
            {
                return this.IsNull(this.tabla.TmpFechaReajColumn);
            }

            public void SetTmpFechaReajNull()
            {
                this[this.tabla.TmpFechaReajColumn] = DBNull.Value;
            }

            public bool IsTieneReferenciaNull()
            {
                return this.IsNull(this.tabla.TieneReferenciaColumn);
            }

            public void SetTieneReferenciaNull()
            {
                this[this.tabla.TieneReferenciaColumn] = DBNull.Value;
            }

            public bool IsCodDependenciaRefNull()
            {
                return this.IsNull(this.tabla.CodDependenciaRefColumn);
            }

            public void SetCodDependenciaRefNull()
            {
                this[this.tabla.CodDependenciaRefColumn] = DBNull.Value;
            }

            /// <summary>
            /// The last of the 23 null checks. Each IsXNull and SetXNull pair acts on its own
            /// column only.
            /// </summary>
            public bool IsCodJuzgadoNull()
            {
                return this.IsNull(this.tabla.CodJuzgadoColumn);
            }

            /// <summary>
            /// The CodJuzgado setter takes a decimal, so writing DBNull.Value here is the only way
            /// this class has to empty the field again.
            /// </summary>
            public void SetCodJuzgadoNull()
            {
                this[this.tabla.CodJuzgadoColumn] = DBNull.Value;
            }
        }
    }
}

/*
 * Holds report definitions in memory in six typed tables: Reporte, Parametro, ParametroTipo_TH,
 * ParametroEntrada, Firma and FirmaTitulo. The DataSet constructor creates each table, and each
 * table's constructor defines its columns in a fixed order. Parametro, ParametroTipo_TH and
 * ParametroEntrada also set a primary key and offer a FindBy lookup on it. Rows built for a table
 * keep a reference to it, so their properties index by DataColumn object. No relations join the
 * tables, so matching codes from one table to rows of another is left to the calling code.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet tipado ReporteDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ReporteDs : DataSet
    {
        /// <summary>
        /// One field per table, each created once in the constructor and returned by the property
        /// with the matching name.
        /// </summary>
        private ReporteDataTable tablaReporte;
        private ParametroDataTable tablaParametro;
        private ParametroTipo_THDataTable tablaParametroTipo_TH;
        private ParametroEntradaDataTable tablaParametroEntrada;
        private FirmaDataTable tablaFirma;
        private FirmaTituloDataTable tablaFirmaTitulo;

        public ReporteDs()
        {
            // The DataSet name and every table name become element names when the data is written
            // or read as XML.
            this.DataSetName = "ReporteDs";
            this.tablaReporte = new ReporteDataTable();
            // Table names must be unique within a DataSet, and all six here differ, so every
            // Tables.Add succeeds. The order of the adds fixes each table's index in Tables, from
            // Reporte at 0 to FirmaTitulo at 5.
            this.Tables.Add(this.tablaReporte);
            this.tablaParametro = new ParametroDataTable();
            this.Tables.Add(this.tablaParametro);
            this.tablaParametroTipo_TH = new ParametroTipo_THDataTable();
            this.Tables.Add(this.tablaParametroTipo_TH);
            this.tablaParametroEntrada = new ParametroEntradaDataTable();
            this.Tables.Add(this.tablaParametroEntrada);
            this.tablaFirma = new FirmaDataTable();
            this.Tables.Add(this.tablaFirma);
            this.tablaFirmaTitulo = new FirmaTituloDataTable();
            // Once attached, the tables take their CaseSensitive setting from the DataSet, which
            // is false by default. That setting governs string key matching in ParametroTipo_TH.
            this.Tables.Add(this.tablaFirmaTitulo);
        }

        public ReporteDataTable Reporte
        {
            // Returns the instance that the constructor added to Tables, so rows added through it
            // are part of this DataSet.
            get { return this.tablaReporte; }
        }

        public ParametroDataTable Parametro
        {
            get { return this.tablaParametro; }
        }

        public ParametroTipo_THDataTable ParametroTipo_TH
        {
            get { return this.tablaParametroTipo_TH; }
        }

        public ParametroEntradaDataTable ParametroEntrada
        {
            get { return this.tablaParametroEntrada; }
        }

        public FirmaDataTable Firma
        {
            get { return this.tablaFirma; }
        }

        public FirmaTituloDataTable FirmaTitulo
        {
            get { return this.tablaFirmaTitulo; }
        }

        [Serializable]
        public partial class ReporteDataTable : TypedTableBase<ReporteRow>
        {
            /// <summary>
            /// Fourteen column fields, set in the constructor and exposed read-only through the
            /// matching Column properties.
            /// </summary>
            private DataColumn columnaCodReporte;
            private DataColumn columnaReporte;
            private DataColumn columnaCodModulo;
            private DataColumn columnaTipo;
            private DataColumn columnaArchivo;
            private DataColumn columnaObjetoBD;
            private DataColumn columnaPreparar;
            private DataColumn columnaNivelDetalle;
            private DataColumn columnaOpcionesOrdenar;
            private DataColumn columnaComandoBD;
            private DataColumn columnaParametros;
            private DataColumn columnaCodFirmaGrupo;
            private DataColumn columnaCodFirmaTitulo;
            private DataColumn columnaClaveEncripcion;

            public ReporteDataTable()
            {
                this.TableName = "Reporte";
                // Ordinals follow the add order, from CodReporte at 0 to ClaveEncripcion at 13.
                // CodReporte, NivelDetalle, CodFirmaGrupo and CodFirmaTitulo are decimal, and the
                // other ten columns are strings. No primary key is set, so several rows may share
                // a CodReporte and there is no FindBy lookup; callers scan the rows or use Select.
                this.columnaCodReporte = new DataColumn("CodReporte", typeof(decimal));
                this.Columns.Add(this.columnaCodReporte);
                this.columnaReporte = new DataColumn("Reporte", typeof(string));
                this.Columns.Add(this.columnaReporte);
                this.columnaCodModulo = new DataColumn("CodModulo", typeof(string));
                this.Columns.Add(this.columnaCodModulo);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
                this.columnaArchivo = new DataColumn("Archivo", typeof(string));
                this.Columns.Add(this.columnaArchivo);
                this.columnaObjetoBD = new DataColumn("ObjetoBD", typeof(string));
                this.Columns.Add(this.columnaObjetoBD);
                this.columnaPreparar = new DataColumn("Preparar", typeof(string));
                this.Columns.Add(this.columnaPreparar);
                this.columnaNivelDetalle = new DataColumn("NivelDetalle", typeof(decimal));
                this.Columns.Add(this.columnaNivelDetalle);
                this.columnaOpcionesOrdenar = new DataColumn("OpcionesOrdenar", typeof(string));
                this.Columns.Add(this.columnaOpcionesOrdenar);
                this.columnaComandoBD = new DataColumn("ComandoBD", typeof(string));
                this.Columns.Add(this.columnaComandoBD);
                this.columnaParametros = new DataColumn("Parametros", typeof(string));
                this.Columns.Add(this.columnaParametros);
                this.columnaCodFirmaGrupo = new DataColumn("CodFirmaGrupo", typeof(decimal));
                this.Columns.Add(this.columnaCodFirmaGrupo);
                this.columnaCodFirmaTitulo = new DataColumn("CodFirmaTitulo", typeof(decimal));
                this.Columns.Add(this.columnaCodFirmaTitulo);
                this.columnaClaveEncripcion = new DataColumn("ClaveEncripcion", typeof(string));
                this.Columns.Add(this.columnaClaveEncripcion);
            }

            /// <summary>
            /// Deserialization constructor for [Serializable]; the base DataTable restores the
            /// contents.
            /// </summary>
            protected ReporteDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodReporteColumn
            {
                get { return this.columnaCodReporte; }
            }

            public DataColumn ReporteColumn
            {
                get { return this.columnaReporte; }
            }

            public DataColumn CodModuloColumn
            {
                get { return this.columnaCodModulo; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            public DataColumn ArchivoColumn
            {
                get { return this.columnaArchivo; }
            }

            public DataColumn ObjetoBDColumn
            {
                get { return this.columnaObjetoBD; }
            }

            public DataColumn PrepararColumn
            {
                get { return this.columnaPreparar; }
            }

            public DataColumn NivelDetalleColumn
            {
                get { return this.columnaNivelDetalle; }
            }

            public DataColumn OpcionesOrdenarColumn
            {
                get { return this.columnaOpcionesOrdenar; }
            }

            public DataColumn ComandoBDColumn
            {
                get { return this.columnaComandoBD; }
            }

            public DataColumn ParametrosColumn
            {
                get { return this.columnaParametros; }
            }

            public DataColumn CodFirmaGrupoColumn
            {
                get { return this.columnaCodFirmaGrupo; }
            }

            public DataColumn CodFirmaTituloColumn
            {
                get { return this.columnaCodFirmaTitulo; }
            }

            public DataColumn ClaveEncripcionColumn
            {
                get { return this.columnaClaveEncripcion; }
            }

            public int Count
            {
                // Counts only rows that are in the table; detached rows from NewReporteRow are not
                // included.
                get { return this.Rows.Count; }
            }

            public ReporteRow this[int index]
            {
                // Every row in this table is created as a ReporteRow, so the cast holds. An index
                // outside 0..Count-1 throws IndexOutOfRangeException.
                get { return (ReporteRow)this.Rows[index]; }
            }

            public ReporteRow NewReporteRow()
            {
                // The returned row is detached, with DBNull in all fourteen fields, until
                // AddReporteRow adds it.
                return (ReporteRow)this.NewRow();
            }

            public void AddReporteRow(ReporteRow row)
            {
                // Adding a row that already belongs to a table throws ArgumentException. Because
                // the table has no key, the same values may still be added again as another row.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Called by Clone and Copy so that copies stay typed as ReporteDataTable.
                return new ReporteDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // The hook through which the base NewRow builds ReporteRow objects.
                return new ReporteRow(builder);
            }

            protected override Type GetRowType()
            {
                // DataTable uses this type when it allocates row arrays, as in Select, so those
                // arrays hold ReporteRow elements.
                return typeof(ReporteRow);
            }
        }

        public partial class ReporteRow : DataRow
        {
            /// <summary>
            /// The owning table, used by every property to reach its column object.
            /// </summary>
            private ReporteDataTable tabla;

            internal ReporteRow(DataRowBuilder rb) : base(rb)
            {
                // The builder comes from a ReporteDataTable, so the cast to that type holds.
                this.tabla = (ReporteDataTable)this.Table;
            }

            public decimal CodReporte
            {
                // Throws InvalidCastException if CodReporte is still DBNull, for example on a row
                // just created by NewReporteRow.
                get { return (decimal)this[this.tabla.CodReporteColumn]; }
                set { this[this.tabla.CodReporteColumn] = value; }
            }

            public string Reporte
            {
                get { return (string)this[this.tabla.ReporteColumn]; }
                set { this[this.tabla.ReporteColumn] = value; }
            }

            public string CodModulo
            {
                get { return (string)this[this.tabla.CodModuloColumn]; }
                set { this[this.tabla.CodModuloColumn] = value; }
            }

            public string Tipo
            {
                get { return (string)this[this.tabla.TipoColumn]; }
                set { this[this.tabla.TipoColumn] = value; }
            }

            public string Archivo
            {
                get { return (string)this[this.tabla.ArchivoColumn]; }
                set { this[this.tabla.ArchivoColumn] = value; }
            }

            public string ObjetoBD
            {
                get { return (string)this[this.tabla.ObjetoBDColumn]; }
                set { this[this.tabla.ObjetoBDColumn] = value; }
            }

            public string Preparar
            {
                get { return (string)this[this.tabla.PrepararColumn]; }
                set { this[this.tabla.PrepararColumn] = value; }
            }

            public decimal NivelDetalle
            {
                // NivelDetalle is a decimal, so an unset value throws on read instead of returning
                // zero.
                get { return (decimal)this[this.tabla.NivelDetalleColumn]; }
                set { this[this.tabla.NivelDetalleColumn] = value; }
            }

            public string OpcionesOrdenar
            {
                get { return (string)this[this.tabla.OpcionesOrdenarColumn]; }
                set { this[this.tabla.OpcionesOrdenarColumn] = value; }
            }

            public string ComandoBD
            {
                get { return (string)this[this.tabla.ComandoBDColumn]; }
                set { this[this.tabla.ComandoBDColumn] = value; }
            }

            public string Parametros
            {
                get { return (string)this[this.tabla.ParametrosColumn]; }
                set { this[this.tabla.ParametrosColumn] = value; }
            }

            public decimal CodFirmaGrupo
            {
                // Reading a null CodFirmaGrupo throws InvalidCastException, so callers test
                // IsCodFirmaGrupoNull first. For example, a new row reports true there, and this
                // getter throws until a value is set.
                get { return (decimal)this[this.tabla.CodFirmaGrupoColumn]; }
                set { this[this.tabla.CodFirmaGrupoColumn] = value; }
            }

            public bool IsCodFirmaGrupoNull()
            {
                // IsNull is true while the field holds DBNull, which includes every new row before
                // a value is assigned.
                return this.IsNull(this.tabla.CodFirmaGrupoColumn);
            }

            public void SetCodFirmaGrupoNull()
            {
                // Convert.DBNull is DBNull.Value. After this call IsCodFirmaGrupoNull returns true
                // and the getter throws again.
                this[this.tabla.CodFirmaGrupoColumn] = Convert.DBNull;
            }

            public decimal CodFirmaTitulo
            {
                // Same null rule as CodFirmaGrupo: check IsCodFirmaTituloNull before reading.
                get { return (decimal)this[this.tabla.CodFirmaTituloColumn]; }
                set { this[this.tabla.CodFirmaTituloColumn] = value; }
            }

            public bool IsCodFirmaTituloNull()
            {
                // True for a new row and after SetCodFirmaTituloNull.
                return this.IsNull(this.tabla.CodFirmaTituloColumn);
            }

            public void SetCodFirmaTituloNull()
            {
                // Stores DBNull, which clears any earlier CodFirmaTitulo value.
                this[this.tabla.CodFirmaTituloColumn] = Convert.DBNull;
            }

            public string ClaveEncripcion
            {
                // A string column with no null helper: reading it while it holds DBNull throws, so
                // callers use IsNull(ClaveEncripcionColumn) when the value may be missing.
                get { return (string)this[this.tabla.ClaveEncripcionColumn]; }
                set { this[this.tabla.ClaveEncripcionColumn] = value; }
            }
        }

        [Serializable]
        public partial class ParametroDataTable : TypedTableBase<ParametroRow>
        {
            /// <summary>
            /// Nine column fields. CodParametro is the primary key, and CodParametroTipo holds a
            /// string code with the same column name as the key of ParametroTipo_TH.
            /// </summary>
            private DataColumn columnaCodParametro;
            private DataColumn columnaParametro;
            private DataColumn columnaCodParametroTipo;
            private DataColumn columnaTipoDato;
            private DataColumn columnaNombreInterno;
            private DataColumn columnaEsObligatorio;
            private DataColumn columnaDestino;
            private DataColumn columnaParametros;
            private DataColumn columnaValor;

            public ParametroDataTable()
            {
                this.TableName = "Parametro";
                // Ordinals run from CodParametro at 0 to Valor at 8. CodParametro and Destino are
                // decimal, and the other seven columns are strings.
                this.columnaCodParametro = new DataColumn("CodParametro", typeof(decimal));
                this.Columns.Add(this.columnaCodParametro);
                this.columnaParametro = new DataColumn("Parametro", typeof(string));
                this.Columns.Add(this.columnaParametro);
                this.columnaCodParametroTipo = new DataColumn("CodParametroTipo", typeof(string));
                this.Columns.Add(this.columnaCodParametroTipo);
                this.columnaTipoDato = new DataColumn("TipoDato", typeof(string));
                this.Columns.Add(this.columnaTipoDato);
                this.columnaNombreInterno = new DataColumn("NombreInterno", typeof(string));
                this.Columns.Add(this.columnaNombreInterno);
                this.columnaEsObligatorio = new DataColumn("EsObligatorio", typeof(string));
                this.Columns.Add(this.columnaEsObligatorio);
                this.columnaDestino = new DataColumn("Destino", typeof(decimal));
                this.Columns.Add(this.columnaDestino);
                this.columnaParametros = new DataColumn("Parametros", typeof(string));
                this.Columns.Add(this.columnaParametros);
                this.columnaValor = new DataColumn("Valor", typeof(string));
                this.Columns.Add(this.columnaValor);
                // Making CodParametro the primary key also makes it unique and non-null. Adding a
                // row whose CodParametro is DBNull throws NoNullAllowedException, and a second row
                // with an existing value throws ConstraintException. The key is also what
                // Rows.Find in FindByCodParametro needs.
                this.PrimaryKey = new DataColumn[] { this.columnaCodParametro };
            }

            public ParametroRow FindByCodParametro(decimal CodParametro)
            {
                // Rows.Find returns the matching row, or null when none matches, and searches only
                // rows already added. With rows keyed 3 and 5, FindByCodParametro(5) returns the
                // second row and FindByCodParametro(7) returns null. Decimal keys compare by
                // value, so 5.0m also finds the row keyed 5.
                return (ParametroRow)this.Rows.Find(new object[] { CodParametro });
            }

            /// <summary>
            /// Deserialization constructor; the base DataTable restores the rows and schema.
            /// </summary>
            protected ParametroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodParametroColumn
            {
                get { return this.columnaCodParametro; }
            }

            public DataColumn ParametroColumn
            {
                get { return this.columnaParametro; }
            }

            public DataColumn CodParametroTipoColumn
            {
                get { return this.columnaCodParametroTipo; }
            }

            public DataColumn TipoDatoColumn
            {
                get { return this.columnaTipoDato; }
            }

            public DataColumn NombreInternoColumn
            {
                get { return this.columnaNombreInterno; }
            }

            public DataColumn EsObligatorioColumn
            {
                get { return this.columnaEsObligatorio; }
            }

            public DataColumn DestinoColumn
            {
                get { return this.columnaDestino; }
            }

            public DataColumn ParametrosColumn
            {
                get { return this.columnaParametros; }
            }

            public DataColumn ValorColumn
            {
                get { return this.columnaValor; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ParametroRow this[int index]
            {
                // The cast holds because rows of this table are built as ParametroRow by
                // NewRowFromBuilder.
                get { return (ParametroRow)this.Rows[index]; }
            }

            public ParametroRow NewParametroRow()
            {
                // Detached new row with DBNull everywhere. CodParametro must be set before
                // AddParametroRow, or the add throws NoNullAllowedException.
                return (ParametroRow)this.NewRow();
            }

            public void AddParametroRow(ParametroRow row)
            {
                // Key rules apply here: a null or duplicate CodParametro makes the add throw, and
                // the table is left as it was before the call.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Gives Clone and Copy an empty ParametroDataTable as their starting point.
                return new ParametroDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Base NewRow builds its rows through this hook.
                return new ParametroRow(builder);
            }

            protected override Type GetRowType()
            {
                // Used when DataTable allocates typed row arrays for this table.
                return typeof(ParametroRow);
            }
        }

        public partial class ParametroRow : DataRow
        {
            /// <summary>
            /// The owning table, used to reach the column objects.
            /// </summary>
            private ParametroDataTable tabla;

            internal ParametroRow(DataRowBuilder rb) : base(rb)
            {
                // The builder belongs to a ParametroDataTable, so the cast holds.
                this.tabla = (ParametroDataTable)this.Table;
            }

            public decimal CodParametro
            {
                // Rows in the table never hold DBNull here because of the key, but a detached row
                // from NewParametroRow does until CodParametro is set, and reading it then throws.
                get { return (decimal)this[this.tabla.CodParametroColumn]; }
                set { this[this.tabla.CodParametroColumn] = value; }
            }

            public string Parametro
            {
                get { return (string)this[this.tabla.ParametroColumn]; }
                set { this[this.tabla.ParametroColumn] = value; }
            }

            public string CodParametroTipo
            {
                get { return (string)this[this.tabla.CodParametroTipoColumn]; }
                set { this[this.tabla.CodParametroTipoColumn] = value; }
            }

            public string TipoDato
            {
                get { return (string)this[this.tabla.TipoDatoColumn]; }
                set { this[this.tabla.TipoDatoColumn] = value; }
            }

            public string NombreInterno
            {
                get { return (string)this[this.tabla.NombreInternoColumn]; }
                set { this[this.tabla.NombreInternoColumn] = value; }
            }

            public string EsObligatorio
            {
                get { return (string)this[this.tabla.EsObligatorioColumn]; }
                set { this[this.tabla.EsObligatorioColumn] = value; }
            }

            public decimal Destino
            {
                // Destino has no null helper; reading it unset throws InvalidCastException.
                get { return (decimal)this[this.tabla.DestinoColumn]; }
                set { this[this.tabla.DestinoColumn] = value; }
            }

            public string Parametros
            {
                get { return (string)this[this.tabla.ParametrosColumn]; }
                set { this[this.tabla.ParametrosColumn] = value; }
            }

            public string Valor
            {
                // Valor is a string; if it may be DBNull, check IsNull(ValorColumn) before
                // reading.
                get { return (string)this[this.tabla.ValorColumn]; }
                set { this[this.tabla.ValorColumn] = value; }
            }
        }

        [Serializable]
        public partial class ParametroTipo_THDataTable : TypedTableBase<ParametroTipo_THRow>
        {
            /// <summary>
            /// Seven string column fields keyed by CodParametroTipo. Tabla and Condicion are the
            /// two that have null helpers on the row.
            /// </summary>
            private DataColumn columnaCodParametroTipo;
            private DataColumn columnaTipoDato;
            private DataColumn columnaControlVisual;
            private DataColumn columnaTabla;
            private DataColumn columnaCodigoCampo;
            private DataColumn columnaDescripcionCampo;
            private DataColumn columnaCondicion;

            public ParametroTipo_THDataTable()
            {
                this.TableName = "ParametroTipo_TH";
                // Ordinals: CodParametroTipo is 0, TipoDato 1, ControlVisual 2, Tabla 3,
                // CodigoCampo 4, DescripcionCampo 5 and Condicion 6.
                this.columnaCodParametroTipo = new DataColumn("CodParametroTipo", typeof(string));
                this.Columns.Add(this.columnaCodParametroTipo);
                this.columnaTipoDato = new DataColumn("TipoDato", typeof(string));
                this.Columns.Add(this.columnaTipoDato);
                this.columnaControlVisual = new DataColumn("ControlVisual", typeof(string));
                this.Columns.Add(this.columnaControlVisual);
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaCodigoCampo = new DataColumn("CodigoCampo", typeof(string));
                this.Columns.Add(this.columnaCodigoCampo);
                this.columnaDescripcionCampo = new DataColumn("DescripcionCampo", typeof(string));
                this.Columns.Add(this.columnaDescripcionCampo);
                this.columnaCondicion = new DataColumn("Condicion", typeof(string));
                this.Columns.Add(this.columnaCondicion);
                // The key is a string, so uniqueness and lookup follow the table's CaseSensitive
                // setting, which is false by default inside a DataSet. Under that default, "ab"
                // and "AB" count as the same key: adding both throws ConstraintException.
                this.PrimaryKey = new DataColumn[] { this.columnaCodParametroTipo };
            }

            public ParametroTipo_THRow FindByCodParametroTipo(string CodParametroTipo)
            {
                // Returns null when no row matches. With the default case-insensitive setting, a
                // search for "ab" also returns a row stored as "AB".
                return (ParametroTipo_THRow)this.Rows.Find(new object[] { CodParametroTipo });
            }

            /// <summary>
            /// Deserialization constructor delegating to the base DataTable.
            /// </summary>
            protected ParametroTipo_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodParametroTipoColumn
            {
                get { return this.columnaCodParametroTipo; }
            }

            public DataColumn TipoDatoColumn
            {
                get { return this.columnaTipoDato; }
            }

            public DataColumn ControlVisualColumn
            {
                get { return this.columnaControlVisual; }
            }

            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn CodigoCampoColumn
            {
                get { return this.columnaCodigoCampo; }
            }

            public DataColumn DescripcionCampoColumn
            {
                get { return this.columnaDescripcionCampo; }
            }

            public DataColumn CondicionColumn
            {
                get { return this.columnaCondicion; }
            }

            public int Count
            {
                // Counts rows already added to the table; detached rows are not included.
                get { return this.Rows.Count; }
            }

            public ParametroTipo_THRow this[int index]
            {
                // Indexed by position in Rows, not by key; FindByCodParametroTipo looks rows up by
                // key.
                get { return (ParametroTipo_THRow)this.Rows[index]; }
            }

            public ParametroTipo_THRow NewParametroTipo_THRow()
            {
                // The new row stays detached until AddParametroTipo_THRow, and its key must be set
                // first or the add throws.
                return (ParametroTipo_THRow)this.NewRow();
            }

            public void AddParametroTipo_THRow(ParametroTipo_THRow row)
            {
                // Throws ConstraintException on a key that matches an existing row, including one
                // that differs only in case under the default setting.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Lets Clone and Copy produce a ParametroTipo_THDataTable.
                return new ParametroTipo_THDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Builder hook that makes every row of this table a ParametroTipo_THRow.
                return new ParametroTipo_THRow(builder);
            }

            protected override Type GetRowType()
            {
                // Row type used when the table allocates row arrays.
                return typeof(ParametroTipo_THRow);
            }
        }

        public partial class ParametroTipo_THRow : DataRow
        {
            /// <summary>
            /// The owning table, used by the properties to reach the column objects.
            /// </summary>
            private ParametroTipo_THDataTable tabla;

            internal ParametroTipo_THRow(DataRowBuilder rb) : base(rb)
            {
                // The builder belongs to a ParametroTipo_THDataTable, so the cast holds.
                this.tabla = (ParametroTipo_THDataTable)this.Table;
            }

            public string CodParametroTipo
            {
                get { return (string)this[this.tabla.CodParametroTipoColumn]; }
                set { this[this.tabla.CodParametroTipoColumn] = value; }
            }

            public string TipoDato
            {
                get { return (string)this[this.tabla.TipoDatoColumn]; }
                set { this[this.tabla.TipoDatoColumn] = value; }
            }

            public string ControlVisual
            {
                get { return (string)this[this.tabla.ControlVisualColumn]; }
                set { this[this.tabla.ControlVisualColumn] = value; }
            }

            public string Tabla
            {
                // Throws InvalidCastException when Tabla is DBNull; IsTablaNull tells whether a
                // value is present.
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            public bool IsTablaNull()
            {
                // True while Tabla holds DBNull, including on a new row.
                return this.IsNull(this.tabla.TablaColumn);
            }

            public void SetTablaNull()
            {
                // Stores DBNull so IsTablaNull returns true afterward.
                this[this.tabla.TablaColumn] = Convert.DBNull;
            }

            public string CodigoCampo
            {
                get { return (string)this[this.tabla.CodigoCampoColumn]; }
                set { this[this.tabla.CodigoCampoColumn] = value; }
            }

            public string DescripcionCampo
            {
                get { return (string)this[this.tabla.DescripcionCampoColumn]; }
                set { this[this.tabla.DescripcionCampoColumn] = value; }
            }

            public string Condicion
            {
                // Like Tabla, Condicion throws on read while null, so check IsCondicionNull before
                // reading it.
                get { return (string)this[this.tabla.CondicionColumn]; }
                set { this[this.tabla.CondicionColumn] = value; }
            }

            public bool IsCondicionNull()
            {
                // True when Condicion holds DBNull.
                return this.IsNull(this.tabla.CondicionColumn);
            }

            public void SetCondicionNull()
            {
                // Clears Condicion by storing DBNull.
                this[this.tabla.CondicionColumn] = Convert.DBNull;
            }
        }

        [Serializable]
        public partial class ParametroEntradaDataTable : TypedTableBase<ParametroEntradaRow>
        {
            /// <summary>
            /// Eleven column fields keyed by CodParametro. Some of these column names also appear
            /// in Parametro and ParametroTipo_TH, but no relation or constraint links the tables.
            /// </summary>
            private DataColumn columnaCodParametro;
            private DataColumn columnaParametro;
            private DataColumn columnaCodParametroTipo;
            private DataColumn columnaValorXDefecto;
            private DataColumn columnaTipoDato;
            private DataColumn columnaEsObligatorio;
            private DataColumn columnaControlVisual;
            private DataColumn columnaTabla;
            private DataColumn columnaCodigoCampo;
            private DataColumn columnaDescripcionCampo;
            private DataColumn columnaCondicion;

            public ParametroEntradaDataTable()
            {
                this.TableName = "ParametroEntrada";
                // Ordinals run from CodParametro at 0, with ValorXDefecto at 3 and ControlVisual
                // at 6, to Condicion at 10. Only CodParametro is decimal; the rest are strings.
                this.columnaCodParametro = new DataColumn("CodParametro", typeof(decimal));
                this.Columns.Add(this.columnaCodParametro);
                this.columnaParametro = new DataColumn("Parametro", typeof(string));
                this.Columns.Add(this.columnaParametro);
                this.columnaCodParametroTipo = new DataColumn("CodParametroTipo", typeof(string));
                this.Columns.Add(this.columnaCodParametroTipo);
                this.columnaValorXDefecto = new DataColumn("ValorXDefecto", typeof(string));
                this.Columns.Add(this.columnaValorXDefecto);
                this.columnaTipoDato = new DataColumn("TipoDato", typeof(string));
                this.Columns.Add(this.columnaTipoDato);
                this.columnaEsObligatorio = new DataColumn("EsObligatorio", typeof(string));
                this.Columns.Add(this.columnaEsObligatorio);
                this.columnaControlVisual = new DataColumn("ControlVisual", typeof(string));
                this.Columns.Add(this.columnaControlVisual);
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaCodigoCampo = new DataColumn("CodigoCampo", typeof(string));
                this.Columns.Add(this.columnaCodigoCampo);
                this.columnaDescripcionCampo = new DataColumn("DescripcionCampo", typeof(string));
                this.Columns.Add(this.columnaDescripcionCampo);
                this.columnaCondicion = new DataColumn("Condicion", typeof(string));
                this.Columns.Add(this.columnaCondicion);
                // The key makes CodParametro unique and non-null within this table. It is separate
                // from the key of the Parametro table, so the same code may appear in both tables.
                this.PrimaryKey = new DataColumn[] { this.columnaCodParametro };
            }

            public ParametroEntradaRow FindByCodParametro(decimal CodParametro)
            {
                // Returns the row with that key, or null when none has been added. For example,
                // with keys 1 and 2 present, FindByCodParametro(2) returns the second row and
                // FindByCodParametro(3) returns null.
                return (ParametroEntradaRow)this.Rows.Find(new object[] { CodParametro });
            }

            /// <summary>
            /// Deserialization constructor; the contents come from the base DataTable.
            /// </summary>
            protected ParametroEntradaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodParametroColumn
            {
                get { return this.columnaCodParametro; }
            }

            public DataColumn ParametroColumn
            {
                get { return this.columnaParametro; }
            }

            public DataColumn CodParametroTipoColumn
            {
                get { return this.columnaCodParametroTipo; }
            }

            public DataColumn ValorXDefectoColumn
            {
                get { return this.columnaValorXDefecto; }
            }

            public DataColumn TipoDatoColumn
            {
                get { return this.columnaTipoDato; }
            }

            public DataColumn EsObligatorioColumn
            {
                get { return this.columnaEsObligatorio; }
            }

            public DataColumn ControlVisualColumn
            {
                get { return this.columnaControlVisual; }
            }

            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn CodigoCampoColumn
            {
                get { return this.columnaCodigoCampo; }
            }

            public DataColumn DescripcionCampoColumn
            {
                get { return this.columnaDescripcionCampo; }
            }

            public DataColumn CondicionColumn
            {
                get { return this.columnaCondicion; }
            }

            public int Count
            {
                // Only rows added with AddParametroEntradaRow are counted.
                get { return this.Rows.Count; }
            }

            public ParametroEntradaRow this[int index]
            {
                // The cast holds because NewRowFromBuilder builds every row of this table as a
                // ParametroEntradaRow.
                get { return (ParametroEntradaRow)this.Rows[index]; }
            }

            public ParametroEntradaRow NewParametroEntradaRow()
            {
                // The row starts detached with DBNull in all eleven fields. Set CodParametro
                // before adding it.
                return (ParametroEntradaRow)this.NewRow();
            }

            public void AddParametroEntradaRow(ParametroEntradaRow row)
            {
                // The add throws on a null or repeated CodParametro and leaves the table
                // unchanged.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Empty typed instance used by Clone and Copy.
                return new ParametroEntradaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Builds this table's rows as ParametroEntradaRow.
                return new ParametroEntradaRow(builder);
            }

            protected override Type GetRowType()
            {
                // Element type used for row arrays from this table.
                return typeof(ParametroEntradaRow);
            }
        }

        public partial class ParametroEntradaRow : DataRow
        {
            /// <summary>
            /// The owning table, used for column access.
            /// </summary>
            private ParametroEntradaDataTable tabla;

            internal ParametroEntradaRow(DataRowBuilder rb) : base(rb)
            {
                // The builder belongs to a ParametroEntradaDataTable, so the cast holds.
                this.tabla = (ParametroEntradaDataTable)this.Table;
            }

            public decimal CodParametro
            {
                // Never DBNull on rows inside the table because of the key; on a detached row it
                // throws until CodParametro is set.
                get { return (decimal)this[this.tabla.CodParametroColumn]; }
                set { this[this.tabla.CodParametroColumn] = value; }
            }

            public string Parametro
            {
                get { return (string)this[this.tabla.ParametroColumn]; }
                set { this[this.tabla.ParametroColumn] = value; }
            }

            public string CodParametroTipo
            {
                get { return (string)this[this.tabla.CodParametroTipoColumn]; }
                set { this[this.tabla.CodParametroTipoColumn] = value; }
            }

            public string ValorXDefecto
            {
                // ValorXDefecto has no null helper, so an unset value throws here; check
                // IsNull(ValorXDefectoColumn) when it may be missing.
                get { return (string)this[this.tabla.ValorXDefectoColumn]; }
                set { this[this.tabla.ValorXDefectoColumn] = value; }
            }

            public string TipoDato
            {
                get { return (string)this[this.tabla.TipoDatoColumn]; }
                set { this[this.tabla.TipoDatoColumn] = value; }
            }

            public string EsObligatorio
            {
                get { return (string)this[this.tabla.EsObligatorioColumn]; }
                set { this[this.tabla.EsObligatorioColumn] = value; }
            }

            public string ControlVisual
            {
                get { return (string)this[this.tabla.ControlVisualColumn]; }
                set { this[this.tabla.ControlVisualColumn] = value; }
            }

            public string Tabla
            {
                // Throws while Tabla is DBNull; test IsTablaNull first.
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            public bool IsTablaNull()
            {
                // True while Tabla holds DBNull.
                return this.IsNull(this.tabla.TablaColumn);
            }

            public void SetTablaNull()
            {
                // Stores DBNull in Tabla.
                this[this.tabla.TablaColumn] = Convert.DBNull;
            }

            public string CodigoCampo
            {
                // CodigoCampo has its own null helpers in this table, unlike the same column in
                // ParametroTipo_TH, so IsCodigoCampoNull guards this read.
                get { return (string)this[this.tabla.CodigoCampoColumn]; }
                set { this[this.tabla.CodigoCampoColumn] = value; }
            }

            public bool IsCodigoCampoNull()
            {
                // True when CodigoCampo is DBNull, as on a new row.
                return this.IsNull(this.tabla.CodigoCampoColumn);
            }

            public void SetCodigoCampoNull()
            {
                // Clears CodigoCampo by storing DBNull.
                this[this.tabla.CodigoCampoColumn] = Convert.DBNull;
            }

            public string DescripcionCampo
            {
                get { return (string)this[this.tabla.DescripcionCampoColumn]; }
                set { this[this.tabla.DescripcionCampoColumn] = value; }
            }

            public string Condicion
            {
                // Throws while Condicion is DBNull; test IsCondicionNull first.
                get { return (string)this[this.tabla.CondicionColumn]; }
                set { this[this.tabla.CondicionColumn] = value; }
            }

            public bool IsCondicionNull()
            {
                // True when Condicion holds DBNull.
                return this.IsNull(this.tabla.CondicionColumn);
            }

            public void SetCondicionNull()
            {
                // Sets Condicion back to DBNull.
                this[this.tabla.CondicionColumn] = Convert.DBNull;
            }
        }

        [Serializable]
        public partial class FirmaDataTable : TypedTableBase<FirmaRow>
        {
            /// <summary>
            /// Three string column fields. There is no key, so any number of rows may be added, and
            /// they keep the order in which they were added.
            /// </summary>
            private DataColumn columnaLinea1;
            private DataColumn columnaLinea2;
            private DataColumn columnaLinea3;

            public FirmaDataTable()
            {
                this.TableName = "Firma";
                // Ordinals: Linea1 is 0, Linea2 1 and Linea3 2.
                this.columnaLinea1 = new DataColumn("Linea1", typeof(string));
                this.Columns.Add(this.columnaLinea1);
                this.columnaLinea2 = new DataColumn("Linea2", typeof(string));
                this.Columns.Add(this.columnaLinea2);
                this.columnaLinea3 = new DataColumn("Linea3", typeof(string));
                this.Columns.Add(this.columnaLinea3);
            }

            /// <summary>
            /// Deserialization constructor handled by the base DataTable.
            /// </summary>
            protected FirmaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn Linea1Column
            {
                get { return this.columnaLinea1; }
            }

            public DataColumn Linea2Column
            {
                get { return this.columnaLinea2; }
            }

            public DataColumn Linea3Column
            {
                get { return this.columnaLinea3; }
            }

            public int Count
            {
                // Counts rows already in the table.
                get { return this.Rows.Count; }
            }

            public FirmaRow this[int index]
            {
                // Position-based access; rows stay in the order they were added unless some are
                // removed.
                get { return (FirmaRow)this.Rows[index]; }
            }

            public FirmaRow NewFirmaRow()
            {
                // New detached row with all three lines set to DBNull.
                return (FirmaRow)this.NewRow();
            }

            public void AddFirmaRow(FirmaRow row)
            {
                // No key applies, so rows with identical lines are all kept; only adding a row
                // that already belongs to a table throws.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Keeps Clone and Copy results typed as FirmaDataTable.
                return new FirmaDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Builder hook that yields FirmaRow objects.
                return new FirmaRow(builder);
            }

            protected override Type GetRowType()
            {
                // Row type used for this table's row arrays.
                return typeof(FirmaRow);
            }
        }

        public partial class FirmaRow : DataRow
        {
            /// <summary>
            /// The owning table, used by the three line properties.
            /// </summary>
            private FirmaDataTable tabla;

            internal FirmaRow(DataRowBuilder rb) : base(rb)
            {
                // The builder belongs to a FirmaDataTable, so the cast holds.
                this.tabla = (FirmaDataTable)this.Table;
            }

            public string Linea1
            {
                // Each line throws InvalidCastException if read while still DBNull; check
                // IsNull(Linea1Column) and the like when a line may be unset.
                get { return (string)this[this.tabla.Linea1Column]; }
                set { this[this.tabla.Linea1Column] = value; }
            }

            public string Linea2
            {
                get { return (string)this[this.tabla.Linea2Column]; }
                set { this[this.tabla.Linea2Column] = value; }
            }

            public string Linea3
            {
                get { return (string)this[this.tabla.Linea3Column]; }
                set { this[this.tabla.Linea3Column] = value; }
            }
        }

        [Serializable]
        public partial class FirmaTituloDataTable : TypedTableBase<FirmaTituloRow>
        {
            /// <summary>
            /// The single column field of this table.
            /// </summary>
            private DataColumn columnaFirmaTitulo;

            public FirmaTituloDataTable()
            {
                // The table and its only column share the name FirmaTitulo, so in XML each row is
                // a FirmaTitulo element that contains a FirmaTitulo element with the value.
                this.TableName = "FirmaTitulo";
                this.columnaFirmaTitulo = new DataColumn("FirmaTitulo", typeof(string));
                this.Columns.Add(this.columnaFirmaTitulo);
            }

            /// <summary>
            /// Deserialization constructor that defers to the base DataTable.
            /// </summary>
            protected FirmaTituloDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FirmaTituloColumn
            {
                get { return this.columnaFirmaTitulo; }
            }

            public int Count
            {
                // Counts rows already added; rows returned by NewFirmaTituloRow are not counted
                // until they are added.
                get { return this.Rows.Count; }
            }

            public FirmaTituloRow this[int index]
            {
                // The cast holds because NewRowFromBuilder builds every row of this table as a
                // FirmaTituloRow.
                get { return (FirmaTituloRow)this.Rows[index]; }
            }

            public FirmaTituloRow NewFirmaTituloRow()
            {
                // Detached row whose single field is DBNull until it is set.
                return (FirmaTituloRow)this.NewRow();
            }

            public void AddFirmaTituloRow(FirmaTituloRow row)
            {
                // There is no key, so repeated titles are all kept as separate rows.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Empty FirmaTituloDataTable used by Clone and Copy.
                return new FirmaTituloDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Builds each row of this table as a FirmaTituloRow.
                return new FirmaTituloRow(builder);
            }

            protected override Type GetRowType()
            {
                // Element type for row arrays allocated by this table.
                return typeof(FirmaTituloRow);
            }
        }

        public partial class FirmaTituloRow : DataRow
        {
            /// <summary>
            /// The owning table, used to reach the single column.
            /// </summary>
            private FirmaTituloDataTable tabla;

            internal FirmaTituloRow(DataRowBuilder rb) : base(rb)
            {
                // The builder belongs to a FirmaTituloDataTable, so the cast holds.
                this.tabla = (FirmaTituloDataTable)this.Table;
            }

            public string FirmaTitulo
            {
                // Throws InvalidCastException while the field holds DBNull; check
                // IsNull(FirmaTituloColumn) before reading when the title may be unset.
                get { return (string)this[this.tabla.FirmaTituloColumn]; }
                set { this[this.tabla.FirmaTituloColumn] = value; }
            }
        }
    }
}

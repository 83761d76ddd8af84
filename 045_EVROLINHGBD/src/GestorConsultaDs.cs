/*
 * Defines the GestorConsultaDs typed DataSet with fourteen tables, each with typed columns and
 * typed rows, and most with a row-change argument class. The constructor creates the tables in a
 * fixed order and adds them to Tables, so their positions run from ColumnasSelect at index 0 to
 * ParamEntradaObligatorio at index 13. Each table builds its own columns and makes its rows only
 * through NewRowFromBuilder. Each row keeps its table and reads and writes values by DataColumn.
 * Getters cast the stored value, so DBNull in a column that has no Is...Null check throws
 * InvalidCastException.
 */
using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Parte de GestorConsultaDs que falta junto a GestorConsultaDs.Designer.cs (que solo trae los delegados): tablas, columnas, filas tipadas y eventos de cambio de fila, en su forma mas simple.
    /// </summary>
    [Serializable]
    public partial class GestorConsultaDs : DataSet
    {
        /// <summary>
        /// The fourteen fields below hold the tables built in the constructor. The typed properties
        /// return them directly, with no search of Tables by name.
        /// </summary>
        private ColumnasSelectDataTable tablaColumnasSelect;
        private ColumnasOrderDataTable tablaColumnasOrder;
        private CondicionesDataTable tablaCondiciones;
        private ConsultaFiltroDataTable tablaConsultaFiltro;
        private Consulta_TDCDataTable tablaConsulta_TDC;
        private MODULO_THDataTable tablaMODULO_TH;
        private TABLA_TDCDataTable tablaTABLA_TDC;
        private TABLACAMPODataTable tablaTABLACAMPO;
        private TablaColumna_TDCDataTable tablaTablaColumna_TDC;
        private ParametroEntradaDataTable tablaParametroEntrada;
        private TablaConsultaDataTable tablaTablaConsulta;
        private RelacionTablaDataTable tablaRelacionTabla;
        private ParametroDataTable tablaParametro;
        private ParamEntradaObligatorioDataTable tablaParamEntradaObligatorio;

        /// <summary>
        /// The order of the Add calls fixes each table's index in Tables, so inserting a table in
        /// the middle shifts the index of every table after it. Tables.Add throws
        /// DuplicateNameException if two tables share a TableName.
        /// </summary>
        public GestorConsultaDs()
        {
            // DataSetName is the root element name that WriteXml writes and ReadXml reads.
            this.DataSetName = "GestorConsultaDs";
            // Each table constructor adds its columns before the table joins the set, so the whole
            // schema is in place when this constructor returns.
            this.tablaColumnasSelect = new ColumnasSelectDataTable();
            this.Tables.Add(this.tablaColumnasSelect);
            this.tablaColumnasOrder = new ColumnasOrderDataTable();
            this.Tables.Add(this.tablaColumnasOrder);
            this.tablaCondiciones = new CondicionesDataTable();
            this.Tables.Add(this.tablaCondiciones);
            this.tablaConsultaFiltro = new ConsultaFiltroDataTable();
            this.Tables.Add(this.tablaConsultaFiltro);
            this.tablaConsulta_TDC = new Consulta_TDCDataTable();
            this.Tables.Add(this.tablaConsulta_TDC);
            this.tablaMODULO_TH = new MODULO_THDataTable();
            this.Tables.Add(this.tablaMODULO_TH);
            this.tablaTABLA_TDC = new TABLA_TDCDataTable();
            this.Tables.Add(this.tablaTABLA_TDC);
            this.tablaTABLACAMPO = new TABLACAMPODataTable();
            this.Tables.Add(this.tablaTABLACAMPO);
            this.tablaTablaColumna_TDC = new TablaColumna_TDCDataTable();
            this.Tables.Add(this.tablaTablaColumna_TDC);
            this.tablaParametroEntrada = new ParametroEntradaDataTable();
            this.Tables.Add(this.tablaParametroEntrada);
            this.tablaTablaConsulta = new TablaConsultaDataTable();
            this.Tables.Add(this.tablaTablaConsulta);
            this.tablaRelacionTabla = new RelacionTablaDataTable();
            this.Tables.Add(this.tablaRelacionTabla);
            this.tablaParametro = new ParametroDataTable();
            this.Tables.Add(this.tablaParametro);
            this.tablaParamEntradaObligatorio = new ParamEntradaObligatorioDataTable();
            this.Tables.Add(this.tablaParamEntradaObligatorio);
        }

        /// <summary>
        /// On a set built by this constructor, these getters never return null, because the
        /// constructor assigns every field.
        /// </summary>
        public ColumnasSelectDataTable ColumnasSelect
        {
            get { return this.tablaColumnasSelect; }
        }

        public ColumnasOrderDataTable ColumnasOrder
        {
            get { return this.tablaColumnasOrder; }
        }

        public CondicionesDataTable Condiciones
        {
            get { return this.tablaCondiciones; }
        }

        public ConsultaFiltroDataTable ConsultaFiltro
        {
            get { return this.tablaConsultaFiltro; }
        }

        /// <summary>
        /// Consulta_TDC is the widest table here: it has fifteen columns, six of which have a null
        /// check.
        /// </summary>
        public Consulta_TDCDataTable Consulta_TDC
        {
            get { return this.tablaConsulta_TDC; }
        }

        public MODULO_THDataTable MODULO_TH
        {
            get { return this.tablaMODULO_TH; }
        }

        public TABLA_TDCDataTable TABLA_TDC
        {
            get { return this.tablaTABLA_TDC; }
        }

        public TABLACAMPODataTable TABLACAMPO
        {
            get { return this.tablaTABLACAMPO; }
        }

        public TablaColumna_TDCDataTable TablaColumna_TDC
        {
            get { return this.tablaTablaColumna_TDC; }
        }

        public ParametroEntradaDataTable ParametroEntrada
        {
            get { return this.tablaParametroEntrada; }
        }

        public TablaConsultaDataTable TablaConsulta
        {
            get { return this.tablaTablaConsulta; }
        }

        public RelacionTablaDataTable RelacionTabla
        {
            get { return this.tablaRelacionTabla; }
        }

        public ParametroDataTable Parametro
        {
            get { return this.tablaParametro; }
        }

        /// <summary>
        /// ParamEntradaObligatorio reuses most column names of ParametroEntrada and Parametro, but
        /// each table owns its own DataColumn objects. Indexing a row with a column from another
        /// table throws ArgumentException.
        /// </summary>
        public ParamEntradaObligatorioDataTable ParamEntradaObligatorio
        {
            get { return this.tablaParamEntradaObligatorio; }
        }

        [Serializable]
        public partial class ColumnasSelectDataTable : TypedTableBase<ColumnasSelectRow>
        {
            /// <summary>
            /// This is the only column, so the table is an ordered list of strings, one per row.
            /// </summary>
            private DataColumn columnaColumna;

            public ColumnasSelectDataTable()
            {
                // Keep the name ColumnasSelect. DataAdapter.Fill(ds, "ColumnasSelect") loads into
                // this table, while any other source name makes the adapter add a new, untyped
                // table to the set.
                this.TableName = "ColumnasSelect";
                // The column takes strings and DBNull. No DefaultValue is set, so a new row holds
                // DBNull here.
                this.columnaColumna = new DataColumn("Columna", typeof(string));
                this.Columns.Add(this.columnaColumna);
            }

            /// <summary>
            /// Used only by binary deserialization. It hands the serialized state to the DataTable
            /// base constructor.
            /// </summary>
            protected ColumnasSelectDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns the column object the row property uses. It can index any row of this table
            /// without repeating the name Columna.
            /// </summary>
            public DataColumn ColumnaColumn
            {
                get { return this.columnaColumna; }
            }

            /// <summary>
            /// Deleted rows still count until AcceptChanges removes them from Rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Rows keep the order in which they were added, so index 0 is the first row added. An
            /// index outside 0 to Count - 1 throws IndexOutOfRangeException.
            /// </summary>
            public ColumnasSelectRow this[int index]
            {
                get { return (ColumnasSelectRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached: Count stays the same, and Columna is DBNull until it is
            /// assigned and the row is passed to AddColumnasSelectRow.
            /// </summary>
            public ColumnasSelectRow NewColumnasSelectRow()
            {
                return (ColumnasSelectRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentException if the row already belongs to this or another table, and
            /// ArgumentNullException for null. On success the RowState is Added.
            /// </summary>
            public void AddColumnasSelectRow(ColumnasSelectRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds, fills and appends a row in one call. With two rows present,
            /// AddColumnasSelectRow("X") returns a row in state Added that holds "X", and Count
            /// becomes 3.
            /// </summary>
            public ColumnasSelectRow AddColumnasSelectRow(string Columna)
            {
                ColumnasSelectRow row = (ColumnasSelectRow)this.NewRow();
                row[this.columnaColumna] = Columna;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Gives DataTable a ColumnasSelectDataTable rather than a plain DataTable whenever it
            /// needs a new table of this kind, as when cloning.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ColumnasSelectDataTable();
            }

            /// <summary>
            /// DataTable makes every row through this hook, both for NewRow and when loading data.
            /// So every row of the table is a ColumnasSelectRow, and the casts in the indexer and
            /// in NewColumnasSelectRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ColumnasSelectRow(builder);
            }

            /// <summary>
            /// Reports ColumnasSelectRow to DataTable as the class of the rows this table holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ColumnasSelectRow);
            }
        }

        public partial class ColumnasSelectRow : DataRow
        {
            /// <summary>
            /// Set once from the row's own table. The cast holds because only
            /// ColumnasSelectDataTable.NewRowFromBuilder creates this row class.
            /// </summary>
            private ColumnasSelectDataTable tabla;

            /// <summary>
            /// Internal, so only this assembly can call it, and only with a DataRowBuilder supplied
            /// by DataTable.
            /// </summary>
            internal ColumnasSelectRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ColumnasSelectDataTable)this.Table;
            }

            /// <summary>
            /// Reads cast the stored value to string, and the table has no IsColumnaNull check. A
            /// row whose Columna is still DBNull therefore throws InvalidCastException.
            /// </summary>
            public string Columna
            {
                get { return (string)this[this.tabla.ColumnaColumn]; }
                set { this[this.tabla.ColumnaColumn] = value; }
            }
        }

        [Serializable]
        public partial class ColumnasOrderDataTable : TypedTableBase<ColumnasOrderRow>
        {
            /// <summary>
            /// This table has the same single column as ColumnasSelect but is a separate table with
            /// its own DataColumn. The Add methods of each table accept only rows of that table.
            /// </summary>
            private DataColumn columnaColumna;

            public ColumnasOrderDataTable()
            {
                // Adapters and lookups in Tables find this table by the name ColumnasOrder, so
                // renaming it breaks fills that target that name.
                this.TableName = "ColumnasOrder";
                this.columnaColumna = new DataColumn("Columna", typeof(string));
                this.Columns.Add(this.columnaColumna);
            }

            /// <summary>
            /// Deserialization path only: the stored state goes straight to the DataTable base
            /// constructor.
            /// </summary>
            protected ColumnasOrderDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn ColumnaColumn
            {
                get { return this.columnaColumna; }
            }

            /// <summary>
            /// Counts all rows in Rows, including Deleted rows that AcceptChanges has not yet
            /// removed.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException for an index below 0 or at or above Count.
            /// </summary>
            public ColumnasOrderRow this[int index]
            {
                get { return (ColumnasOrderRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row is not in the table until AddColumnasOrderRow is called. Until then its
            /// Columna value is DBNull.
            /// </summary>
            public ColumnasOrderRow NewColumnasOrderRow()
            {
                return (ColumnasOrderRow)this.NewRow();
            }

            /// <summary>
            /// Adds the row at the end, after every row already present, and sets its RowState to
            /// Added.
            /// </summary>
            public void AddColumnasOrderRow(ColumnasOrderRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Row order follows call order. Calling it with "A" and then "B" leaves "A" at index 0
            /// and "B" at index 1, which matters to any code that walks the table in order.
            /// </summary>
            public ColumnasOrderRow AddColumnasOrderRow(string Columna)
            {
                ColumnasOrderRow row = (ColumnasOrderRow)this.NewRow();
                row[this.columnaColumna] = Columna;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Makes a new table of this kind a ColumnasOrderDataTable, for instance when DataTable
            /// clones it.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ColumnasOrderDataTable();
            }

            /// <summary>
            /// All rows of this table are created here, so every one is a ColumnasOrderRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ColumnasOrderRow(builder);
            }

            /// <summary>
            /// Tells DataTable that this table's rows are ColumnasOrderRow.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ColumnasOrderRow);
            }
        }

        public partial class ColumnasOrderRow : DataRow
        {
            /// <summary>
            /// Cached from Table when the row is built, so the property reaches ColumnaColumn
            /// directly.
            /// </summary>
            private ColumnasOrderDataTable tabla;

            internal ColumnasOrderRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ColumnasOrderDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException on DBNull, and no null check is offered for this column.
            /// </summary>
            public string Columna
            {
                get { return (string)this[this.tabla.ColumnaColumn]; }
                set { this[this.tabla.ColumnaColumn] = value; }
            }
        }

        [Serializable]
        public partial class CondicionesDataTable : TypedTableBase<CondicionesRow>
        {
            /// <summary>
            /// Each row holds one condition string in its single column, Condicion.
            /// </summary>
            private DataColumn columnaCondicion;

            public CondicionesDataTable()
            {
                // The name Condiciones is how Tables, adapters and XML reading locate this table.
                this.TableName = "Condiciones";
                this.columnaCondicion = new DataColumn("Condicion", typeof(string));
                this.Columns.Add(this.columnaCondicion);
            }

            /// <summary>
            /// Serialization constructor: it passes the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected CondicionesDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CondicionColumn
            {
                get { return this.columnaCondicion; }
            }

            /// <summary>
            /// Deleted rows are included until AcceptChanges runs.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid indexes run from 0 to Count - 1, in insertion order. Any other index throws
            /// IndexOutOfRangeException.
            /// </summary>
            public CondicionesRow this[int index]
            {
                get { return (CondicionesRow)this.Rows[index]; }
            }

            /// <summary>
            /// Condicion stays DBNull on the new row until it is set, and reading it before then
            /// throws InvalidCastException.
            /// </summary>
            public CondicionesRow NewCondicionesRow()
            {
                return (CondicionesRow)this.NewRow();
            }

            /// <summary>
            /// Throws ArgumentNullException for null and ArgumentException for a row that already
            /// belongs to a table.
            /// </summary>
            public void AddCondicionesRow(CondicionesRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Stores the given text unchanged, appends the row and returns it in state Added. For
            /// example, with an empty table, one call makes Count 1 and the returned row is at
            /// index 0.
            /// </summary>
            public CondicionesRow AddCondicionesRow(string Condicion)
            {
                CondicionesRow row = (CondicionesRow)this.NewRow();
                row[this.columnaCondicion] = Condicion;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Supplies a CondicionesDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CondicionesDataTable();
            }

            /// <summary>
            /// Builds every row of the table as a CondicionesRow, so the typed casts elsewhere in
            /// the class succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CondicionesRow(builder);
            }

            /// <summary>
            /// Names CondicionesRow as the row class of this table.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(CondicionesRow);
            }
        }

        public partial class CondicionesRow : DataRow
        {
            /// <summary>
            /// Points to the owning table and is set once, when the row is built.
            /// </summary>
            private CondicionesDataTable tabla;

            internal CondicionesRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CondicionesDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException while Condicion holds DBNull.
            /// </summary>
            public string Condicion
            {
                get { return (string)this[this.tabla.CondicionColumn]; }
                set { this[this.tabla.CondicionColumn] = value; }
            }
        }

        [Serializable]
        public partial class ConsultaFiltroDataTable : TypedTableBase<ConsultaFiltroRow>
        {
            /// <summary>
            /// There are four columns: three strings and FechaCreacion, which is typed DateTime.
            /// </summary>
            private DataColumn columnaCodConsulta;
            private DataColumn columnaConsulta;
            private DataColumn columnaDescripcion;
            private DataColumn columnaFechaCreacion;

            public ConsultaFiltroDataTable()
            {
                // The table is found by the name ConsultaFiltro in Tables and by adapters filling
                // the set.
                this.TableName = "ConsultaFiltro";
                this.columnaCodConsulta = new DataColumn("CodConsulta", typeof(string));
                this.Columns.Add(this.columnaCodConsulta);
                this.columnaConsulta = new DataColumn("Consulta", typeof(string));
                this.Columns.Add(this.columnaConsulta);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                // The column stores only DateTime values or DBNull. Assigning a value that cannot
                // be converted to DateTime throws ArgumentException.
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
            }

            /// <summary>
            /// Used when the table is deserialized. It passes the stored state to the DataTable
            /// base constructor.
            /// </summary>
            protected ConsultaFiltroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// These accessors return the DataColumn objects themselves, which can index rows of
            /// this table or expose schema details such as ColumnName and DataType.
            /// </summary>
            public DataColumn CodConsultaColumn
            {
                get { return this.columnaCodConsulta; }
            }

            public DataColumn ConsultaColumn
            {
                get { return this.columnaConsulta; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
            }

            /// <summary>
            /// Counts Deleted rows as well, since they remain in Rows until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException outside 0 to Count - 1.
            /// </summary>
            public ConsultaFiltroRow this[int index]
            {
                get { return (ConsultaFiltroRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached, and all four of its columns are DBNull.
            /// </summary>
            public ConsultaFiltroRow NewConsultaFiltroRow()
            {
                return (ConsultaFiltroRow)this.NewRow();
            }

            /// <summary>
            /// Appends the row and sets its RowState to Added. A row already in a table makes
            /// Rows.Add throw ArgumentException.
            /// </summary>
            public void AddConsultaFiltroRow(ConsultaFiltroRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a new ConsultaFiltroDataTable when DataTable needs a fresh table of this
            /// kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ConsultaFiltroDataTable();
            }

            /// <summary>
            /// Every row of this table is created here as a ConsultaFiltroRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConsultaFiltroRow(builder);
            }

            /// <summary>
            /// Reports ConsultaFiltroRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ConsultaFiltroRow);
            }
        }

        public partial class ConsultaFiltroRow : DataRow
        {
            /// <summary>
            /// Set when the row is built. The cast is safe because ConsultaFiltroDataTable builds
            /// all of its rows.
            /// </summary>
            private ConsultaFiltroDataTable tabla;

            internal ConsultaFiltroRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ConsultaFiltroDataTable)this.Table;
            }

            /// <summary>
            /// The three string getters have no null checks, so each throws InvalidCastException on
            /// DBNull.
            /// </summary>
            public string CodConsulta
            {
                get { return (string)this[this.tabla.CodConsultaColumn]; }
                set { this[this.tabla.CodConsultaColumn] = value; }
            }

            public string Consulta
            {
                get { return (string)this[this.tabla.ConsultaColumn]; }
                set { this[this.tabla.ConsultaColumn] = value; }
            }

            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            /// <summary>
            /// Unboxes to DateTime, which cannot hold null. A DBNull FechaCreacion therefore throws
            /// InvalidCastException, and this column has no null check, so read it only after a
            /// value has been set or loaded.
            /// </summary>
            public DateTime FechaCreacion
            {
                get { return (DateTime)this[this.tabla.FechaCreacionColumn]; }
                set { this[this.tabla.FechaCreacionColumn] = value; }
            }
        }

        [Serializable]
        public partial class Consulta_TDCDataTable : TypedTableBase<Consulta_TDCRow>
        {
            /// <summary>
            /// There are fifteen columns: NivelPublicacion and NumEjecucion are decimal,
            /// FechaCreacion is DateTime, and the other twelve are strings.
            /// </summary>
            private DataColumn columnaCodConsulta;
            private DataColumn columnaConsulta;
            private DataColumn columnaDescripcion;
            private DataColumn columnaUsuario;
            private DataColumn columnaNivelPublicacion;
            private DataColumn columnaTextoSelect;
            private DataColumn columnaTextoFrom;
            private DataColumn columnaTextoWhere;
            private DataColumn columnaTextoOrderBy;
            private DataColumn columnaTextoGroupBy;
            private DataColumn columnaFechaCreacion;
            private DataColumn columnaNumEjecucion;
            private DataColumn columnaEditable;
            private DataColumn columnaTerminado;
            private DataColumn columnaCodConsultaBase;

            public Consulta_TDCDataTable()
            {
                // Consulta_TDC is the name that adapters and lookups in Tables use for this table.
                this.TableName = "Consulta_TDC";
                this.columnaCodConsulta = new DataColumn("CodConsulta", typeof(string));
                this.Columns.Add(this.columnaCodConsulta);
                this.columnaConsulta = new DataColumn("Consulta", typeof(string));
                this.Columns.Add(this.columnaConsulta);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaUsuario = new DataColumn("Usuario", typeof(string));
                this.Columns.Add(this.columnaUsuario);
                // A decimal column converts assigned values to decimal. An int 3 is stored as 3m,
                // so the getter's decimal cast holds for any value that was stored.
                this.columnaNivelPublicacion = new DataColumn("NivelPublicacion", typeof(decimal));
                this.Columns.Add(this.columnaNivelPublicacion);
                this.columnaTextoSelect = new DataColumn("TextoSelect", typeof(string));
                this.Columns.Add(this.columnaTextoSelect);
                this.columnaTextoFrom = new DataColumn("TextoFrom", typeof(string));
                this.Columns.Add(this.columnaTextoFrom);
                this.columnaTextoWhere = new DataColumn("TextoWhere", typeof(string));
                this.Columns.Add(this.columnaTextoWhere);
                this.columnaTextoOrderBy = new DataColumn("TextoOrderBy", typeof(string));
                this.Columns.Add(this.columnaTextoOrderBy);
                this.columnaTextoGroupBy = new DataColumn("TextoGroupBy", typeof(string));
                this.Columns.Add(this.columnaTextoGroupBy);
                // Stores DateTime values or DBNull. A value that cannot be converted makes the
                // assignment throw ArgumentException.
                this.columnaFechaCreacion = new DataColumn("FechaCreacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCreacion);
                // NumEjecucion is the second decimal column and follows the same conversion rule
                // as NivelPublicacion.
                this.columnaNumEjecucion = new DataColumn("NumEjecucion", typeof(decimal));
                this.Columns.Add(this.columnaNumEjecucion);
                this.columnaEditable = new DataColumn("Editable", typeof(string));
                this.Columns.Add(this.columnaEditable);
                this.columnaTerminado = new DataColumn("Terminado", typeof(string));
                this.Columns.Add(this.columnaTerminado);
                this.columnaCodConsultaBase = new DataColumn("CodConsultaBase", typeof(string));
                this.Columns.Add(this.columnaCodConsultaBase);
            }

            /// <summary>
            /// Deserialization constructor: it only forwards the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected Consulta_TDCDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Column accessors for indexing rows by DataColumn. There are fifteen, in the same
            /// order as the constructor.
            /// </summary>
            public DataColumn CodConsultaColumn
            {
                get { return this.columnaCodConsulta; }
            }

            public DataColumn ConsultaColumn
            {
                get { return this.columnaConsulta; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn UsuarioColumn
            {
                get { return this.columnaUsuario; }
            }

            public DataColumn NivelPublicacionColumn
            {
                get { return this.columnaNivelPublicacion; }
            }

            public DataColumn TextoSelectColumn
            {
                get { return this.columnaTextoSelect; }
            }

            public DataColumn TextoFromColumn
            {
                get { return this.columnaTextoFrom; }
            }

            public DataColumn TextoWhereColumn
            {
                get { return this.columnaTextoWhere; }
            }

            public DataColumn TextoOrderByColumn
            {
                get { return this.columnaTextoOrderBy; }
            }

            public DataColumn TextoGroupByColumn
            {
                get { return this.columnaTextoGroupBy; }
            }

            public DataColumn FechaCreacionColumn
            {
                get { return this.columnaFechaCreacion; }
            }

            public DataColumn NumEjecucionColumn
            {
                get { return this.columnaNumEjecucion; }
            }

            public DataColumn EditableColumn
            {
                get { return this.columnaEditable; }
            }

            public DataColumn TerminadoColumn
            {
                get { return this.columnaTerminado; }
            }

            public DataColumn CodConsultaBaseColumn
            {
                get { return this.columnaCodConsultaBase; }
            }

            /// <summary>
            /// Counts every row in Rows, including Deleted rows not yet removed by AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException when index is below 0 or not less than Count.
            /// </summary>
            public Consulta_TDCRow this[int index]
            {
                get { return (Consulta_TDCRow)this.Rows[index]; }
            }

            /// <summary>
            /// All fifteen columns of the returned row are DBNull until set, and the row is
            /// detached.
            /// </summary>
            public Consulta_TDCRow NewConsulta_TDCRow()
            {
                return (Consulta_TDCRow)this.NewRow();
            }

            /// <summary>
            /// Appends the row and marks it Added. Throws ArgumentException if the row already
            /// belongs to a table.
            /// </summary>
            public void AddConsulta_TDCRow(Consulta_TDCRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Supplies a Consulta_TDCDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Consulta_TDCDataTable();
            }

            /// <summary>
            /// Every row of this table is built here as a Consulta_TDCRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Consulta_TDCRow(builder);
            }

            /// <summary>
            /// Names Consulta_TDCRow as this table's row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(Consulta_TDCRow);
            }
        }

        public partial class Consulta_TDCRow : DataRow
        {
            /// <summary>
            /// The owning table, cached so the properties can use its column accessors.
            /// </summary>
            private Consulta_TDCDataTable tabla;

            internal Consulta_TDCRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Consulta_TDCDataTable)this.Table;
            }

            /// <summary>
            /// CodConsulta, Consulta, Descripcion and Usuario have no null checks. Each throws
            /// InvalidCastException on DBNull.
            /// </summary>
            public string CodConsulta
            {
                get { return (string)this[this.tabla.CodConsultaColumn]; }
                set { this[this.tabla.CodConsultaColumn] = value; }
            }

            public string Consulta
            {
                get { return (string)this[this.tabla.ConsultaColumn]; }
                set { this[this.tabla.ConsultaColumn] = value; }
            }

            public string Descripcion
            {
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            public string Usuario
            {
                get { return (string)this[this.tabla.UsuarioColumn]; }
                set { this[this.tabla.UsuarioColumn] = value; }
            }

            /// <summary>
            /// Unboxes to decimal, so a DBNull value throws InvalidCastException, and this column
            /// has no null check.
            /// </summary>
            public decimal NivelPublicacion
            {
                get { return (decimal)this[this.tabla.NivelPublicacionColumn]; }
                set { this[this.tabla.NivelPublicacionColumn] = value; }
            }

            /// <summary>
            /// TextoSelect has IsTextoSelectNull and SetTextoSelectNull. Call the first before
            /// reading, because the cast here throws on DBNull.
            /// </summary>
            public string TextoSelect
            {
                get { return (string)this[this.tabla.TextoSelectColumn]; }
                set { this[this.tabla.TextoSelectColumn] = value; }
            }

            /// <summary>
            /// True when the column holds DBNull, either because nothing was assigned or because
            /// SetTextoSelectNull cleared it.
            /// </summary>
            public bool IsTextoSelectNull()
            {
                return this.IsNull(this.tabla.TextoSelectColumn);
            }

            /// <summary>
            /// Stores DBNull.Value, the state that IsTextoSelectNull reports as true.
            /// </summary>
            public void SetTextoSelectNull()
            {
                this[this.tabla.TextoSelectColumn] = Convert.DBNull;
            }

            /// <summary>
            /// TextoFrom, TextoWhere, TextoOrderBy and TextoGroupBy follow the same getter,
            /// null-check and clear pattern as TextoSelect.
            /// </summary>
            public string TextoFrom
            {
                get { return (string)this[this.tabla.TextoFromColumn]; }
                set { this[this.tabla.TextoFromColumn] = value; }
            }

            public bool IsTextoFromNull()
            {
                return this.IsNull(this.tabla.TextoFromColumn);
            }

            public void SetTextoFromNull()
            {
                this[this.tabla.TextoFromColumn] = Convert.DBNull;
            }

            public string TextoWhere
            {
                get { return (string)this[this.tabla.TextoWhereColumn]; }
                set { this[this.tabla.TextoWhereColumn] = value; }
            }

            /// <summary>
            /// Check before reading TextoWhere. The getter throws when the column is DBNull.
            /// </summary>
            public bool IsTextoWhereNull()
            {
                return this.IsNull(this.tabla.TextoWhereColumn);
            }

            public void SetTextoWhereNull()
            {
                this[this.tabla.TextoWhereColumn] = Convert.DBNull;
            }

            public string TextoOrderBy
            {
                get { return (string)this[this.tabla.TextoOrderByColumn]; }
                set { this[this.tabla.TextoOrderByColumn] = value; }
            }

            /// <summary>
            /// True while TextoOrderBy holds DBNull.
            /// </summary>
            public bool IsTextoOrderByNull()
            {
                return this.IsNull(this.tabla.TextoOrderByColumn);
            }

            public void SetTextoOrderByNull()
            {
                this[this.tabla.TextoOrderByColumn] = Convert.DBNull;
            }

            public string TextoGroupBy
            {
                get { return (string)this[this.tabla.TextoGroupByColumn]; }
                set { this[this.tabla.TextoGroupByColumn] = value; }
            }

            /// <summary>
            /// Tests TextoGroupBy for DBNull. The getter cannot return null for it.
            /// </summary>
            public bool IsTextoGroupByNull()
            {
                return this.IsNull(this.tabla.TextoGroupByColumn);
            }

            public void SetTextoGroupByNull()
            {
                this[this.tabla.TextoGroupByColumn] = Convert.DBNull;
            }

            /// <summary>
            /// Unboxes to DateTime with no null check, so a row whose FechaCreacion was never set
            /// throws here.
            /// </summary>
            public DateTime FechaCreacion
            {
                get { return (DateTime)this[this.tabla.FechaCreacionColumn]; }
                set { this[this.tabla.FechaCreacionColumn] = value; }
            }

            /// <summary>
            /// Decimal unbox: it throws InvalidCastException while NumEjecucion is DBNull.
            /// </summary>
            public decimal NumEjecucion
            {
                get { return (decimal)this[this.tabla.NumEjecucionColumn]; }
                set { this[this.tabla.NumEjecucionColumn] = value; }
            }

            /// <summary>
            /// Editable and Terminado are plain strings. This table does not restrict them to any
            /// set of values.
            /// </summary>
            public string Editable
            {
                get { return (string)this[this.tabla.EditableColumn]; }
                set { this[this.tabla.EditableColumn] = value; }
            }

            public string Terminado
            {
                get { return (string)this[this.tabla.TerminadoColumn]; }
                set { this[this.tabla.TerminadoColumn] = value; }
            }

            /// <summary>
            /// CodConsultaBase has a null check, the last of the six optional columns in this
            /// table.
            /// </summary>
            public string CodConsultaBase
            {
                get { return (string)this[this.tabla.CodConsultaBaseColumn]; }
                set { this[this.tabla.CodConsultaBaseColumn] = value; }
            }

            public bool IsCodConsultaBaseNull()
            {
                return this.IsNull(this.tabla.CodConsultaBaseColumn);
            }

            /// <summary>
            /// Clears CodConsultaBase to DBNull. IsCodConsultaBaseNull then returns true.
            /// </summary>
            public void SetCodConsultaBaseNull()
            {
                this[this.tabla.CodConsultaBaseColumn] = Convert.DBNull;
            }
        }

        [Serializable]
        public partial class MODULO_THDataTable : TypedTableBase<MODULO_THRow>
        {
            /// <summary>
            /// There are four string columns, and none has a null check, so every getter throws on
            /// DBNull.
            /// </summary>
            private DataColumn columnaCODMODULO;
            private DataColumn columnaMODULO;
            private DataColumn columnaACTIVO;
            private DataColumn columnaLIC;

            public MODULO_THDataTable()
            {
                // MODULO_TH is the name this table carries inside the set and toward adapters.
                this.TableName = "MODULO_TH";
                this.columnaCODMODULO = new DataColumn("CODMODULO", typeof(string));
                this.Columns.Add(this.columnaCODMODULO);
                this.columnaMODULO = new DataColumn("MODULO", typeof(string));
                this.Columns.Add(this.columnaMODULO);
                this.columnaACTIVO = new DataColumn("ACTIVO", typeof(string));
                this.Columns.Add(this.columnaACTIVO);
                this.columnaLIC = new DataColumn("LIC", typeof(string));
                this.Columns.Add(this.columnaLIC);
            }

            /// <summary>
            /// Used only when deserializing. It forwards the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected MODULO_THDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Returns the column objects for indexing rows without naming each column.
            /// </summary>
            public DataColumn CODMODULOColumn
            {
                get { return this.columnaCODMODULO; }
            }

            public DataColumn MODULOColumn
            {
                get { return this.columnaMODULO; }
            }

            public DataColumn ACTIVOColumn
            {
                get { return this.columnaACTIVO; }
            }

            public DataColumn LICColumn
            {
                get { return this.columnaLIC; }
            }

            /// <summary>
            /// Counts all rows in Rows, including Deleted ones.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException outside 0 to Count - 1.
            /// </summary>
            public MODULO_THRow this[int index]
            {
                get { return (MODULO_THRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row is detached, and its four columns start as DBNull.
            /// </summary>
            public MODULO_THRow NewMODULO_THRow()
            {
                return (MODULO_THRow)this.NewRow();
            }

            /// <summary>
            /// Appends the row and marks it Added. A row that is already attached makes Rows.Add
            /// throw ArgumentException.
            /// </summary>
            public void AddMODULO_THRow(MODULO_THRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a MODULO_THDataTable when DataTable needs a fresh table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new MODULO_THDataTable();
            }

            /// <summary>
            /// Builds each row of this table as a MODULO_THRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MODULO_THRow(builder);
            }

            /// <summary>
            /// Reports MODULO_THRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(MODULO_THRow);
            }
        }

        public partial class MODULO_THRow : DataRow
        {
            /// <summary>
            /// Cached owner table, assigned once in the constructor.
            /// </summary>
            private MODULO_THDataTable tabla;

            internal MODULO_THRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (MODULO_THDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException while CODMODULO is DBNull. MODULO, ACTIVO and LIC behave
            /// the same way.
            /// </summary>
            public string CODMODULO
            {
                get { return (string)this[this.tabla.CODMODULOColumn]; }
                set { this[this.tabla.CODMODULOColumn] = value; }
            }

            public string MODULO
            {
                get { return (string)this[this.tabla.MODULOColumn]; }
                set { this[this.tabla.MODULOColumn] = value; }
            }

            public string ACTIVO
            {
                get { return (string)this[this.tabla.ACTIVOColumn]; }
                set { this[this.tabla.ACTIVOColumn] = value; }
            }

            public string LIC
            {
                get { return (string)this[this.tabla.LICColumn]; }
                set { this[this.tabla.LICColumn] = value; }
            }
        }

        [Serializable]
        public partial class TABLA_TDCDataTable : TypedTableBase<TABLA_TDCRow>
        {
            /// <summary>
            /// There are four string columns. MODULO here is its own DataColumn, and this
            /// constructor adds no DataRelation to MODULO_TH, so related rows must be found by
            /// comparing values.
            /// </summary>
            private DataColumn columnaTABLA;
            private DataColumn columnaDESCRIPCION;
            private DataColumn columnaVISIBLE;
            private DataColumn columnaMODULO;

            public TABLA_TDCDataTable()
            {
                // The table is named TABLA_TDC in the set, and that is the name fills must target.
                this.TableName = "TABLA_TDC";
                this.columnaTABLA = new DataColumn("TABLA", typeof(string));
                this.Columns.Add(this.columnaTABLA);
                this.columnaDESCRIPCION = new DataColumn("DESCRIPCION", typeof(string));
                this.Columns.Add(this.columnaDESCRIPCION);
                this.columnaVISIBLE = new DataColumn("VISIBLE", typeof(string));
                this.Columns.Add(this.columnaVISIBLE);
                this.columnaMODULO = new DataColumn("MODULO", typeof(string));
                this.Columns.Add(this.columnaMODULO);
            }

            /// <summary>
            /// Deserialization only: the stored state is passed to the DataTable base constructor.
            /// </summary>
            protected TABLA_TDCDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Typed access to the four DataColumn objects in constructor order.
            /// </summary>
            public DataColumn TABLAColumn
            {
                get { return this.columnaTABLA; }
            }

            public DataColumn DESCRIPCIONColumn
            {
                get { return this.columnaDESCRIPCION; }
            }

            public DataColumn VISIBLEColumn
            {
                get { return this.columnaVISIBLE; }
            }

            public DataColumn MODULOColumn
            {
                get { return this.columnaMODULO; }
            }

            /// <summary>
            /// Deleted rows count here until AcceptChanges takes them out.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// An index outside 0 to Count - 1 throws IndexOutOfRangeException.
            /// </summary>
            public TABLA_TDCRow this[int index]
            {
                get { return (TABLA_TDCRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose four columns are DBNull.
            /// </summary>
            public TABLA_TDCRow NewTABLA_TDCRow()
            {
                return (TABLA_TDCRow)this.NewRow();
            }

            /// <summary>
            /// Marks the row Added on success. Null throws ArgumentNullException.
            /// </summary>
            public void AddTABLA_TDCRow(TABLA_TDCRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Supplies a TABLA_TDCDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TABLA_TDCDataTable();
            }

            /// <summary>
            /// Every row of this table is created here as a TABLA_TDCRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TABLA_TDCRow(builder);
            }

            /// <summary>
            /// Names TABLA_TDCRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TABLA_TDCRow);
            }
        }

        public partial class TABLA_TDCRow : DataRow
        {
            /// <summary>
            /// Points to the owning table and is set when the row is built.
            /// </summary>
            private TABLA_TDCDataTable tabla;

            internal TABLA_TDCRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (TABLA_TDCDataTable)this.Table;
            }

            /// <summary>
            /// No null check exists for any TABLA_TDC column. The getters throw
            /// InvalidCastException on DBNull.
            /// </summary>
            public string TABLA
            {
                get { return (string)this[this.tabla.TABLAColumn]; }
                set { this[this.tabla.TABLAColumn] = value; }
            }

            public string DESCRIPCION
            {
                get { return (string)this[this.tabla.DESCRIPCIONColumn]; }
                set { this[this.tabla.DESCRIPCIONColumn] = value; }
            }

            /// <summary>
            /// VISIBLE is a string column. This table does not limit which values it may hold.
            /// </summary>
            public string VISIBLE
            {
                get { return (string)this[this.tabla.VISIBLEColumn]; }
                set { this[this.tabla.VISIBLEColumn] = value; }
            }

            public string MODULO
            {
                get { return (string)this[this.tabla.MODULOColumn]; }
                set { this[this.tabla.MODULOColumn] = value; }
            }
        }

        [Serializable]
        public partial class TABLACAMPODataTable : TypedTableBase<TABLACAMPORow>
        {
            /// <summary>
            /// NOMBRE and TIPO are strings, and LONGITUD is decimal.
            /// </summary>
            private DataColumn columnaNOMBRE;
            private DataColumn columnaLONGITUD;
            private DataColumn columnaTIPO;

            public TABLACAMPODataTable()
            {
                // TABLACAMPO is the name under which the set and adapters find this table.
                this.TableName = "TABLACAMPO";
                this.columnaNOMBRE = new DataColumn("NOMBRE", typeof(string));
                this.Columns.Add(this.columnaNOMBRE);
                // Values assigned to LONGITUD are converted to decimal, so an int 50 is stored as
                // 50m and the getter's cast holds.
                this.columnaLONGITUD = new DataColumn("LONGITUD", typeof(decimal));
                this.Columns.Add(this.columnaLONGITUD);
                this.columnaTIPO = new DataColumn("TIPO", typeof(string));
                this.Columns.Add(this.columnaTIPO);
            }

            /// <summary>
            /// Used only by deserialization. It forwards to the DataTable base constructor.
            /// </summary>
            protected TABLACAMPODataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Column accessors in the order the constructor adds them: NOMBRE, LONGITUD, TIPO.
            /// </summary>
            public DataColumn NOMBREColumn
            {
                get { return this.columnaNOMBRE; }
            }

            public DataColumn LONGITUDColumn
            {
                get { return this.columnaLONGITUD; }
            }

            public DataColumn TIPOColumn
            {
                get { return this.columnaTIPO; }
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException for a bad index.
            /// </summary>
            public TABLACAMPORow this[int index]
            {
                get { return (TABLACAMPORow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached, with DBNull in all three columns.
            /// </summary>
            public TABLACAMPORow NewTABLACAMPORow()
            {
                return (TABLACAMPORow)this.NewRow();
            }

            /// <summary>
            /// Appends the row in state Added. Attaching it a second time throws ArgumentException.
            /// </summary>
            public void AddTABLACAMPORow(TABLACAMPORow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a TABLACAMPODataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TABLACAMPODataTable();
            }

            /// <summary>
            /// Each row of this table is built here as a TABLACAMPORow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TABLACAMPORow(builder);
            }

            /// <summary>
            /// Reports TABLACAMPORow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TABLACAMPORow);
            }
        }

        public partial class TABLACAMPORow : DataRow
        {
            /// <summary>
            /// The owning table, cached at construction.
            /// </summary>
            private TABLACAMPODataTable tabla;

            internal TABLACAMPORow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (TABLACAMPODataTable)this.Table;
            }

            /// <summary>
            /// String getter with no null check. It throws on DBNull, as TIPO does.
            /// </summary>
            public string NOMBRE
            {
                get { return (string)this[this.tabla.NOMBREColumn]; }
                set { this[this.tabla.NOMBREColumn] = value; }
            }

            /// <summary>
            /// Unboxes to decimal and throws InvalidCastException while LONGITUD is DBNull.
            /// </summary>
            public decimal LONGITUD
            {
                get { return (decimal)this[this.tabla.LONGITUDColumn]; }
                set { this[this.tabla.LONGITUDColumn] = value; }
            }

            public string TIPO
            {
                get { return (string)this[this.tabla.TIPOColumn]; }
                set { this[this.tabla.TIPOColumn] = value; }
            }
        }

        [Serializable]
        public partial class TablaColumna_TDCDataTable : TypedTableBase<TablaColumna_TDCRow>
        {
            /// <summary>
            /// There are four string columns, and none has a null check.
            /// </summary>
            private DataColumn columnaTabla;
            private DataColumn columnaColumna;
            private DataColumn columnaDescripcionColumna;
            private DataColumn columnaTipo;

            public TablaColumna_TDCDataTable()
            {
                // Adapters and lookups in Tables find this table under the name TablaColumna_TDC.
                this.TableName = "TablaColumna_TDC";
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaColumna = new DataColumn("Columna", typeof(string));
                this.Columns.Add(this.columnaColumna);
                this.columnaDescripcionColumna = new DataColumn("DescripcionColumna", typeof(string));
                this.Columns.Add(this.columnaDescripcionColumna);
                this.columnaTipo = new DataColumn("Tipo", typeof(string));
                this.Columns.Add(this.columnaTipo);
            }

            /// <summary>
            /// Serialization constructor: it hands the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected TablaColumna_TDCDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Accessors for the four DataColumn objects, in constructor order.
            /// </summary>
            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn ColumnaColumn
            {
                get { return this.columnaColumna; }
            }

            public DataColumn DescripcionColumnaColumn
            {
                get { return this.columnaDescripcionColumna; }
            }

            public DataColumn TipoColumn
            {
                get { return this.columnaTipo; }
            }

            /// <summary>
            /// Deleted rows are counted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Valid from 0 to Count - 1. Any other index throws IndexOutOfRangeException.
            /// </summary>
            public TablaColumna_TDCRow this[int index]
            {
                get { return (TablaColumna_TDCRow)this.Rows[index]; }
            }

            /// <summary>
            /// Detached row, with all four columns DBNull.
            /// </summary>
            public TablaColumna_TDCRow NewTablaColumna_TDCRow()
            {
                return (TablaColumna_TDCRow)this.NewRow();
            }

            /// <summary>
            /// Adds the row at the end and marks it Added.
            /// </summary>
            public void AddTablaColumna_TDCRow(TablaColumna_TDCRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Supplies a TablaColumna_TDCDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TablaColumna_TDCDataTable();
            }

            /// <summary>
            /// All rows of this table are created here as TablaColumna_TDCRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TablaColumna_TDCRow(builder);
            }

            /// <summary>
            /// Names TablaColumna_TDCRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TablaColumna_TDCRow);
            }
        }

        public partial class TablaColumna_TDCRow : DataRow
        {
            /// <summary>
            /// Cached owning table, set in the constructor.
            /// </summary>
            private TablaColumna_TDCDataTable tabla;

            internal TablaColumna_TDCRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (TablaColumna_TDCDataTable)this.Table;
            }

            /// <summary>
            /// Throws InvalidCastException on DBNull, and so do Columna, DescripcionColumna and
            /// Tipo.
            /// </summary>
            public string Tabla
            {
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            public string Columna
            {
                get { return (string)this[this.tabla.ColumnaColumn]; }
                set { this[this.tabla.ColumnaColumn] = value; }
            }

            public string DescripcionColumna
            {
                get { return (string)this[this.tabla.DescripcionColumnaColumn]; }
                set { this[this.tabla.DescripcionColumnaColumn] = value; }
            }

            public string Tipo
            {
                get { return (string)this[this.tabla.TipoColumn]; }
                set { this[this.tabla.TipoColumn] = value; }
            }
        }

        [Serializable]
        public partial class ParametroEntradaDataTable : TypedTableBase<ParametroEntradaRow>
        {
            /// <summary>
            /// There are ten string columns. Only Tabla, TablaParametro and Condicion have null
            /// checks, so the other seven getters throw on DBNull.
            /// </summary>
            private DataColumn columnaTabla;
            private DataColumn columnaColumna;
            private DataColumn columnaCodParametroTipo;
            private DataColumn columnaValorXDefecto;
            private DataColumn columnaTipoDato;
            private DataColumn columnaControlVisual;
            private DataColumn columnaTablaParametro;
            private DataColumn columnaCodigoCampo;
            private DataColumn columnaDescripcionCampo;
            private DataColumn columnaCondicion;

            public ParametroEntradaDataTable()
            {
                // ParametroEntrada is the name that adapters and lookups in Tables use for this
                // table.
                this.TableName = "ParametroEntrada";
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaColumna = new DataColumn("Columna", typeof(string));
                this.Columns.Add(this.columnaColumna);
                this.columnaCodParametroTipo = new DataColumn("CodParametroTipo", typeof(string));
                this.Columns.Add(this.columnaCodParametroTipo);
                this.columnaValorXDefecto = new DataColumn("ValorXDefecto", typeof(string));
                this.Columns.Add(this.columnaValorXDefecto);
                this.columnaTipoDato = new DataColumn("TipoDato", typeof(string));
                this.Columns.Add(this.columnaTipoDato);
                this.columnaControlVisual = new DataColumn("ControlVisual", typeof(string));
                this.Columns.Add(this.columnaControlVisual);
                this.columnaTablaParametro = new DataColumn("TablaParametro", typeof(string));
                this.Columns.Add(this.columnaTablaParametro);
                this.columnaCodigoCampo = new DataColumn("CodigoCampo", typeof(string));
                this.Columns.Add(this.columnaCodigoCampo);
                this.columnaDescripcionCampo = new DataColumn("DescripcionCampo", typeof(string));
                this.Columns.Add(this.columnaDescripcionCampo);
                this.columnaCondicion = new DataColumn("Condicion", typeof(string));
                this.Columns.Add(this.columnaCondicion);
            }

            /// <summary>
            /// Used only when deserializing. It passes the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected ParametroEntradaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The ten column accessors follow the constructor's order, from Tabla to Condicion.
            /// </summary>
            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn ColumnaColumn
            {
                get { return this.columnaColumna; }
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

            public DataColumn ControlVisualColumn
            {
                get { return this.columnaControlVisual; }
            }

            public DataColumn TablaParametroColumn
            {
                get { return this.columnaTablaParametro; }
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

            /// <summary>
            /// Counts all rows, including Deleted rows not yet removed by AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException when index is out of range.
            /// </summary>
            public ParametroEntradaRow this[int index]
            {
                get { return (ParametroEntradaRow)this.Rows[index]; }
            }

            /// <summary>
            /// All ten columns of the returned row are DBNull until set, and the row is detached.
            /// </summary>
            public ParametroEntradaRow NewParametroEntradaRow()
            {
                return (ParametroEntradaRow)this.NewRow();
            }

            /// <summary>
            /// Marks the row Added. A row already in a table makes Rows.Add throw
            /// ArgumentException.
            /// </summary>
            public void AddParametroEntradaRow(ParametroEntradaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a ParametroEntradaDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ParametroEntradaDataTable();
            }

            /// <summary>
            /// Every row of this table is built here as a ParametroEntradaRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParametroEntradaRow(builder);
            }

            /// <summary>
            /// Reports ParametroEntradaRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ParametroEntradaRow);
            }
        }

        public partial class ParametroEntradaRow : DataRow
        {
            /// <summary>
            /// The owning table, set once when the row is built.
            /// </summary>
            private ParametroEntradaDataTable tabla;

            internal ParametroEntradaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ParametroEntradaDataTable)this.Table;
            }

            /// <summary>
            /// Tabla may legitimately be DBNull. Check IsTablaNull first, because this cast throws
            /// on DBNull.
            /// </summary>
            public string Tabla
            {
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            /// <summary>
            /// True when Tabla holds DBNull.
            /// </summary>
            public bool IsTablaNull()
            {
                return this.IsNull(this.tabla.TablaColumn);
            }

            /// <summary>
            /// Clears Tabla to DBNull.Value.
            /// </summary>
            public void SetTablaNull()
            {
                this[this.tabla.TablaColumn] = Convert.DBNull;
            }

            /// <summary>
            /// Columna, CodParametroTipo, ValorXDefecto, TipoDato and ControlVisual have no null
            /// check and throw InvalidCastException on DBNull.
            /// </summary>
            public string Columna
            {
                get { return (string)this[this.tabla.ColumnaColumn]; }
                set { this[this.tabla.ColumnaColumn] = value; }
            }

            public string CodParametroTipo
            {
                get { return (string)this[this.tabla.CodParametroTipoColumn]; }
                set { this[this.tabla.CodParametroTipoColumn] = value; }
            }

            public string ValorXDefecto
            {
                get { return (string)this[this.tabla.ValorXDefectoColumn]; }
                set { this[this.tabla.ValorXDefectoColumn] = value; }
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

            /// <summary>
            /// TablaParametro is optional. Read it only after IsTablaParametroNull returns false.
            /// </summary>
            public string TablaParametro
            {
                get { return (string)this[this.tabla.TablaParametroColumn]; }
                set { this[this.tabla.TablaParametroColumn] = value; }
            }

            /// <summary>
            /// Tests TablaParametro for DBNull.
            /// </summary>
            public bool IsTablaParametroNull()
            {
                return this.IsNull(this.tabla.TablaParametroColumn);
            }

            public void SetTablaParametroNull()
            {
                this[this.tabla.TablaParametroColumn] = Convert.DBNull;
            }

            /// <summary>
            /// CodigoCampo and DescripcionCampo throw on DBNull, because neither has a null check.
            /// </summary>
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

            /// <summary>
            /// Condicion is the third optional column. The getter throws on DBNull, so check
            /// IsCondicionNull before reading.
            /// </summary>
            public string Condicion
            {
                get { return (string)this[this.tabla.CondicionColumn]; }
                set { this[this.tabla.CondicionColumn] = value; }
            }

            /// <summary>
            /// True while Condicion holds DBNull.
            /// </summary>
            public bool IsCondicionNull()
            {
                return this.IsNull(this.tabla.CondicionColumn);
            }

            public void SetCondicionNull()
            {
                this[this.tabla.CondicionColumn] = Convert.DBNull;
            }
        }

        [Serializable]
        public partial class TablaConsultaDataTable : TypedTableBase<TablaConsultaRow>
        {
            /// <summary>
            /// There are four string columns, and none has a null check.
            /// </summary>
            private DataColumn columnaCodConsulta;
            private DataColumn columnaTabla;
            private DataColumn columnaAlias;
            private DataColumn columnaTipoTabla;

            public TablaConsultaDataTable()
            {
                // The table is found by the name TablaConsulta in Tables and by adapters.
                this.TableName = "TablaConsulta";
                this.columnaCodConsulta = new DataColumn("CodConsulta", typeof(string));
                this.Columns.Add(this.columnaCodConsulta);
                this.columnaTabla = new DataColumn("Tabla", typeof(string));
                this.Columns.Add(this.columnaTabla);
                this.columnaAlias = new DataColumn("Alias", typeof(string));
                this.Columns.Add(this.columnaAlias);
                this.columnaTipoTabla = new DataColumn("TipoTabla", typeof(string));
                this.Columns.Add(this.columnaTipoTabla);
            }

            /// <summary>
            /// Deserialization only: it forwards to the DataTable base constructor.
            /// </summary>
            protected TablaConsultaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Column accessors for CodConsulta, Tabla, Alias and TipoTabla.
            /// </summary>
            public DataColumn CodConsultaColumn
            {
                get { return this.columnaCodConsulta; }
            }

            public DataColumn TablaColumn
            {
                get { return this.columnaTabla; }
            }

            public DataColumn AliasColumn
            {
                get { return this.columnaAlias; }
            }

            public DataColumn TipoTablaColumn
            {
                get { return this.columnaTipoTabla; }
            }

            /// <summary>
            /// Includes Deleted rows until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException for an index outside 0 to Count - 1.
            /// </summary>
            public TablaConsultaRow this[int index]
            {
                get { return (TablaConsultaRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached, with all columns DBNull.
            /// </summary>
            public TablaConsultaRow NewTablaConsultaRow()
            {
                return (TablaConsultaRow)this.NewRow();
            }

            /// <summary>
            /// Appends the row in state Added.
            /// </summary>
            public void AddTablaConsultaRow(TablaConsultaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Supplies a TablaConsultaDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TablaConsultaDataTable();
            }

            /// <summary>
            /// Builds every row of this table as a TablaConsultaRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TablaConsultaRow(builder);
            }

            /// <summary>
            /// Names TablaConsultaRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TablaConsultaRow);
            }
        }

        public partial class TablaConsultaRow : DataRow
        {
            /// <summary>
            /// Cached owning table.
            /// </summary>
            private TablaConsultaDataTable tabla;

            internal TablaConsultaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (TablaConsultaDataTable)this.Table;
            }

            /// <summary>
            /// Every getter of this row throws InvalidCastException on DBNull, since the table
            /// offers no null checks.
            /// </summary>
            public string CodConsulta
            {
                get { return (string)this[this.tabla.CodConsultaColumn]; }
                set { this[this.tabla.CodConsultaColumn] = value; }
            }

            public string Tabla
            {
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            public string Alias
            {
                get { return (string)this[this.tabla.AliasColumn]; }
                set { this[this.tabla.AliasColumn] = value; }
            }

            public string TipoTabla
            {
                get { return (string)this[this.tabla.TipoTablaColumn]; }
                set { this[this.tabla.TipoTablaColumn] = value; }
            }
        }

        [Serializable]
        public partial class RelacionTablaDataTable : TypedTableBase<RelacionTablaRow>
        {
            /// <summary>
            /// There are six string columns in two groups of three: table, field and alias on the
            /// dependent side, then the same three on the referred side.
            /// </summary>
            private DataColumn columnaTablaDependiente;
            private DataColumn columnaCampoDependiente;
            private DataColumn columnaAliasDependiente;
            private DataColumn columnaTablaReferida;
            private DataColumn columnaCampoReferido;
            private DataColumn columnaAliasReferido;

            public RelacionTablaDataTable()
            {
                // RelacionTabla is the name that fills and lookups in Tables must use.
                this.TableName = "RelacionTabla";
                this.columnaTablaDependiente = new DataColumn("TablaDependiente", typeof(string));
                this.Columns.Add(this.columnaTablaDependiente);
                this.columnaCampoDependiente = new DataColumn("CampoDependiente", typeof(string));
                this.Columns.Add(this.columnaCampoDependiente);
                this.columnaAliasDependiente = new DataColumn("AliasDependiente", typeof(string));
                this.Columns.Add(this.columnaAliasDependiente);
                this.columnaTablaReferida = new DataColumn("TablaReferida", typeof(string));
                this.Columns.Add(this.columnaTablaReferida);
                this.columnaCampoReferido = new DataColumn("CampoReferido", typeof(string));
                this.Columns.Add(this.columnaCampoReferido);
                this.columnaAliasReferido = new DataColumn("AliasReferido", typeof(string));
                this.Columns.Add(this.columnaAliasReferido);
            }

            /// <summary>
            /// Used only by deserialization. It forwards to the DataTable base constructor.
            /// </summary>
            protected RelacionTablaDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Accessors follow the constructor's order: the three dependent columns first, then
            /// the three referred ones.
            /// </summary>
            public DataColumn TablaDependienteColumn
            {
                get { return this.columnaTablaDependiente; }
            }

            public DataColumn CampoDependienteColumn
            {
                get { return this.columnaCampoDependiente; }
            }

            public DataColumn AliasDependienteColumn
            {
                get { return this.columnaAliasDependiente; }
            }

            public DataColumn TablaReferidaColumn
            {
                get { return this.columnaTablaReferida; }
            }

            public DataColumn CampoReferidoColumn
            {
                get { return this.columnaCampoReferido; }
            }

            public DataColumn AliasReferidoColumn
            {
                get { return this.columnaAliasReferido; }
            }

            /// <summary>
            /// Deleted rows count until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException outside 0 to Count - 1.
            /// </summary>
            public RelacionTablaRow this[int index]
            {
                get { return (RelacionTablaRow)this.Rows[index]; }
            }

            /// <summary>
            /// Detached row, with all six columns DBNull.
            /// </summary>
            public RelacionTablaRow NewRelacionTablaRow()
            {
                return (RelacionTablaRow)this.NewRow();
            }

            /// <summary>
            /// Appends the row and sets its state to Added.
            /// </summary>
            public void AddRelacionTablaRow(RelacionTablaRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a RelacionTablaDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new RelacionTablaDataTable();
            }

            /// <summary>
            /// Every row of this table is created here as a RelacionTablaRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RelacionTablaRow(builder);
            }

            /// <summary>
            /// Reports RelacionTablaRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(RelacionTablaRow);
            }
        }

        public partial class RelacionTablaRow : DataRow
        {
            /// <summary>
            /// Owning table, cached at construction.
            /// </summary>
            private RelacionTablaDataTable tabla;

            internal RelacionTablaRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (RelacionTablaDataTable)this.Table;
            }

            /// <summary>
            /// None of the six getters has a null check, so each throws InvalidCastException on
            /// DBNull.
            /// </summary>
            public string TablaDependiente
            {
                get { return (string)this[this.tabla.TablaDependienteColumn]; }
                set { this[this.tabla.TablaDependienteColumn] = value; }
            }

            public string CampoDependiente
            {
                get { return (string)this[this.tabla.CampoDependienteColumn]; }
                set { this[this.tabla.CampoDependienteColumn] = value; }
            }

            public string AliasDependiente
            {
                get { return (string)this[this.tabla.AliasDependienteColumn]; }
                set { this[this.tabla.AliasDependienteColumn] = value; }
            }

            /// <summary>
            /// The referred-side values sit in the same row as the dependent-side values. Nothing
            /// in this table checks that the referred table exists.
            /// </summary>
            public string TablaReferida
            {
                get { return (string)this[this.tabla.TablaReferidaColumn]; }
                set { this[this.tabla.TablaReferidaColumn] = value; }
            }

            public string CampoReferido
            {
                get { return (string)this[this.tabla.CampoReferidoColumn]; }
                set { this[this.tabla.CampoReferidoColumn] = value; }
            }

            public string AliasReferido
            {
                get { return (string)this[this.tabla.AliasReferidoColumn]; }
                set { this[this.tabla.AliasReferidoColumn] = value; }
            }
        }

        [Serializable]
        public partial class ParametroDataTable : TypedTableBase<ParametroRow>
        {
            /// <summary>
            /// There are seven columns: CodParametro is decimal, and the other six are strings.
            /// </summary>
            private DataColumn columnaCodParametro;
            private DataColumn columnaParametro;
            private DataColumn columnaCodParametroTipo;
            private DataColumn columnaTipoDato;
            private DataColumn columnaNombreInterno;
            private DataColumn columnaObligatorio;
            private DataColumn columnaColumna;

            public ParametroDataTable()
            {
                // Parametro is the table's name within the set and toward adapters.
                this.TableName = "Parametro";
                // Values assigned here are converted to decimal, so an int 7 is stored as 7m.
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
                this.columnaObligatorio = new DataColumn("Obligatorio", typeof(string));
                this.Columns.Add(this.columnaObligatorio);
                this.columnaColumna = new DataColumn("Columna", typeof(string));
                this.Columns.Add(this.columnaColumna);
            }

            /// <summary>
            /// Deserialization constructor: it only forwards the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected ParametroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Column accessors in constructor order, from CodParametro to Columna.
            /// </summary>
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

            public DataColumn ObligatorioColumn
            {
                get { return this.columnaObligatorio; }
            }

            public DataColumn ColumnaColumn
            {
                get { return this.columnaColumna; }
            }

            /// <summary>
            /// Counts all rows in Rows, including Deleted ones.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException when index is outside 0 to Count - 1.
            /// </summary>
            public ParametroRow this[int index]
            {
                get { return (ParametroRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row is detached, and all seven columns are DBNull.
            /// </summary>
            public ParametroRow NewParametroRow()
            {
                return (ParametroRow)this.NewRow();
            }

            /// <summary>
            /// Marks the row Added. Null throws ArgumentNullException.
            /// </summary>
            public void AddParametroRow(ParametroRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Supplies a ParametroDataTable when DataTable needs a new table of this kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ParametroDataTable();
            }

            /// <summary>
            /// Every row of this table is built here as a ParametroRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParametroRow(builder);
            }

            /// <summary>
            /// Names ParametroRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ParametroRow);
            }
        }

        public partial class ParametroRow : DataRow
        {
            /// <summary>
            /// Owning table, assigned once.
            /// </summary>
            private ParametroDataTable tabla;

            internal ParametroRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ParametroDataTable)this.Table;
            }

            /// <summary>
            /// Unboxes to decimal and throws InvalidCastException while CodParametro is DBNull.
            /// </summary>
            public decimal CodParametro
            {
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

            /// <summary>
            /// Obligatorio is a plain string. No value check happens here, and like every string
            /// column in this table it throws on DBNull.
            /// </summary>
            public string Obligatorio
            {
                get { return (string)this[this.tabla.ObligatorioColumn]; }
                set { this[this.tabla.ObligatorioColumn] = value; }
            }

            public string Columna
            {
                get { return (string)this[this.tabla.ColumnaColumn]; }
                set { this[this.tabla.ColumnaColumn] = value; }
            }
        }

        [Serializable]
        public partial class ParamEntradaObligatorioDataTable : TypedTableBase<ParamEntradaObligatorioRow>
        {
            /// <summary>
            /// There are eleven columns: CodParametro is decimal, and the rest are strings. Only
            /// Tabla and Condicion have null checks.
            /// </summary>
            private DataColumn columnaCodParametro;
            private DataColumn columnaParametro;
            private DataColumn columnaCodParametroTipo;
            private DataColumn columnaValorXDefecto;
            private DataColumn columnaTipoDato;
            private DataColumn columnaObligatorio;
            private DataColumn columnaControlVisual;
            private DataColumn columnaTabla;
            private DataColumn columnaCodigoCampo;
            private DataColumn columnaDescripcionCampo;
            private DataColumn columnaCondicion;

            public ParamEntradaObligatorioDataTable()
            {
                // ParamEntradaObligatorio is the name under which adapters and lookups in Tables
                // find this table.
                this.TableName = "ParamEntradaObligatorio";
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
                this.columnaObligatorio = new DataColumn("Obligatorio", typeof(string));
                this.Columns.Add(this.columnaObligatorio);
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
            }

            /// <summary>
            /// Used only when deserializing. It forwards the stored state to the DataTable base
            /// constructor.
            /// </summary>
            protected ParamEntradaObligatorioDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// The eleven column accessors, in constructor order.
            /// </summary>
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

            public DataColumn ObligatorioColumn
            {
                get { return this.columnaObligatorio; }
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

            /// <summary>
            /// Includes Deleted rows until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Throws IndexOutOfRangeException for an out-of-range index.
            /// </summary>
            public ParamEntradaObligatorioRow this[int index]
            {
                get { return (ParamEntradaObligatorioRow)this.Rows[index]; }
            }

            /// <summary>
            /// Detached row, with every column DBNull until set.
            /// </summary>
            public ParamEntradaObligatorioRow NewParamEntradaObligatorioRow()
            {
                return (ParamEntradaObligatorioRow)this.NewRow();
            }

            /// <summary>
            /// Appends the row in state Added. A row already in a table makes Rows.Add throw
            /// ArgumentException.
            /// </summary>
            public void AddParamEntradaObligatorioRow(ParamEntradaObligatorioRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a ParamEntradaObligatorioDataTable when DataTable needs a new table of this
            /// kind.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ParamEntradaObligatorioDataTable();
            }

            /// <summary>
            /// All rows of this table are created here as ParamEntradaObligatorioRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParamEntradaObligatorioRow(builder);
            }

            /// <summary>
            /// Reports ParamEntradaObligatorioRow as the row class.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ParamEntradaObligatorioRow);
            }
        }

        public partial class ParamEntradaObligatorioRow : DataRow
        {
            /// <summary>
            /// Cached owning table.
            /// </summary>
            private ParamEntradaObligatorioDataTable tabla;

            internal ParamEntradaObligatorioRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (ParamEntradaObligatorioDataTable)this.Table;
            }

            /// <summary>
            /// Decimal unbox with no null check: it throws while CodParametro is DBNull.
            /// </summary>
            public decimal CodParametro
            {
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
                get { return (string)this[this.tabla.ValorXDefectoColumn]; }
                set { this[this.tabla.ValorXDefectoColumn] = value; }
            }

            public string TipoDato
            {
                get { return (string)this[this.tabla.TipoDatoColumn]; }
                set { this[this.tabla.TipoDatoColumn] = value; }
            }

            public string Obligatorio
            {
                get { return (string)this[this.tabla.ObligatorioColumn]; }
                set { this[this.tabla.ObligatorioColumn] = value; }
            }

            public string ControlVisual
            {
                get { return (string)this[this.tabla.ControlVisualColumn]; }
                set { this[this.tabla.ControlVisualColumn] = value; }
            }

            /// <summary>
            /// Tabla is optional here, as in ParametroEntrada, so check IsTablaNull before reading.
            /// </summary>
            public string Tabla
            {
                get { return (string)this[this.tabla.TablaColumn]; }
                set { this[this.tabla.TablaColumn] = value; }
            }

            /// <summary>
            /// True when Tabla holds DBNull.
            /// </summary>
            public bool IsTablaNull()
            {
                return this.IsNull(this.tabla.TablaColumn);
            }

            public void SetTablaNull()
            {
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

            /// <summary>
            /// Condicion may be DBNull. The getter throws in that case, so test IsCondicionNull
            /// first.
            /// </summary>
            public string Condicion
            {
                get { return (string)this[this.tabla.CondicionColumn]; }
                set { this[this.tabla.CondicionColumn] = value; }
            }

            /// <summary>
            /// Tests Condicion for DBNull.
            /// </summary>
            public bool IsCondicionNull()
            {
                return this.IsNull(this.tabla.CondicionColumn);
            }

            /// <summary>
            /// Clears Condicion to DBNull.Value.
            /// </summary>
            public void SetCondicionNull()
            {
                this[this.tabla.CondicionColumn] = Convert.DBNull;
            }
        }

        /// <summary>
        /// Pairs a ColumnasSelectRow with the DataRowAction applied to it. Both are set in the
        /// constructor and are read-only afterwards.
        /// </summary>
        public class ColumnasSelectRowChangeEvent : EventArgs
        {
            private ColumnasSelectRow fila;
            private DataRowAction accion;

            /// <summary>
            /// Stores the arguments as given, without checks, so Row can be null if null was
            /// passed.
            /// </summary>
            public ColumnasSelectRowChangeEvent(ColumnasSelectRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public ColumnasSelectRow Row
            {
                get { return this.fila; }
            }

            /// <summary>
            /// The DataRowAction value, such as Add, Change, Delete, Commit or Rollback, tells
            /// which change the row went through.
            /// </summary>
            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// The same row-and-action pair, for Condiciones rows.
        /// </summary>
        public class CondicionesRowChangeEvent : EventArgs
        {
            private CondicionesRow fila;
            private DataRowAction accion;

            public CondicionesRowChangeEvent(CondicionesRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public CondicionesRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for ConsultaFiltro rows. Both values are fixed at construction.
        /// </summary>
        public class ConsultaFiltroRowChangeEvent : EventArgs
        {
            private ConsultaFiltroRow fila;
            private DataRowAction accion;

            public ConsultaFiltroRowChangeEvent(ConsultaFiltroRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public ConsultaFiltroRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Carries a Consulta_TDCRow together with the action applied to it.
        /// </summary>
        public class Consulta_TDCRowChangeEvent : EventArgs
        {
            private Consulta_TDCRow fila;
            private DataRowAction accion;

            public Consulta_TDCRowChangeEvent(Consulta_TDCRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public Consulta_TDCRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for MODULO_TH rows.
        /// </summary>
        public class MODULO_THRowChangeEvent : EventArgs
        {
            private MODULO_THRow fila;
            private DataRowAction accion;

            public MODULO_THRowChangeEvent(MODULO_THRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public MODULO_THRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for ParamEntradaObligatorio rows.
        /// </summary>
        public class ParamEntradaObligatorioRowChangeEvent : EventArgs
        {
            private ParamEntradaObligatorioRow fila;
            private DataRowAction accion;

            public ParamEntradaObligatorioRowChangeEvent(ParamEntradaObligatorioRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public ParamEntradaObligatorioRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Carries a ParametroEntradaRow and its DataRowAction, both read-only.
        /// </summary>
        public class ParametroEntradaRowChangeEvent : EventArgs
        {
            private ParametroEntradaRow fila;
            private DataRowAction accion;

            public ParametroEntradaRowChangeEvent(ParametroEntradaRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public ParametroEntradaRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for Parametro rows.
        /// </summary>
        public class ParametroRowChangeEvent : EventArgs
        {
            private ParametroRow fila;
            private DataRowAction accion;

            public ParametroRowChangeEvent(ParametroRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public ParametroRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for RelacionTabla rows.
        /// </summary>
        public class RelacionTablaRowChangeEvent : EventArgs
        {
            private RelacionTablaRow fila;
            private DataRowAction accion;

            public RelacionTablaRowChangeEvent(RelacionTablaRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public RelacionTablaRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for TABLACAMPO rows.
        /// </summary>
        public class TABLACAMPORowChangeEvent : EventArgs
        {
            private TABLACAMPORow fila;
            private DataRowAction accion;

            public TABLACAMPORowChangeEvent(TABLACAMPORow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public TABLACAMPORow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for TABLA_TDC rows.
        /// </summary>
        public class TABLA_TDCRowChangeEvent : EventArgs
        {
            private TABLA_TDCRow fila;
            private DataRowAction accion;

            public TABLA_TDCRowChangeEvent(TABLA_TDCRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public TABLA_TDCRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for TablaColumna_TDC rows.
        /// </summary>
        public class TablaColumna_TDCRowChangeEvent : EventArgs
        {
            private TablaColumna_TDCRow fila;
            private DataRowAction accion;

            public TablaColumna_TDCRowChangeEvent(TablaColumna_TDCRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public TablaColumna_TDCRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }

        /// <summary>
        /// Row-and-action pair for TablaConsulta rows. As with the other argument classes here,
        /// nothing can change the values after construction.
        /// </summary>
        public class TablaConsultaRowChangeEvent : EventArgs
        {
            private TablaConsultaRow fila;
            private DataRowAction accion;

            public TablaConsultaRowChangeEvent(TablaConsultaRow row, DataRowAction action)
            {
                this.fila = row;
                this.accion = action;
            }

            public TablaConsultaRow Row
            {
                get { return this.fila; }
            }

            public DataRowAction Action
            {
                get { return this.accion; }
            }
        }
    }
}

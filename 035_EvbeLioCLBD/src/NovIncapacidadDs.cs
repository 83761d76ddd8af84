/*
 * Gives typed, in-memory access to a single table whose rows have eleven fields: four strings,
 * three decimals and four dates. NovIncapacidadDs creates NovIncapacidad_TCLDataTable and adds it
 * to its Tables. The table declares the columns and, through NewRowFromBuilder, makes every row a
 * NovIncapacidad_TCLRow. Each row keeps a reference to its table and uses the table's column
 * properties to read and write its fields, with a cast on each read. The paired IsXNull and
 * SetXNull methods deal with DBNull, which a new row holds in every field because no column is
 * given a default value.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovIncapacidadDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovIncapacidadDs : DataSet
    {
        /// <summary>
        /// Assigned only in the constructor. The NovIncapacidad_TCL property returns this one
        /// table, so rows added through it are the rows this DataSet holds.
        /// </summary>
        private NovIncapacidad_TCLDataTable tablaNovIncapacidad_TCL;

        public NovIncapacidadDs()
        {
            // DataSetName gives the DataSet's root element name when it is written to or read from
            // XML.
            this.DataSetName = "NovIncapacidadDs";
            this.tablaNovIncapacidad_TCL = new NovIncapacidad_TCLDataTable();
            // After this call the table can also be reached through Tables by the name
            // "NovIncapacidad_TCL". Because a DataTable can sit in only one DataSet, the instance
            // is tied to this DataSet.
            this.Tables.Add(this.tablaNovIncapacidad_TCL);
        }

        /// <summary>
        /// Each call returns the same table instance, so changes made through one reference can be
        /// seen through any other.
        /// </summary>
        public NovIncapacidad_TCLDataTable NovIncapacidad_TCL
        {
            get { return this.tablaNovIncapacidad_TCL; }
        }

        [Serializable]
        public partial class NovIncapacidad_TCLDataTable : TypedTableBase<NovIncapacidad_TCLRow>
        {
            private DataColumn columnaEstado;
            private DataColumn columnaCodConcepto;
            private DataColumn columnaSecuencia;
            private DataColumn columnaFechaIni;
            private DataColumn columnaNumeroDias;
            private DataColumn columnaCodDiagnosticoTipo;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaActoAdministrativoFecha;
            private DataColumn columnaActoAdministrativoNumero;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaFechaInsercion;

            /// <summary>
            /// Columns are added in this order, so their ordinals are 0 for Estado, 2 for
            /// Secuencia, 4 for NumeroDias, 9 for FechaLiquidacion and 10 for FechaInsercion;
            /// reading row[4] gives NumeroDias. Every column is built with just a name and a type,
            /// which allows DBNull and sets no default value. This constructor sets no primary key,
            /// so two rows with the same values are both accepted.
            /// </summary>
            public NovIncapacidad_TCLDataTable()
            {
                this.TableName = "NovIncapacidad_TCL";
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaCodConcepto = new DataColumn("CodConcepto", typeof(string));
                this.Columns.Add(this.columnaCodConcepto);
                // Secuencia and NumeroDias are decimal, not int. A whole number such as 3 is
                // stored as 3m, and the typed getter returns a decimal.
                this.columnaSecuencia = new DataColumn("Secuencia", typeof(decimal));
                this.Columns.Add(this.columnaSecuencia);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaNumeroDias = new DataColumn("NumeroDias", typeof(decimal));
                this.Columns.Add(this.columnaNumeroDias);
                // Estado, CodConcepto and CodDiagnosticoTipo are typed string here, while
                // CodActoAdministrativo just below is decimal. Code moving values between columns
                // has to respect these types.
                this.columnaCodDiagnosticoTipo = new DataColumn("CodDiagnosticoTipo", typeof(string));
                this.Columns.Add(this.columnaCodDiagnosticoTipo);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaActoAdministrativoFecha = new DataColumn("ActoAdministrativoFecha", typeof(DateTime));
                this.Columns.Add(this.columnaActoAdministrativoFecha);
                this.columnaActoAdministrativoNumero = new DataColumn("ActoAdministrativoNumero", typeof(string));
                this.Columns.Add(this.columnaActoAdministrativoNumero);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                // FechaInsercion is the fourth DateTime column, after FechaIni,
                // ActoAdministrativoFecha and FechaLiquidacion. None of the four fills itself in,
                // so a row's dates stay DBNull until they are assigned.
                this.columnaFechaInsercion = new DataColumn("FechaInsercion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaInsercion);
            }

            /// <summary>
            /// Used when a serialized table is rebuilt. All restoring is done by the base
            /// constructor from info, and this body adds nothing.
            /// </summary>
            protected NovIncapacidad_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
            }

            public DataColumn CodConceptoColumn
            {
                get { return this.columnaCodConcepto; }
            }

            public DataColumn SecuenciaColumn
            {
                get { return this.columnaSecuencia; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn NumeroDiasColumn
            {
                get { return this.columnaNumeroDias; }
            }

            public DataColumn CodDiagnosticoTipoColumn
            {
                get { return this.columnaCodDiagnosticoTipo; }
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

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn FechaInsercionColumn
            {
                get { return this.columnaFechaInsercion; }
            }

            /// <summary>
            /// Returns Rows.Count. A row that has been deleted but not yet accepted still counts,
            /// and a row from NewNovIncapacidad_TCLRow that has not been added does not.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast relies on NewRowFromBuilder, which makes every row a NovIncapacidad_TCLRow.
            /// An index below 0, or at Count or above, throws from Rows.
            /// </summary>
            public NovIncapacidad_TCLRow this[int index]
            {
                get { return (NovIncapacidad_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row gets this table's eleven columns, all DBNull, and stays detached until
            /// AddNovIncapacidad_TCLRow puts it in Rows.
            /// </summary>
            public NovIncapacidad_TCLRow NewNovIncapacidad_TCLRow()
            {
                return (NovIncapacidad_TCLRow)this.NewRow();
            }

            /// <summary>
            /// Only a row made by this table and not yet added is accepted. Adding a row twice, or
            /// a row from another table, makes Rows.Add throw.
            /// </summary>
            public void AddNovIncapacidad_TCLRow(NovIncapacidad_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets the DataTable base build a new instance of this typed class, for example in
            /// Clone or Copy, and not a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new NovIncapacidad_TCLDataTable();
            }

            /// <summary>
            /// Every row the table creates goes through here, which is why the casts in the indexer
            /// and in NewNovIncapacidad_TCLRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovIncapacidad_TCLRow(builder);
            }

            /// <summary>
            /// Tells the DataTable base which row class this table holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(NovIncapacidad_TCLRow);
            }
        }

        public partial class NovIncapacidad_TCLRow : DataRow
        {
            private NovIncapacidad_TCLDataTable tabla;

            internal NovIncapacidad_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Casts Table once and keeps it, so every property reaches its column through
                // tabla with no further cast.
                this.tabla = (NovIncapacidad_TCLDataTable)this.Table;
            }

            public string Estado
            {
                // Throws InvalidCastException when Estado is DBNull, because DBNull cannot be cast
                // to string. Check IsEstadoNull first when the field may be empty.
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public string CodConcepto
            {
                get { return (string)this[this.tabla.CodConceptoColumn]; }
                set { this[this.tabla.CodConceptoColumn] = value; }
            }

            public decimal Secuencia
            {
                // Unboxing to decimal fails on DBNull, so on a new row Secuencia cannot be read
                // until it is set; it does not read as 0.
                get { return (decimal)this[this.tabla.SecuenciaColumn]; }
                set { this[this.tabla.SecuenciaColumn] = value; }
            }

            public DateTime FechaIni
            {
                // FechaIni has no default, so reading it before it is assigned throws and does not
                // return DateTime.MinValue.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public decimal NumeroDias
            {
                // Accepts any decimal, including 0 and negative numbers, because the column has no
                // constraint that limits the range.
                get { return (decimal)this[this.tabla.NumeroDiasColumn]; }
                set { this[this.tabla.NumeroDiasColumn] = value; }
            }

            public string CodDiagnosticoTipo
            {
                get { return (string)this[this.tabla.CodDiagnosticoTipoColumn]; }
                set { this[this.tabla.CodDiagnosticoTipoColumn] = value; }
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
                // ActoAdministrativoNumero is a string column even though CodActoAdministrativo is
                // decimal, so this property takes text.
                get { return (string)this[this.tabla.ActoAdministrativoNumeroColumn]; }
                set { this[this.tabla.ActoAdministrativoNumeroColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            public DateTime FechaInsercion
            {
                get { return (DateTime)this[this.tabla.FechaInsercionColumn]; }
                set { this[this.tabla.FechaInsercionColumn] = value; }
            }

            /// <summary>
            /// True when Estado holds DBNull. For a row from NewNovIncapacidad_TCLRow it stays true
            /// until the Estado setter runs.
            /// </summary>
            public bool IsEstadoNull()
            {
                return this.IsNull(this.tabla.EstadoColumn);
            }

            public void SetEstadoNull()
            {
                this[this.tabla.EstadoColumn] = DBNull.Value;
            }

            public bool IsCodConceptoNull()
            {
                return this.IsNull(this.tabla.CodConceptoColumn);
            }

            public void SetCodConceptoNull()
            {
                this[this.tabla.CodConceptoColumn] = DBNull.Value;
            }

            public bool IsSecuenciaNull()
            {
                return this.IsNull(this.tabla.SecuenciaColumn);
            }

            public void SetSecuenciaNull()
            {
                this[this.tabla.SecuenciaColumn] = DBNull.Value;
            }

            /// <summary>
            /// Guards the FechaIni getter: when this returns true, reading FechaIni would throw.
            /// </summary>
            public bool IsFechaIniNull()
            {
                return this.IsNull(this.tabla.FechaIniColumn);
            }

            public void SetFechaIniNull()
            {
                this[this.tabla.FechaIniColumn] = DBNull.Value;
            }

            /// <summary>
            /// Use this before reading NumeroDias on rows that may never have had the value filled.
            /// </summary>
            public bool IsNumeroDiasNull()
            {
                return this.IsNull(this.tabla.NumeroDiasColumn);
            }

            public void SetNumeroDiasNull()
            {
                this[this.tabla.NumeroDiasColumn] = DBNull.Value;
            }

            public bool IsCodDiagnosticoTipoNull()
            {
                return this.IsNull(this.tabla.CodDiagnosticoTipoColumn);
            }

            public void SetCodDiagnosticoTipoNull()
            {
                this[this.tabla.CodDiagnosticoTipoColumn] = DBNull.Value;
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

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            /// <summary>
            /// The last of the eleven null checks. Each pair reads or writes DBNull on its own
            /// column and leaves the others alone.
            /// </summary>
            public bool IsFechaInsercionNull()
            {
                return this.IsNull(this.tabla.FechaInsercionColumn);
            }

            /// <summary>
            /// The FechaInsercion setter takes a DateTime, so this is the only way in this class to
            /// empty that field again.
            /// </summary>
            public void SetFechaInsercionNull()
            {
                this[this.tabla.FechaInsercionColumn] = DBNull.Value;
            }
        }
    }
}

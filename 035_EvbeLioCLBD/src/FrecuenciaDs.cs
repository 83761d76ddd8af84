/*
 * Defines a typed DataSet with two independent tables. VinculacionDetProyectados holds a decimal
 * number and a start date per row. Frecuencia_TCL holds a decimal code, a text name, three dates,
 * two decimal counts and a text field. The set's constructor builds both tables and exposes them
 * through read-only properties; each table's constructor fixes its columns, and its row class
 * reads and writes cells through the column fields the table caches. Neither table declares a
 * primary key or unique column, so duplicate rows are accepted and lookups have to scan Rows or
 * use Select.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado FrecuenciaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class FrecuenciaDs : DataSet
    {
        /// <summary>
        /// Assigned once in the constructor and returned by the two properties, so the table
        /// instances stay the same for the set's lifetime.
        /// </summary>
        private VinculacionDetProyectadosDataTable tablaVinculacionDetProyectados;
        private Frecuencia_TCLDataTable tablaFrecuencia_TCL;

        /// <summary>
        /// Tables are registered in this order, making VinculacionDetProyectados Tables[0] and
        /// Frecuencia_TCL Tables[1]; no relation or constraint links them.
        /// </summary>
        public FrecuenciaDs()
        {
            this.DataSetName = "FrecuenciaDs";
            this.tablaVinculacionDetProyectados = new VinculacionDetProyectadosDataTable();
            this.Tables.Add(this.tablaVinculacionDetProyectados);
            this.tablaFrecuencia_TCL = new Frecuencia_TCLDataTable();
            this.Tables.Add(this.tablaFrecuencia_TCL);
        }

        public VinculacionDetProyectadosDataTable VinculacionDetProyectados
        {
            get { return this.tablaVinculacionDetProyectados; }
        }

        public Frecuencia_TCLDataTable Frecuencia_TCL
        {
            get { return this.tablaFrecuencia_TCL; }
        }

        [Serializable]
        public partial class VinculacionDetProyectadosDataTable : TypedTableBase<VinculacionDetProyectadosRow>
        {
            /// <summary>
            /// Cached columns for the two cells. No key is set, so two rows with the same
            /// NumVinculacion and FechaIni can both be added.
            /// </summary>
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaFechaIni;

            /// <summary>
            /// Column order fixes the ordinals, NumVinculacion at 0 and FechaIni at 1, which is the
            /// order ItemArray and positional values follow.
            /// </summary>
            public VinculacionDetProyectadosDataTable()
            {
                this.TableName = "VinculacionDetProyectados";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
            }

            /// <summary>
            /// Used by binary deserialization; it passes the stored state to the base constructor.
            /// </summary>
            protected VinculacionDetProyectadosDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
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

            /// <summary>
            /// Count and this[int] read Rows directly, so indexes run from 0 to Count - 1 and rows
            /// marked Deleted stay counted until AcceptChanges. An out-of-range index throws
            /// IndexOutOfRangeException.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VinculacionDetProyectadosRow this[int index]
            {
                get { return (VinculacionDetProyectadosRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with both cells DBNull. It joins the table only through
            /// AddVinculacionDetProyectadosRow, which applies no uniqueness check here.
            /// </summary>
            public VinculacionDetProyectadosRow NewVinculacionDetProyectadosRow()
            {
                return (VinculacionDetProyectadosRow)this.NewRow();
            }

            public void AddVinculacionDetProyectadosRow(VinculacionDetProyectadosRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// CreateInstance lets Clone and Copy return this typed table. NewRowFromBuilder makes
            /// each row the table builds a VinculacionDetProyectadosRow, so the casts above hold,
            /// and GetRowType names that type to the base class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VinculacionDetProyectadosDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionDetProyectadosRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionDetProyectadosRow);
            }
        }

        public partial class VinculacionDetProyectadosRow : DataRow
        {
            /// <summary>
            /// Owning table, cached when the row is built through the table's NewRowFromBuilder;
            /// the cast in the constructor relies on that.
            /// </summary>
            private VinculacionDetProyectadosDataTable tabla;

            internal VinculacionDetProyectadosRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VinculacionDetProyectadosDataTable)this.Table;
            }

            /// <summary>
            /// Unboxes the stored value, so a DBNull cell throws InvalidCastException; test
            /// IsNumVinculacionNull first. The same holds for FechaIni.
            /// </summary>
            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            /// <summary>
            /// Writing DBNull is the only way to empty this cell, since the decimal setter cannot
            /// take null.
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
        }

        [Serializable]
        public partial class Frecuencia_TCLDataTable : TypedTableBase<Frecuencia_TCLRow>
        {
            /// <summary>
            /// Eight cached columns. As in the other table, no primary key or unique constraint is
            /// declared, so a CodFrecuencia value can repeat and no Find method exists.
            /// </summary>
            private DataColumn columnaCodFrecuencia;
            private DataColumn columnaFrecuencia;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaFechaCorte;
            private DataColumn columnaDias;
            private DataColumn columnaNumPeriodosMes;
            private DataColumn columnaEsCalendario;

            /// <summary>
            /// Ordinals follow this order, from CodFrecuencia at 0 to EsCalendario at 7. Dias and
            /// NumPeriodosMes are stored as decimal, and EsCalendario as a string rather than a
            /// bool, so readers compare its text.
            /// </summary>
            public Frecuencia_TCLDataTable()
            {
                this.TableName = "Frecuencia_TCL";
                this.columnaCodFrecuencia = new DataColumn("CodFrecuencia", typeof(decimal));
                this.Columns.Add(this.columnaCodFrecuencia);
                this.columnaFrecuencia = new DataColumn("Frecuencia", typeof(string));
                this.Columns.Add(this.columnaFrecuencia);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaFechaCorte = new DataColumn("FechaCorte", typeof(DateTime));
                this.Columns.Add(this.columnaFechaCorte);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
                this.columnaNumPeriodosMes = new DataColumn("NumPeriodosMes", typeof(decimal));
                this.Columns.Add(this.columnaNumPeriodosMes);
                this.columnaEsCalendario = new DataColumn("EsCalendario", typeof(string));
                this.Columns.Add(this.columnaEsCalendario);
            }

            /// <summary>
            /// Used by binary deserialization; it passes the stored state to the base constructor.
            /// </summary>
            protected Frecuencia_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodFrecuenciaColumn
            {
                get { return this.columnaCodFrecuencia; }
            }

            public DataColumn FrecuenciaColumn
            {
                get { return this.columnaFrecuencia; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn FechaCorteColumn
            {
                get { return this.columnaFechaCorte; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            public DataColumn NumPeriodosMesColumn
            {
                get { return this.columnaNumPeriodosMes; }
            }

            public DataColumn EsCalendarioColumn
            {
                get { return this.columnaEsCalendario; }
            }

            /// <summary>
            /// Same indexing rules as the other table: zero-based over Rows, with Deleted rows
            /// included until AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public Frecuencia_TCLRow this[int index]
            {
                get { return (Frecuencia_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// Detached until AddFrecuencia_TCLRow; all eight cells start as DBNull because no
            /// column has a DefaultValue.
            /// </summary>
            public Frecuencia_TCLRow NewFrecuencia_TCLRow()
            {
                return (Frecuencia_TCLRow)this.NewRow();
            }

            public void AddFrecuencia_TCLRow(Frecuencia_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// CreateInstance, NewRowFromBuilder and GetRowType keep clones, copies and built rows
            /// typed as Frecuencia_TCLDataTable and Frecuencia_TCLRow.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Frecuencia_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Frecuencia_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Frecuencia_TCLRow);
            }
        }

        public partial class Frecuencia_TCLRow : DataRow
        {
            private Frecuencia_TCLDataTable tabla;

            /// <summary>
            /// The builder comes from this table's NewRowFromBuilder, so the cast of Table to
            /// Frecuencia_TCLDataTable holds.
            /// </summary>
            internal Frecuencia_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Frecuencia_TCLDataTable)this.Table;
            }

            /// <summary>
            /// Unboxes directly, so reading an empty CodFrecuencia throws InvalidCastException
            /// instead of returning 0.
            /// </summary>
            public decimal CodFrecuencia
            {
                get { return (decimal)this[this.tabla.CodFrecuenciaColumn]; }
                set { this[this.tabla.CodFrecuenciaColumn] = value; }
            }

            /// <summary>
            /// The string getter also throws on DBNull rather than returning null.
            /// </summary>
            public string Frecuencia
            {
                get { return (string)this[this.tabla.FrecuenciaColumn]; }
                set { this[this.tabla.FrecuenciaColumn] = value; }
            }

            /// <summary>
            /// The three DateTime properties throw on an empty cell rather than yielding
            /// DateTime.MinValue, so check the matching Is...Null method first.
            /// </summary>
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

            public DateTime FechaCorte
            {
                get { return (DateTime)this[this.tabla.FechaCorteColumn]; }
                set { this[this.tabla.FechaCorteColumn] = value; }
            }

            /// <summary>
            /// Dias and NumPeriodosMes follow the same rule: check for null before reading, and use
            /// Set...Null to empty them.
            /// </summary>
            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public decimal NumPeriodosMes
            {
                get { return (decimal)this[this.tabla.NumPeriodosMesColumn]; }
                set { this[this.tabla.NumPeriodosMesColumn] = value; }
            }

            public string EsCalendario
            {
                get { return (string)this[this.tabla.EsCalendarioColumn]; }
                set { this[this.tabla.EsCalendarioColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null method tests one column for DBNull, and each Set...Null method writes
            /// DBNull. On a row already in the table, Set...Null raises the column change events
            /// like any other assignment.
            /// </summary>
            public bool IsCodFrecuenciaNull()
            {
                return this.IsNull(this.tabla.CodFrecuenciaColumn);
            }

            public void SetCodFrecuenciaNull()
            {
                this[this.tabla.CodFrecuenciaColumn] = DBNull.Value;
            }

            public bool IsFrecuenciaNull()
            {
                return this.IsNull(this.tabla.FrecuenciaColumn);
            }

            public void SetFrecuenciaNull()
            {
                this[this.tabla.FrecuenciaColumn] = DBNull.Value;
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

            public bool IsFechaCorteNull()
            {
                return this.IsNull(this.tabla.FechaCorteColumn);
            }

            public void SetFechaCorteNull()
            {
                this[this.tabla.FechaCorteColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                this[this.tabla.DiasColumn] = DBNull.Value;
            }

            public bool IsNumPeriodosMesNull()
            {
                return this.IsNull(this.tabla.NumPeriodosMesColumn);
            }

            public void SetNumPeriodosMesNull()
            {
                this[this.tabla.NumPeriodosMesColumn] = DBNull.Value;
            }

            /// <summary>
            /// EsCalendario needs this check before its text is compared, because the getter throws
            /// on an empty cell.
            /// </summary>
            public bool IsEsCalendarioNull()
            {
                return this.IsNull(this.tabla.EsCalendarioColumn);
            }

            public void SetEsCalendarioNull()
            {
                this[this.tabla.EsCalendarioColumn] = DBNull.Value;
            }
        }
    }
}

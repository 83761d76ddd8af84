/*
 * Holds one DatosGrid table of eight columns: a period, two start/end date pairs, two day counts
 * and a day-type text, with typed access on top of the standard DataSet, DataTable and DataRow
 * classes. The DataSet constructor builds the table and registers it, and the table constructor
 * defines the columns. The table's NewRowFromBuilder override is what makes NewRow hand back
 * DatosGridRow objects. Callers create a row with NewDatosGridRow, set its properties, then attach
 * it with AddDatosGridRow. Reading a property whose cell holds DBNull throws, so the matching
 * IsXxxNull check comes first. No key or constraint is declared, so duplicate rows are accepted.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesAplazadasDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesAplazadasDs : DataSet
    {
        /// <summary>
        /// The only table this DataSet owns; the DatosGrid property returns this same instance, so
        /// every caller sees the same rows.
        /// </summary>
        private DatosGridDataTable tablaDatosGrid;

        public VacacionesAplazadasDs()
        {
            // DataSetName becomes the root element name when the DataSet is written as XML, so
            // changing it changes the shape of that output.
            this.DataSetName = "VacacionesAplazadasDs";
            this.tablaDatosGrid = new DatosGridDataTable();
            // Adding the table to Tables is what makes it part of this DataSet, so it is included
            // when the DataSet is copied, merged, cleared or written out.
            this.Tables.Add(this.tablaDatosGrid);
        }

        public DatosGridDataTable DatosGrid
        {
            get { return this.tablaDatosGrid; }
        }

        [Serializable]
        public partial class DatosGridDataTable : TypedTableBase<DatosGridRow>
        {
            /// <summary>
            /// One field per column lets the typed row properties index cells by DataColumn object
            /// instead of looking a name up on every access.
            /// </summary>
            private DataColumn columnaPeriodo;
            private DataColumn columnaFechaIniDet;
            private DataColumn columnaFechaFinDet;
            private DataColumn columnaDias;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;
            private DataColumn columnaDiasTomados;
            private DataColumn columnaDiasTipo;

            public DatosGridDataTable()
            {
                // TableName is the key for Tables["DatosGrid"] and for XML. Each column name below
                // is what a merge or a fill matches by name, so renaming any of these strings
                // breaks that matching.
                this.TableName = "DatosGrid";
                // Columns take positions in the order of the Add calls, from Periodo at index 0 to
                // DiasTipo at index 7, which is what ItemArray and positional indexing see. Each
                // column keeps the DataColumn defaults, so it accepts DBNull and new rows start
                // with DBNull in every cell.
                this.columnaPeriodo = new DataColumn("Periodo", typeof(decimal));
                this.Columns.Add(this.columnaPeriodo);
                this.columnaFechaIniDet = new DataColumn("FechaIniDet", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIniDet);
                this.columnaFechaFinDet = new DataColumn("FechaFinDet", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFinDet);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                this.columnaDiasTomados = new DataColumn("DiasTomados", typeof(decimal));
                this.Columns.Add(this.columnaDiasTomados);
                this.columnaDiasTipo = new DataColumn("DiasTipo", typeof(string));
                this.Columns.Add(this.columnaDiasTipo);
            }

            /// <summary>
            /// Used when the table is deserialized; the base DataTable constructor restores schema
            /// and data from the SerializationInfo and the body adds nothing.
            /// </summary>
            protected DatosGridDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn PeriodoColumn
            {
                get { return this.columnaPeriodo; }
            }

            public DataColumn FechaIniDetColumn
            {
                get { return this.columnaFechaIniDet; }
            }

            public DataColumn FechaFinDetColumn
            {
                get { return this.columnaFechaFinDet; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            public DataColumn FechaIniColumn
            {
                get { return this.columnaFechaIni; }
            }

            public DataColumn FechaFinColumn
            {
                get { return this.columnaFechaFin; }
            }

            public DataColumn DiasTomadosColumn
            {
                get { return this.columnaDiasTomados; }
            }

            public DataColumn DiasTipoColumn
            {
                get { return this.columnaDiasTipo; }
            }

            /// <summary>
            /// Counts only attached rows: creating a row leaves it unchanged, and one
            /// AddDatosGridRow call takes it from 0 to 1. Rows marked deleted but not yet accepted
            /// are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// With 3 rows, indexes 0 to 2 are valid and 3 throws IndexOutOfRangeException; the
            /// cast holds because rows this table creates come from NewRowFromBuilder.
            /// </summary>
            public DatosGridRow this[int index]
            {
                get { return (DatosGridRow)this.Rows[index]; }
            }

            /// <summary>
            /// The row has this table's schema but stays detached, outside Rows and Count, until it
            /// is passed to AddDatosGridRow.
            /// </summary>
            public DatosGridRow NewDatosGridRow()
            {
                return (DatosGridRow)this.NewRow();
            }

            public void AddDatosGridRow(DatosGridRow row)
            {
                // Rows.Add throws if the row already belongs to this or another table, so each row
                // can be attached once.
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this to create the new table, which keeps copies typed as
            /// DatosGridDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new DatosGridDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatosGridRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DatosGridRow);
            }
        }

        public partial class DatosGridRow : DataRow
        {
            /// <summary>
            /// Typed back-reference to the owning table, set once so each property can reach its
            /// DataColumn without casting Table on every call.
            /// </summary>
            private DatosGridDataTable tabla;

            internal DatosGridRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (DatosGridDataTable)this.Table;
            }

            public decimal Periodo
            {
                // Unboxes the cell directly, so a DBNull cell, as on a freshly created row, throws
                // InvalidCastException; call IsPeriodoNull first.
                get { return (decimal)this[this.tabla.PeriodoColumn]; }
                set { this[this.tabla.PeriodoColumn] = value; }
            }

            public DateTime FechaIniDet
            {
                get { return (DateTime)this[this.tabla.FechaIniDetColumn]; }
                set { this[this.tabla.FechaIniDetColumn] = value; }
            }

            public DateTime FechaFinDet
            {
                get { return (DateTime)this[this.tabla.FechaFinDetColumn]; }
                set { this[this.tabla.FechaFinDetColumn] = value; }
            }

            public decimal Dias
            {
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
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

            public decimal DiasTomados
            {
                get { return (decimal)this[this.tabla.DiasTomadosColumn]; }
                set { this[this.tabla.DiasTomadosColumn] = value; }
            }

            public string DiasTipo
            {
                // The string cast also throws on DBNull instead of yielding null, so
                // IsDiasTipoNull is how to detect a missing value.
                get { return (string)this[this.tabla.DiasTipoColumn]; }
                set { this[this.tabla.DiasTipoColumn] = value; }
            }

            public bool IsPeriodoNull()
            {
                return this.IsNull(this.tabla.PeriodoColumn);
            }

            public void SetPeriodoNull()
            {
                // Writing DBNull is the only way this class offers to clear a cell; afterwards
                // IsPeriodoNull returns true and the Periodo getter throws.
                this[this.tabla.PeriodoColumn] = DBNull.Value;
            }

            public bool IsFechaIniDetNull()
            {
                return this.IsNull(this.tabla.FechaIniDetColumn);
            }

            public void SetFechaIniDetNull()
            {
                this[this.tabla.FechaIniDetColumn] = DBNull.Value;
            }

            public bool IsFechaFinDetNull()
            {
                return this.IsNull(this.tabla.FechaFinDetColumn);
            }

            public void SetFechaFinDetNull()
            {
                this[this.tabla.FechaFinDetColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                this[this.tabla.DiasColumn] = DBNull.Value;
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

            public bool IsDiasTomadosNull()
            {
                return this.IsNull(this.tabla.DiasTomadosColumn);
            }

            public void SetDiasTomadosNull()
            {
                this[this.tabla.DiasTomadosColumn] = DBNull.Value;
            }

            public bool IsDiasTipoNull()
            {
                return this.IsNull(this.tabla.DiasTipoColumn);
            }

            public void SetDiasTipoNull()
            {
                this[this.tabla.DiasTipoColumn] = DBNull.Value;
            }
        }
    }
}

/*
 * Declares a typed DataSet with three tables, built entirely in constructors with no schema file.
 * The DataSet constructor creates each table, adds it to Tables and keeps it in a field, so each
 * typed property returns the same instance that lives in Tables. Each table class overrides the
 * row factory hooks, so every row it creates through NewRow, Fill or Load is its own typed row
 * class. Each typed row caches its owning table to reach columns by reference. Only
 * VacacionesDerecho declares columns and typed accessors; Vacaciones and VacacionesNov start with
 * no columns.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesTomadas2Ds en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesTomadas2Ds : DataSet
    {
        /// <summary>
        /// Each field holds the same object the constructor put in Tables; removing or replacing a
        /// table in Tables afterwards leaves these fields pointing at the old object.
        /// </summary>
        private VacacionesDerechoDataTable tablaVacacionesDerecho;
        private VacacionesDataTable tablaVacaciones;
        private VacacionesNovDataTable tablaVacacionesNov;

        public VacacionesTomadas2Ds()
        {
            // DataSetName becomes the root element name when the set is written or read as XML.
            this.DataSetName = "VacacionesTomadas2Ds";
            // Tables are added in this order, so Tables[0] is VacacionesDerecho, Tables[1]
            // Vacaciones and Tables[2] VacacionesNov; code that indexes tables by position depends
            // on this order.
            this.tablaVacacionesDerecho = new VacacionesDerechoDataTable();
            this.Tables.Add(this.tablaVacacionesDerecho);
            this.tablaVacaciones = new VacacionesDataTable();
            this.Tables.Add(this.tablaVacaciones);
            this.tablaVacacionesNov = new VacacionesNovDataTable();
            this.Tables.Add(this.tablaVacacionesNov);
        }

        /// <summary>
        /// Returns the cached field rather than looking the table up by name in Tables.
        /// </summary>
        public VacacionesDerechoDataTable VacacionesDerecho
        {
            get { return this.tablaVacacionesDerecho; }
        }

        public VacacionesDataTable Vacaciones
        {
            get { return this.tablaVacaciones; }
        }

        public VacacionesNovDataTable VacacionesNov
        {
            get { return this.tablaVacacionesNov; }
        }

        [Serializable]
        public partial class VacacionesDerechoDataTable : TypedTableBase<VacacionesDerechoRow>
        {
            /// <summary>
            /// Column references are kept so the typed row accessors reach each column by object
            /// instead of by a name lookup on every read.
            /// </summary>
            private DataColumn columnaDiasTipo;
            private DataColumn columnaDias;
            private DataColumn columnaPeriodo;
            private DataColumn columnaTipoDisfrute;
            private DataColumn columnaFechaIni;
            private DataColumn columnaFechaFin;

            public VacacionesDerechoDataTable()
            {
                this.TableName = "VacacionesDerecho";
                // Ordinals follow the order of Add: DiasTipo 0, Dias 1, Periodo 2, TipoDisfrute 3,
                // FechaIni 4, FechaFin 5, then the three name-only columns 6 to 8. No AllowDBNull,
                // MaxLength or key is set, so every column accepts DBNull and duplicate rows are
                // allowed.
                this.columnaDiasTipo = new DataColumn("DiasTipo", typeof(string));
                this.Columns.Add(this.columnaDiasTipo);
                this.columnaDias = new DataColumn("Dias", typeof(decimal));
                this.Columns.Add(this.columnaDias);
                this.columnaPeriodo = new DataColumn("Periodo", typeof(decimal));
                this.Columns.Add(this.columnaPeriodo);
                this.columnaTipoDisfrute = new DataColumn("TipoDisfrute", typeof(string));
                this.Columns.Add(this.columnaTipoDisfrute);
                this.columnaFechaIni = new DataColumn("FechaIni", typeof(DateTime));
                this.Columns.Add(this.columnaFechaIni);
                this.columnaFechaFin = new DataColumn("FechaFin", typeof(DateTime));
                this.Columns.Add(this.columnaFechaFin);
                // the three that VacacionesTomadas2BD.CargarVacacionesDerecho fills by name (DIASTIEMPO/DIASDINERO start as "")
                this.Columns.Add(new DataColumn("NumVinculacion", typeof(decimal)));
                // These columns get no field and no typed property, so they are reached only by
                // name, for example row["DiasTiempo"]. DataTable column lookup falls back to a
                // case-insensitive match, so an upper-case name resolves to these same columns.
                this.Columns.Add(new DataColumn("DiasTiempo", typeof(string)));
                this.Columns.Add(new DataColumn("DiasDinero", typeof(string)));
            }

            /// <summary>
            /// Serialization constructor; the base DataTable restores schema and rows from info.
            /// </summary>
            protected VacacionesDerechoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn DiasTipoColumn
            {
                get { return this.columnaDiasTipo; }
            }

            public DataColumn DiasColumn
            {
                get { return this.columnaDias; }
            }

            public DataColumn PeriodoColumn
            {
                get { return this.columnaPeriodo; }
            }

            public DataColumn TipoDisfruteColumn
            {
                get { return this.columnaTipoDisfrute; }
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
            /// Returns Rows.Count, which includes rows marked Deleted until AcceptChanges removes
            /// them, so it can be larger than the number of live rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; an index outside 0 to Count-1 throws from Rows.
            /// </summary>
            public VacacionesDerechoRow this[int index]
            {
                get { return (VacacionesDerechoRow)this.Rows[index]; }
            }

            /// <summary>
            /// The returned row has this table's columns but is detached: it is not in Rows and not
            /// counted until AddVacacionesDerechoRow is called.
            /// </summary>
            public VacacionesDerechoRow NewVacacionesDerechoRow()
            {
                return (VacacionesDerechoRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add attaches the row and marks it Added; passing a row that already belongs to
            /// a table throws.
            /// </summary>
            public void AddVacacionesDerechoRow(VacacionesDerechoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so copies of the table keep this class instead of a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VacacionesDerechoDataTable();
            }

            /// <summary>
            /// Every row this table creates, from NewRow, Fill or Load, passes through here, which
            /// is why the casts in the indexer and in NewVacacionesDerechoRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacacionesDerechoRow(builder);
            }

            /// <summary>
            /// The base uses this type when it creates arrays of rows for this table.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VacacionesDerechoRow);
            }
        }

        public partial class VacacionesDerechoRow : DataRow
        {
            private VacacionesDerechoDataTable tabla;

            /// <summary>
            /// Internal, so only code in this assembly can build it; NewRowFromBuilder passes a
            /// builder from this table type, so the cast of Table holds.
            /// </summary>
            internal VacacionesDerechoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesDerechoDataTable)this.Table;
            }

            public string DiasTipo
            {
                // The cast throws InvalidCastException when the field holds DBNull, so callers
                // check IsDiasTipoNull first; every typed getter in this class behaves the same
                // way.
                get { return (string)this[this.tabla.DiasTipoColumn]; }
                set { this[this.tabla.DiasTipoColumn] = value; }
            }

            public decimal Dias
            {
                // Dias and Periodo are decimal, so a fractional count such as 7.5 is stored
                // exactly.
                get { return (decimal)this[this.tabla.DiasColumn]; }
                set { this[this.tabla.DiasColumn] = value; }
            }

            public decimal Periodo
            {
                get { return (decimal)this[this.tabla.PeriodoColumn]; }
                set { this[this.tabla.PeriodoColumn] = value; }
            }

            public string TipoDisfrute
            {
                get { return (string)this[this.tabla.TipoDisfruteColumn]; }
                set { this[this.tabla.TipoDisfruteColumn] = value; }
            }

            public DateTime FechaIni
            {
                // Like the other getters, this throws on an empty date; FechaIni and FechaFin are
                // independent columns, and nothing here relates one to the other.
                get { return (DateTime)this[this.tabla.FechaIniColumn]; }
                set { this[this.tabla.FechaIniColumn] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this[this.tabla.FechaFinColumn]; }
                set { this[this.tabla.FechaFinColumn] = value; }
            }

            public bool IsDiasTipoNull()
            {
                return this.IsNull(this.tabla.DiasTipoColumn);
            }

            public void SetDiasTipoNull()
            {
                // Stores DBNull.Value, which the column accepts because AllowDBNull defaults to
                // true; afterwards IsDiasTipoNull returns true and the DiasTipo getter throws.
                this[this.tabla.DiasTipoColumn] = DBNull.Value;
            }

            public bool IsDiasNull()
            {
                return this.IsNull(this.tabla.DiasColumn);
            }

            public void SetDiasNull()
            {
                this[this.tabla.DiasColumn] = DBNull.Value;
            }

            public bool IsPeriodoNull()
            {
                return this.IsNull(this.tabla.PeriodoColumn);
            }

            public void SetPeriodoNull()
            {
                this[this.tabla.PeriodoColumn] = DBNull.Value;
            }

            public bool IsTipoDisfruteNull()
            {
                return this.IsNull(this.tabla.TipoDisfruteColumn);
            }

            public void SetTipoDisfruteNull()
            {
                this[this.tabla.TipoDisfruteColumn] = DBNull.Value;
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
        public partial class VacacionesDataTable : TypedTableBase<VacacionesRow>
        {

            /// <summary>
            /// Adds no columns, so a new table has zero columns; columns come only from what fills
            /// it, such as DataAdapter.Fill or DataTable.Load, which add missing columns by
            /// default.
            /// </summary>
            public VacacionesDataTable()
            {
                this.TableName = "Vacaciones";
            }

            protected VacacionesDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VacacionesRow this[int index]
            {
                get { return (VacacionesRow)this.Rows[index]; }
            }

            public VacacionesRow NewVacacionesRow()
            {
                return (VacacionesRow)this.NewRow();
            }

            public void AddVacacionesRow(VacacionesRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new VacacionesDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Makes every row this table creates a VacacionesRow, which keeps the casts in the
                // indexer and in NewVacacionesRow valid.
                return new VacacionesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesRow);
            }
        }

        public partial class VacacionesRow : DataRow
        {
            private VacacionesDataTable tabla;

            /// <summary>
            /// VacacionesRow exposes no typed properties, so its values are read through the base
            /// indexer by column name or ordinal.
            /// </summary>
            internal VacacionesRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class VacacionesNovDataTable : TypedTableBase<VacacionesNovRow>
        {

            public VacacionesNovDataTable()
            {
                // Like Vacaciones, this table starts with zero columns, and its rows expose no
                // typed properties.
                this.TableName = "VacacionesNov";
            }

            protected VacacionesNovDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; an index outside 0 to Count-1 throws from Rows.
            /// </summary>
            public VacacionesNovRow this[int index]
            {
                get { return (VacacionesNovRow)this.Rows[index]; }
            }

            public VacacionesNovRow NewVacacionesNovRow()
            {
                return (VacacionesNovRow)this.NewRow();
            }

            public void AddVacacionesNovRow(VacacionesNovRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new VacacionesNovDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row created by this table, including during Fill, becomes a
                // VacacionesNovRow.
                return new VacacionesNovRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesNovRow);
            }
        }

        public partial class VacacionesNovRow : DataRow
        {
            private VacacionesNovDataTable tabla;

            /// <summary>
            /// Internal, so it is built only inside this assembly; the cached table is the
            /// VacacionesNovDataTable that made the row.
            /// </summary>
            internal VacacionesNovRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesNovDataTable)this.Table;
            }
        }
    }
}

/*
 * Declares a typed DataSet with three tables: VinculacionDerecho with one decimal NumVinculacion
 * column, CompensatorioDisfrute with six columns, and CompensatorioDisfruteFiltro with none. The
 * DataSet constructor creates each table and adds it to Tables. Each table keeps its DataColumn
 * objects in fields and exposes them through properties. Each row caches its owning table when it
 * is built and reads and writes values through those cached columns, so no lookup by name happens.
 * Absent values are handled through the Is...Null and Set...Null pairs.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CompensatorioDisfruteDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CompensatorioDisfruteDs : DataSet
    {
        /// <summary>
        /// Each field is assigned once in the constructor and returned unchanged by the matching
        /// property; if a table were removed from Tables, its field would still point at it.
        /// </summary>
        private VinculacionDerechoDataTable tablaVinculacionDerecho;
        private CompensatorioDisfruteDataTable tablaCompensatorioDisfrute;
        private CompensatorioDisfruteFiltroDataTable tablaCompensatorioDisfruteFiltro;

        public CompensatorioDisfruteDs()
        {
            this.DataSetName = "CompensatorioDisfruteDs";
            // The tables are added in the order VinculacionDerecho, CompensatorioDisfrute,
            // CompensatorioDisfruteFiltro, so Tables[0] to Tables[2] follow that order; the three
            // names differ, which Tables.Add requires.
            this.tablaVinculacionDerecho = new VinculacionDerechoDataTable();
            this.Tables.Add(this.tablaVinculacionDerecho);
            this.tablaCompensatorioDisfrute = new CompensatorioDisfruteDataTable();
            this.Tables.Add(this.tablaCompensatorioDisfrute);
            this.tablaCompensatorioDisfruteFiltro = new CompensatorioDisfruteFiltroDataTable();
            this.Tables.Add(this.tablaCompensatorioDisfruteFiltro);
        }

        public VinculacionDerechoDataTable VinculacionDerecho
        {
            get { return this.tablaVinculacionDerecho; }
        }

        public CompensatorioDisfruteDataTable CompensatorioDisfrute
        {
            get { return this.tablaCompensatorioDisfrute; }
        }

        public CompensatorioDisfruteFiltroDataTable CompensatorioDisfruteFiltro
        {
            get { return this.tablaCompensatorioDisfruteFiltro; }
        }

        [Serializable]
        public partial class VinculacionDerechoDataTable : TypedTableBase<VinculacionDerechoRow>
        {
            /// <summary>
            /// This is the same column object that goes into Columns, kept so the row class can
            /// index by DataColumn.
            /// </summary>
            private DataColumn columnaNumVinculacion;

            public VinculacionDerechoDataTable()
            {
                this.TableName = "VinculacionDerecho";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
            }

            /// <summary>
            /// Used when the table is deserialized; the DataTable base constructor does all the
            /// restoring.
            /// </summary>
            protected VinculacionDerechoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            /// <summary>
            /// Counts every entry in Rows, including rows marked Deleted that AcceptChanges has not
            /// yet removed, so it can exceed the number of live rows.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position; an index below 0 or at or above Count makes
            /// DataRowCollection throw.
            /// </summary>
            public VinculacionDerechoRow this[int index]
            {
                get { return (VinculacionDerechoRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row whose NumVinculacion starts as DBNull; the row is not part of
            /// the table until AddVinculacionDerechoRow is called.
            /// </summary>
            public VinculacionDerechoRow NewVinculacionDerechoRow()
            {
                return (VinculacionDerechoRow)this.NewRow();
            }

            /// <summary>
            /// Rows.Add throws for a null row or for one that already belongs to this or another
            /// table, so each row can be added once.
            /// </summary>
            public void AddVinculacionDerechoRow(VinculacionDerechoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable's Clone and Copy build the new table through this override, so copies stay
            /// VinculacionDerechoDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new VinculacionDerechoDataTable();
            }

            /// <summary>
            /// NewRow obtains its rows here, which is what lets the casts in the indexer and in
            /// NewVinculacionDerechoRow succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionDerechoRow(builder);
            }

            /// <summary>
            /// Gives the typed base the row type it uses for row arrays and enumeration.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(VinculacionDerechoRow);
            }
        }

        public partial class VinculacionDerechoRow : DataRow
        {
            /// <summary>
            /// Set from this.Table in the constructor; the cast holds because only
            /// VinculacionDerechoDataTable builds this row type.
            /// </summary>
            private VinculacionDerechoDataTable tabla;

            internal VinculacionDerechoRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VinculacionDerechoDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // Reading while the value is DBNull throws InvalidCastException; test
                // IsNumVinculacionNull first.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                // Writes DBNull.Value, the DataTable marker for an absent value, after which
                // IsNumVinculacionNull returns true.
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class CompensatorioDisfruteDataTable : TypedTableBase<CompensatorioDisfruteRow>
        {
            /// <summary>
            /// The columns are added in the order of these fields, which fixes their ItemArray
            /// positions: TipoDisfrute 0, FechaLiquidacion 1, Horas 2, CodActoAdministrativo 3,
            /// FechaActoAdministrativo 4, NumeroActoAdministrativo 5.
            /// </summary>
            private DataColumn columnaTipoDisfrute;
            private DataColumn columnaFechaLiquidacion;
            private DataColumn columnaHoras;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumeroActoAdministrativo;

            public CompensatorioDisfruteDataTable()
            {
                this.TableName = "CompensatorioDisfrute";
                this.columnaTipoDisfrute = new DataColumn("TipoDisfrute", typeof(string));
                this.Columns.Add(this.columnaTipoDisfrute);
                this.columnaFechaLiquidacion = new DataColumn("FechaLiquidacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaLiquidacion);
                this.columnaHoras = new DataColumn("Horas", typeof(decimal));
                this.Columns.Add(this.columnaHoras);
                // CodActoAdministrativo is typed decimal while NumeroActoAdministrativo is typed
                // string, so the two are stored and compared by different rules.
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
            }

            /// <summary>
            /// The deserialization path; restoring the table is left to the DataTable base.
            /// </summary>
            protected CompensatorioDisfruteDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn TipoDisfruteColumn
            {
                get { return this.columnaTipoDisfrute; }
            }

            public DataColumn FechaLiquidacionColumn
            {
                get { return this.columnaFechaLiquidacion; }
            }

            public DataColumn HorasColumn
            {
                get { return this.columnaHoras; }
            }

            public DataColumn CodActoAdministrativoColumn
            {
                get { return this.columnaCodActoAdministrativo; }
            }

            public DataColumn FechaActoAdministrativoColumn
            {
                get { return this.columnaFechaActoAdministrativo; }
            }

            public DataColumn NumeroActoAdministrativoColumn
            {
                get { return this.columnaNumeroActoAdministrativo; }
            }

            /// <summary>
            /// Follows the same counting rule as the other tables: deleted rows not yet accepted
            /// are included.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CompensatorioDisfruteRow this[int index]
            {
                get { return (CompensatorioDisfruteRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row holds DBNull in all six columns, so reading any typed property before
            /// assigning it throws.
            /// </summary>
            public CompensatorioDisfruteRow NewCompensatorioDisfruteRow()
            {
                return (CompensatorioDisfruteRow)this.NewRow();
            }

            /// <summary>
            /// Throws if the row is null or already belongs to a table; a row from
            /// NewCompensatorioDisfruteRow is accepted once.
            /// </summary>
            public void AddCompensatorioDisfruteRow(CompensatorioDisfruteRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Keeps the typed class when the table is cloned or copied.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CompensatorioDisfruteDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row this table creates goes through here, which makes the cast in the row
                // constructor below valid.
                return new CompensatorioDisfruteRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CompensatorioDisfruteRow);
            }
        }

        public partial class CompensatorioDisfruteRow : DataRow
        {
            /// <summary>
            /// The cached owning table, which gives the properties direct access to the column
            /// objects without a search by name.
            /// </summary>
            private CompensatorioDisfruteDataTable tabla;

            internal CompensatorioDisfruteRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CompensatorioDisfruteDataTable)this.Table;
            }

            public string TipoDisfrute
            {
                // The string cast accepts any stored string, an empty one included, but throws on
                // DBNull; IsTipoDisfruteNull tells these cases apart.
                get { return (string)this[this.tabla.TipoDisfruteColumn]; }
                set { this[this.tabla.TipoDisfruteColumn] = value; }
            }

            public DateTime FechaLiquidacion
            {
                get { return (DateTime)this[this.tabla.FechaLiquidacionColumn]; }
                set { this[this.tabla.FechaLiquidacionColumn] = value; }
            }

            public decimal Horas
            {
                // Horas is a decimal, so a value such as 1.5 is stored exactly; the cast throws
                // when the column is DBNull.
                get { return (decimal)this[this.tabla.HorasColumn]; }
                set { this[this.tabla.HorasColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                // Like the other DateTime property, this read throws on DBNull; check
                // IsFechaActoAdministrativoNull first.
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public string NumeroActoAdministrativo
            {
                get { return (string)this[this.tabla.NumeroActoAdministrativoColumn]; }
                set { this[this.tabla.NumeroActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// Each Is...Null and Set...Null pair below covers one column: the setter stores
            /// DBNull.Value, and the test returns true until a typed property writes a real value.
            /// </summary>
            public bool IsTipoDisfruteNull()
            {
                return this.IsNull(this.tabla.TipoDisfruteColumn);
            }

            public void SetTipoDisfruteNull()
            {
                this[this.tabla.TipoDisfruteColumn] = DBNull.Value;
            }

            public bool IsFechaLiquidacionNull()
            {
                return this.IsNull(this.tabla.FechaLiquidacionColumn);
            }

            public void SetFechaLiquidacionNull()
            {
                this[this.tabla.FechaLiquidacionColumn] = DBNull.Value;
            }

            public bool IsHorasNull()
            {
                return this.IsNull(this.tabla.HorasColumn);
            }

            public void SetHorasNull()
            {
                this[this.tabla.HorasColumn] = DBNull.Value;
            }

            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public void SetCodActoAdministrativoNull()
            {
                this[this.tabla.CodActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public void SetFechaActoAdministrativoNull()
            {
                this[this.tabla.FechaActoAdministrativoColumn] = DBNull.Value;
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumeroActoAdministrativoColumn);
            }

            public void SetNumeroActoAdministrativoNull()
            {
                this[this.tabla.NumeroActoAdministrativoColumn] = DBNull.Value;
            }
        }

        [Serializable]
        public partial class CompensatorioDisfruteFiltroDataTable : TypedTableBase<CompensatorioDisfruteFiltroRow>
        {

            /// <summary>
            /// No columns are declared, so rows of this table expose no typed values and hold only
            /// columns a caller adds to Columns.
            /// </summary>
            public CompensatorioDisfruteFiltroDataTable()
            {
                this.TableName = "CompensatorioDisfruteFiltro";
            }

            protected CompensatorioDisfruteFiltroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CompensatorioDisfruteFiltroRow this[int index]
            {
                get { return (CompensatorioDisfruteFiltroRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row; it joins the table only through
            /// AddCompensatorioDisfruteFiltroRow.
            /// </summary>
            public CompensatorioDisfruteFiltroRow NewCompensatorioDisfruteFiltroRow()
            {
                return (CompensatorioDisfruteFiltroRow)this.NewRow();
            }

            public void AddCompensatorioDisfruteFiltroRow(CompensatorioDisfruteFiltroRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy create their result here, so it remains a
            /// CompensatorioDisfruteFiltroDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CompensatorioDisfruteFiltroDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Makes NewRow return this row type, so the casts in the indexer and the factory
                // method hold.
                return new CompensatorioDisfruteFiltroRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CompensatorioDisfruteFiltroRow);
            }
        }

        public partial class CompensatorioDisfruteFiltroRow : DataRow
        {
            private CompensatorioDisfruteFiltroDataTable tabla;

            internal CompensatorioDisfruteFiltroRow(DataRowBuilder rb) : base(rb)
            {
                // Stores the owning table, taken from this.Table and cast to its typed class.
                this.tabla = (CompensatorioDisfruteFiltroDataTable)this.Table;
            }
        }
    }
}

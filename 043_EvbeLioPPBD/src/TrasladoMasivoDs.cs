/*
 * Defines the in-memory shape of one result table, TrasladoMasivo_TPP, with eight columns and a
 * row class whose properties read and write those columns by direct cast. The DataSet constructor
 * builds the table once and keeps it in a field, so a fill that targets the name
 * "TrasladoMasivo_TPP" lands in that same typed table. Rows come from NewTrasladoMasivo_TPPRow,
 * which goes through the NewRowFromBuilder override, and they join the table only when passed to
 * AddTrasladoMasivo_TPPRow. The table has no primary key, so duplicate rows are accepted and rows
 * are reached by index or enumeration.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado TrasladoMasivoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que TrasladoMasivoBD carga y lee; la tabla Filtro la crea el llenado).
    /// </summary>
    [Serializable]
    public partial class TrasladoMasivoDs : DataSet
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so the TrasladoMasivo_TPP property
        /// returns the same table for the life of the DataSet.
        /// </summary>
        private TrasladoMasivo_TPPDataTable tablaTrasladoMasivo_TPP;

        public TrasladoMasivoDs()
        {
            this.DataSetName = "TrasladoMasivoDs";
            this.tablaTrasladoMasivo_TPP = new TrasladoMasivo_TPPDataTable();
            // Adding the table under the name "TrasladoMasivo_TPP" lets a fill mapped to that name
            // write into this typed table; a fill mapped to any other name adds a separate,
            // untyped table instead.
            this.Tables.Add(this.tablaTrasladoMasivo_TPP);
        }

        public TrasladoMasivo_TPPDataTable TrasladoMasivo_TPP
        {
            get { return this.tablaTrasladoMasivo_TPP; }
        }

        [Serializable]
        public partial class TrasladoMasivo_TPPDataTable : TypedTableBase<TrasladoMasivo_TPPRow>
        {
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaTrasladoMasivo;
            private DataColumn columnaCodFormulario;
            private DataColumn columnaFechaAplicacion;
            private DataColumn columnaEstado;
            private DataColumn columnaCodActoAdministrativo;
            private DataColumn columnaFechaActoAdministrativo;
            private DataColumn columnaNumeroActoAdministrativo;

            public TrasladoMasivo_TPPDataTable()
            {
                // Every column keeps the DataColumn defaults, so each allows DBNull and has no
                // default value, and a new row starts with DBNull in all eight. A fill matches
                // columns by name, so a source column with a different name is added as an extra
                // untyped column and the typed column here stays DBNull.
                this.TableName = "TrasladoMasivo_TPP";
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaTrasladoMasivo = new DataColumn("TrasladoMasivo", typeof(string));
                this.Columns.Add(this.columnaTrasladoMasivo);
                this.columnaCodFormulario = new DataColumn("CodFormulario", typeof(string));
                this.Columns.Add(this.columnaCodFormulario);
                this.columnaFechaAplicacion = new DataColumn("FechaAplicacion", typeof(DateTime));
                this.Columns.Add(this.columnaFechaAplicacion);
                this.columnaEstado = new DataColumn("Estado", typeof(string));
                this.Columns.Add(this.columnaEstado);
                this.columnaCodActoAdministrativo = new DataColumn("CodActoAdministrativo", typeof(decimal));
                this.Columns.Add(this.columnaCodActoAdministrativo);
                this.columnaFechaActoAdministrativo = new DataColumn("FechaActoAdministrativo", typeof(DateTime));
                this.Columns.Add(this.columnaFechaActoAdministrativo);
                this.columnaNumeroActoAdministrativo = new DataColumn("NumeroActoAdministrativo", typeof(string));
                this.Columns.Add(this.columnaNumeroActoAdministrativo);
            }

            /// <summary>
            /// Passes the serialized data to the base class only; none of the eight column fields
            /// is assigned here, and the column properties and row accessors read those fields.
            /// </summary>
            protected TrasladoMasivo_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodTrasladoMasivoColumn
            {
                get { return this.columnaCodTrasladoMasivo; }
            }

            public DataColumn TrasladoMasivoColumn
            {
                get { return this.columnaTrasladoMasivo; }
            }

            public DataColumn CodFormularioColumn
            {
                get { return this.columnaCodFormulario; }
            }

            public DataColumn FechaAplicacionColumn
            {
                get { return this.columnaFechaAplicacion; }
            }

            public DataColumn EstadoColumn
            {
                get { return this.columnaEstado; }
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
            /// Counts all of Rows, including rows marked deleted but not yet accepted; reading a
            /// property of such a row throws DeletedRowInaccessibleException.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at that position; an index outside 0 to Count - 1 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public TrasladoMasivo_TPPRow this[int index]
            {
                get { return (TrasladoMasivo_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row built through NewRowFromBuilder, which is why the cast holds;
            /// it joins Rows only after AddTrasladoMasivo_TPPRow.
            /// </summary>
            public TrasladoMasivo_TPPRow NewTrasladoMasivo_TPPRow()
            {
                return (TrasladoMasivo_TPPRow)this.NewRow();
            }

            public void AddTrasladoMasivo_TPPRow(TrasladoMasivo_TPPRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call this, so copies are of this typed class rather than a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TrasladoMasivo_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TrasladoMasivo_TPPRow(builder);
            }

            /// <summary>
            /// Tells the base class which row type this table holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TrasladoMasivo_TPPRow);
            }
        }

        public partial class TrasladoMasivo_TPPRow : DataRow
        {
            private TrasladoMasivo_TPPDataTable tabla;

            /// <summary>
            /// Caches the owning table, already set by the DataRowBuilder even while the row is
            /// detached, so each property can reach its DataColumn.
            /// </summary>
            internal TrasladoMasivo_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (TrasladoMasivo_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Each getter casts the stored object directly, so reading a column that holds DBNull
            /// throws InvalidCastException. Only the three act columns have IsNull helpers below;
            /// for the other five, call IsNull with the table's column property first.
            /// </summary>
            public decimal CodTrasladoMasivo
            {
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public string TrasladoMasivo
            {
                get { return (string)this[this.tabla.TrasladoMasivoColumn]; }
                set { this[this.tabla.TrasladoMasivoColumn] = value; }
            }

            public string CodFormulario
            {
                get { return (string)this[this.tabla.CodFormularioColumn]; }
                set { this[this.tabla.CodFormularioColumn] = value; }
            }

            public DateTime FechaAplicacion
            {
                get { return (DateTime)this[this.tabla.FechaAplicacionColumn]; }
                set { this[this.tabla.FechaAplicacionColumn] = value; }
            }

            public string Estado
            {
                get { return (string)this[this.tabla.EstadoColumn]; }
                set { this[this.tabla.EstadoColumn] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this[this.tabla.CodActoAdministrativoColumn]; }
                set { this[this.tabla.CodActoAdministrativoColumn] = value; }
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this[this.tabla.FechaActoAdministrativoColumn]; }
                set { this[this.tabla.FechaActoAdministrativoColumn] = value; }
            }

            public string NumeroActoAdministrativo
            {
                get { return (string)this[this.tabla.NumeroActoAdministrativoColumn]; }
                set { this[this.tabla.NumeroActoAdministrativoColumn] = value; }
            }

            /// <summary>
            /// Take a row loaded with CodActoAdministrativo NULL in the source: this returns true,
            /// and reading the property would throw. The other two helpers work the same way for
            /// their columns.
            /// </summary>
            public bool IsCodActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.CodActoAdministrativoColumn);
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.FechaActoAdministrativoColumn);
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return this.IsNull(this.tabla.NumeroActoAdministrativoColumn);
            }
        }
    }
}

/*
 * Defines a single-table schema, VacanteTrasladoMasivo_TPP, whose seven columns pair the four key
 * codes with NumVacantesTotales, CodCentroCosto and CodCiudadUbicacionLaboral, plus a row class
 * that reads and writes them by cast. The constructor creates the table once and adds it under
 * that name, so a fill must target that name to populate the typed table. VacanteTrasladoMasivo in
 * TrasladoMasivoProcesoDs holds the same four codes, but this table sets no primary key: duplicate
 * code combinations are accepted and there is no Find method, so rows are reached by index or
 * enumeration.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado VacanteTrasladoMasivoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que VacanteTrasladoMasivoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class VacanteTrasladoMasivoDs : DataSet
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so the VacanteTrasladoMasivo_TPP
        /// property returns the same table throughout.
        /// </summary>
        private VacanteTrasladoMasivo_TPPDataTable tablaVacanteTrasladoMasivo_TPP;

        public VacanteTrasladoMasivoDs()
        {
            this.DataSetName = "VacanteTrasladoMasivoDs";
            this.tablaVacanteTrasladoMasivo_TPP = new VacanteTrasladoMasivo_TPPDataTable();
            this.Tables.Add(this.tablaVacanteTrasladoMasivo_TPP);
        }

        public VacanteTrasladoMasivo_TPPDataTable VacanteTrasladoMasivo_TPP
        {
            get { return this.tablaVacanteTrasladoMasivo_TPP; }
        }

        [Serializable]
        public partial class VacanteTrasladoMasivo_TPPDataTable : TypedTableBase<VacanteTrasladoMasivo_TPPRow>
        {
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaCodDependencia;
            private DataColumn columnaCodAreaEducativa;
            private DataColumn columnaCodNivelDicta;
            private DataColumn columnaNumVacantesTotales;
            private DataColumn columnaCodCentroCosto;
            private DataColumn columnaCodCiudadUbicacionLaboral;

            public VacanteTrasladoMasivo_TPPDataTable()
            {
                // A fill must map to this table name for its rows to land in this typed table; any
                // other name makes the fill add a separate untyped table.
                this.TableName = "VacanteTrasladoMasivo_TPP";
                // All seven columns keep the DataColumn defaults, so each allows DBNull, and no
                // primary key or unique constraint is set. Rows with equal key codes are all
                // accepted, and a fill appends them instead of merging them as it does for
                // VacanteTrasladoMasivo in TrasladoMasivoProcesoDs.
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaCodDependencia = new DataColumn("CodDependencia", typeof(string));
                this.Columns.Add(this.columnaCodDependencia);
                this.columnaCodAreaEducativa = new DataColumn("CodAreaEducativa", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativa);
                this.columnaCodNivelDicta = new DataColumn("CodNivelDicta", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelDicta);
                this.columnaNumVacantesTotales = new DataColumn("NumVacantesTotales", typeof(decimal));
                this.Columns.Add(this.columnaNumVacantesTotales);
                this.columnaCodCentroCosto = new DataColumn("CodCentroCosto", typeof(string));
                this.Columns.Add(this.columnaCodCentroCosto);
                this.columnaCodCiudadUbicacionLaboral = new DataColumn("CodCiudadUbicacionLaboral", typeof(decimal));
                this.Columns.Add(this.columnaCodCiudadUbicacionLaboral);
            }

            /// <summary>
            /// Passes the serialized data to the base class only; none of the seven column fields
            /// is assigned on this path, and the accessors read those fields.
            /// </summary>
            protected VacanteTrasladoMasivo_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodTrasladoMasivoColumn
            {
                get { return this.columnaCodTrasladoMasivo; }
            }

            public DataColumn CodDependenciaColumn
            {
                get { return this.columnaCodDependencia; }
            }

            public DataColumn CodAreaEducativaColumn
            {
                get { return this.columnaCodAreaEducativa; }
            }

            public DataColumn CodNivelDictaColumn
            {
                get { return this.columnaCodNivelDicta; }
            }

            public DataColumn NumVacantesTotalesColumn
            {
                get { return this.columnaNumVacantesTotales; }
            }

            public DataColumn CodCentroCostoColumn
            {
                get { return this.columnaCodCentroCosto; }
            }

            public DataColumn CodCiudadUbicacionLaboralColumn
            {
                get { return this.columnaCodCiudadUbicacionLaboral; }
            }

            /// <summary>
            /// Includes rows deleted but not yet accepted, as Rows.Count does.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// With no key and no Find, index or enumeration is how rows are reached; an
            /// out-of-range index throws IndexOutOfRangeException.
            /// </summary>
            public VacanteTrasladoMasivo_TPPRow this[int index]
            {
                get { return (VacanteTrasladoMasivo_TPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// Returns a detached row with DBNull in all seven columns; it joins Rows only through
            /// AddVacanteTrasladoMasivo_TPPRow.
            /// </summary>
            public VacanteTrasladoMasivo_TPPRow NewVacanteTrasladoMasivo_TPPRow()
            {
                return (VacanteTrasladoMasivo_TPPRow)this.NewRow();
            }

            public void AddVacanteTrasladoMasivo_TPPRow(VacanteTrasladoMasivo_TPPRow row)
            {
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new VacanteTrasladoMasivo_TPPDataTable();
            }

            /// <summary>
            /// Builds the typed row both for NewRow and for rows a fill adds, which is what the
            /// casts in the indexer and in NewVacanteTrasladoMasivo_TPPRow rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VacanteTrasladoMasivo_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacanteTrasladoMasivo_TPPRow);
            }
        }

        public partial class VacanteTrasladoMasivo_TPPRow : DataRow
        {
            private VacanteTrasladoMasivo_TPPDataTable tabla;

            internal VacanteTrasladoMasivo_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // Caches the owning table so each accessor reaches its DataColumn.
                this.tabla = (VacanteTrasladoMasivo_TPPDataTable)this.Table;
            }

            /// <summary>
            /// Getters cast the stored object directly, and this class has no IsNull helpers, so
            /// reading any column that holds DBNull throws InvalidCastException. Check with IsNull
            /// and the table's column property first.
            /// </summary>
            public decimal CodTrasladoMasivo
            {
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public string CodDependencia
            {
                get { return (string)this[this.tabla.CodDependenciaColumn]; }
                set { this[this.tabla.CodDependenciaColumn] = value; }
            }

            public decimal CodAreaEducativa
            {
                get { return (decimal)this[this.tabla.CodAreaEducativaColumn]; }
                set { this[this.tabla.CodAreaEducativaColumn] = value; }
            }

            public decimal CodNivelDicta
            {
                get { return (decimal)this[this.tabla.CodNivelDictaColumn]; }
                set { this[this.tabla.CodNivelDictaColumn] = value; }
            }

            /// <summary>
            /// Only the total is stored; this table has no NumVacantesOcupadas column, unlike
            /// VacanteTrasladoMasivoRow in TrasladoMasivoProcesoDs.
            /// </summary>
            public decimal NumVacantesTotales
            {
                get { return (decimal)this[this.tabla.NumVacantesTotalesColumn]; }
                set { this[this.tabla.NumVacantesTotalesColumn] = value; }
            }

            /// <summary>
            /// CodCentroCosto and CodCiudadUbicacionLaboral have the same names and types as in the
            /// TrasladoMasivo table of TrasladoMasivoProcesoDs.
            /// </summary>
            public string CodCentroCosto
            {
                get { return (string)this[this.tabla.CodCentroCostoColumn]; }
                set { this[this.tabla.CodCentroCostoColumn] = value; }
            }

            public decimal CodCiudadUbicacionLaboral
            {
                get { return (decimal)this[this.tabla.CodCiudadUbicacionLaboralColumn]; }
                set { this[this.tabla.CodCiudadUbicacionLaboralColumn] = value; }
            }
        }
    }
}

/*
 * Defines a typed DataSet with one eight-column table whose rows expose each column as a typed
 * property. Constructing the DataSet builds the table, which builds its own columns, and then
 * registers it in Tables, so a new instance is ready to fill with no further setup. Every row is
 * created by the table's NewRowFromBuilder override, so each row holds its typed table and reads
 * values through that table's column fields. Callers make a row with
 * NewSolicitudTrasladoMasivo_TPPRow, set its properties and then add it; only three columns offer
 * a null check before reading.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado SolicitudTrasladoMasivoDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que SolicitudTrasladoMasivoBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class SolicitudTrasladoMasivoDs : DataSet
    {
        /// <summary>
        /// Created once in the constructor and also placed in Tables, so the property below and
        /// Tables["SolicitudTrasladoMasivo_TPP"] return the same object.
        /// </summary>
        private SolicitudTrasladoMasivo_TPPDataTable tablaSolicitudTrasladoMasivo_TPP;

        public SolicitudTrasladoMasivoDs()
        {
            this.DataSetName = "SolicitudTrasladoMasivoDs";
            this.tablaSolicitudTrasladoMasivo_TPP = new SolicitudTrasladoMasivo_TPPDataTable();
            // Adding the table to Tables makes it part of the DataSet, reachable by name and
            // carried along with it; assigning the field alone would not do that.
            this.Tables.Add(this.tablaSolicitudTrasladoMasivo_TPP);
        }

        public SolicitudTrasladoMasivo_TPPDataTable SolicitudTrasladoMasivo_TPP
        {
            get { return this.tablaSolicitudTrasladoMasivo_TPP; }
        }

        [Serializable]
        public partial class SolicitudTrasladoMasivo_TPPDataTable : TypedTableBase<SolicitudTrasladoMasivo_TPPRow>
        {
            /// <summary>
            /// One field per column, assigned in the constructor and returned by the Column
            /// properties, so row accessors index by DataColumn object rather than looking up a
            /// name each time.
            /// </summary>
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaVinculacionDet;
            private DataColumn columnaEsValida;
            private DataColumn columnaCalificacion;
            private DataColumn columnaDatosFormulario;
            private DataColumn columnaObs;
            private DataColumn columnaValorCriterio;

            public SolicitudTrasladoMasivo_TPPDataTable()
            {
                this.TableName = "SolicitudTrasladoMasivo_TPP";
                // Columns are added in this order, which gives ordinals 0 to 7: CodTrasladoMasivo
                // is 0, Calificacion is 4 and ValorCriterio is 7, so any code that reads by
                // position depends on this order.
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaVinculacionDet = new DataColumn("VinculacionDet", typeof(decimal));
                this.Columns.Add(this.columnaVinculacionDet);
                this.columnaEsValida = new DataColumn("EsValida", typeof(string));
                this.Columns.Add(this.columnaEsValida);
                this.columnaCalificacion = new DataColumn("Calificacion", typeof(decimal));
                this.Columns.Add(this.columnaCalificacion);
                this.columnaDatosFormulario = new DataColumn("DatosFormulario", typeof(string));
                this.Columns.Add(this.columnaDatosFormulario);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaValorCriterio = new DataColumn("ValorCriterio", typeof(string));
                this.Columns.Add(this.columnaValorCriterio);
            }

            /// <summary>
            /// DataTable calls this constructor when a serialized table is rebuilt, and the base
            /// restores its schema and rows from info.
            /// </summary>
            protected SolicitudTrasladoMasivo_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodTrasladoMasivoColumn
            {
                get { return this.columnaCodTrasladoMasivo; }
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn VinculacionDetColumn
            {
                get { return this.columnaVinculacionDet; }
            }

            public DataColumn EsValidaColumn
            {
                get { return this.columnaEsValida; }
            }

            public DataColumn CalificacionColumn
            {
                get { return this.columnaCalificacion; }
            }

            public DataColumn DatosFormularioColumn
            {
                get { return this.columnaDatosFormulario; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn ValorCriterioColumn
            {
                get { return this.columnaValorCriterio; }
            }

            /// <summary>
            /// Number of rows in the table; with three rows, the indexer below accepts indexes 0 to
            /// 2.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public SolicitudTrasladoMasivo_TPPRow this[int index]
            {
                // The cast holds because NewRowFromBuilder makes every row of this table a
                // SolicitudTrasladoMasivo_TPPRow; an index outside 0 to Count-1 throws.
                get { return (SolicitudTrasladoMasivo_TPPRow)this.Rows[index]; }
            }

            public SolicitudTrasladoMasivo_TPPRow NewSolicitudTrasladoMasivo_TPPRow()
            {
                // NewRow goes through NewRowFromBuilder below; the returned row has this table's
                // schema but stays detached until it is passed to
                // AddSolicitudTrasladoMasivo_TPPRow.
                return (SolicitudTrasladoMasivo_TPPRow)this.NewRow();
            }

            public void AddSolicitudTrasladoMasivo_TPPRow(SolicitudTrasladoMasivo_TPPRow row)
            {
                // Rows.Add throws if the row already belongs to a table, so each new row can be
                // added only once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // DataTable calls this when it needs an empty table of the same type, as in Clone
                // or Copy, which keeps those copies typed.
                return new SolicitudTrasladoMasivo_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // This is what NewRow and row loading call, and it is what makes every row of this
                // table typed.
                return new SolicitudTrasladoMasivo_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SolicitudTrasladoMasivo_TPPRow);
            }
        }

        public partial class SolicitudTrasladoMasivo_TPPRow : DataRow
        {
            /// <summary>
            /// Owning table, cached so that each property reaches its column object directly.
            /// </summary>
            private SolicitudTrasladoMasivo_TPPDataTable tabla;

            internal SolicitudTrasladoMasivo_TPPRow(DataRowBuilder rb) : base(rb)
            {
                // The builder has already set Table, so this cast succeeds for rows made by this
                // table's NewRowFromBuilder.
                this.tabla = (SolicitudTrasladoMasivo_TPPDataTable)this.Table;
            }

            public decimal CodTrasladoMasivo
            {
                // Getters cast the stored value directly, so a row holding DBNull in the column
                // throws InvalidCastException here; a value must be set before it is read.
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public decimal VinculacionDet
            {
                get { return (decimal)this[this.tabla.VinculacionDetColumn]; }
                set { this[this.tabla.VinculacionDetColumn] = value; }
            }

            public string EsValida
            {
                get { return (string)this[this.tabla.EsValidaColumn]; }
                set { this[this.tabla.EsValidaColumn] = value; }
            }

            public decimal Calificacion
            {
                // Check IsCalificacionNull first, because an empty Calificacion holds DBNull and
                // this cast would throw.
                get { return (decimal)this[this.tabla.CalificacionColumn]; }
                set { this[this.tabla.CalificacionColumn] = value; }
            }

            public string DatosFormulario
            {
                get { return (string)this[this.tabla.DatosFormularioColumn]; }
                set { this[this.tabla.DatosFormularioColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public string ValorCriterio
            {
                get { return (string)this[this.tabla.ValorCriterioColumn]; }
                set { this[this.tabla.ValorCriterioColumn] = value; }
            }

            /// <summary>
            /// Only Calificacion, Obs and ValorCriterio have null checks; the other five columns
            /// have none.
            /// </summary>
            public bool IsCalificacionNull()
            {
                return this.IsNull(this.tabla.CalificacionColumn);
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public bool IsValorCriterioNull()
            {
                return this.IsNull(this.tabla.ValorCriterioColumn);
            }
        }
    }
}

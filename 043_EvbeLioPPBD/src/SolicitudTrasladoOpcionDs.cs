/*
 * Defines a typed DataSet with one six-column table whose rows expose each column through a typed
 * property. Constructing the DataSet builds the table and its columns and registers it in Tables,
 * so the instance can be filled at once. Every row is made by the table's NewRowFromBuilder
 * override and keeps its table in order to look up columns. New rows come from
 * NewSolicitudTrasladoOpcion_TPPRow and stay detached until AddSolicitudTrasladoOpcion_TPPRow. No
 * column has a null-check method, so every property read assumes that a value is stored.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado SolicitudTrasladoOpcionDs en su forma mas simple: tablas, columnas y filas tipadas (tabla que SolicitudTrasladoOpcionBD carga y lee).
    /// </summary>
    [Serializable]
    public partial class SolicitudTrasladoOpcionDs : DataSet
    {
        /// <summary>
        /// Built in the constructor and also registered in Tables, so the property below and
        /// Tables["SolicitudTrasladoOpcion_TPP"] refer to the same table.
        /// </summary>
        private SolicitudTrasladoOpcion_TPPDataTable tablaSolicitudTrasladoOpcion_TPP;

        public SolicitudTrasladoOpcionDs()
        {
            this.DataSetName = "SolicitudTrasladoOpcionDs";
            this.tablaSolicitudTrasladoOpcion_TPP = new SolicitudTrasladoOpcion_TPPDataTable();
            // Registering the table puts it inside the DataSet, where it can be found by name and
            // travels with the DataSet.
            this.Tables.Add(this.tablaSolicitudTrasladoOpcion_TPP);
        }

        public SolicitudTrasladoOpcion_TPPDataTable SolicitudTrasladoOpcion_TPP
        {
            get { return this.tablaSolicitudTrasladoOpcion_TPP; }
        }

        [Serializable]
        public partial class SolicitudTrasladoOpcion_TPPDataTable : TypedTableBase<SolicitudTrasladoOpcion_TPPRow>
        {
            /// <summary>
            /// Column objects kept as fields so that the row properties index by DataColumn rather
            /// than by name.
            /// </summary>
            private DataColumn columnaCodTrasladoMasivo;
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaCodDependencia;
            private DataColumn columnaCodAreaEducativa;
            private DataColumn columnaCodNivelDicta;
            private DataColumn columnaOpcion;

            public SolicitudTrasladoOpcion_TPPDataTable()
            {
                this.TableName = "SolicitudTrasladoOpcion_TPP";
                // Columns are added in this order, which gives ordinals 0 to 5: CodTrasladoMasivo
                // is 0, CodDependencia is 2 (the only string column) and Opcion is 5.
                this.columnaCodTrasladoMasivo = new DataColumn("CodTrasladoMasivo", typeof(decimal));
                this.Columns.Add(this.columnaCodTrasladoMasivo);
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                this.columnaCodDependencia = new DataColumn("CodDependencia", typeof(string));
                this.Columns.Add(this.columnaCodDependencia);
                this.columnaCodAreaEducativa = new DataColumn("CodAreaEducativa", typeof(decimal));
                this.Columns.Add(this.columnaCodAreaEducativa);
                this.columnaCodNivelDicta = new DataColumn("CodNivelDicta", typeof(decimal));
                this.Columns.Add(this.columnaCodNivelDicta);
                this.columnaOpcion = new DataColumn("Opcion", typeof(decimal));
                this.Columns.Add(this.columnaOpcion);
            }

            /// <summary>
            /// Deserialization entry point; the base DataTable constructor rebuilds schema and rows
            /// from info.
            /// </summary>
            protected SolicitudTrasladoOpcion_TPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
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

            public DataColumn OpcionColumn
            {
                get { return this.columnaOpcion; }
            }

            /// <summary>
            /// Row count; with four rows, the indexer below accepts indexes 0 to 3.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public SolicitudTrasladoOpcion_TPPRow this[int index]
            {
                // The cast is valid because this table's rows all come from NewRowFromBuilder; an
                // out-of-range index throws.
                get { return (SolicitudTrasladoOpcion_TPPRow)this.Rows[index]; }
            }

            public SolicitudTrasladoOpcion_TPPRow NewSolicitudTrasladoOpcion_TPPRow()
            {
                // The row returned here has the table's columns but is not in Rows until it is
                // added.
                return (SolicitudTrasladoOpcion_TPPRow)this.NewRow();
            }

            public void AddSolicitudTrasladoOpcion_TPPRow(SolicitudTrasladoOpcion_TPPRow row)
            {
                // Rows.Add rejects a row that already belongs to a table, so each row goes in
                // once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Used by DataTable when it copies its structure, as in Clone or Copy, so the copy
                // is this typed class again.
                return new SolicitudTrasladoOpcion_TPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row created for this table, whether by NewRow or while loading, passes
                // through here.
                return new SolicitudTrasladoOpcion_TPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SolicitudTrasladoOpcion_TPPRow);
            }
        }

        public partial class SolicitudTrasladoOpcion_TPPRow : DataRow
        {
            private SolicitudTrasladoOpcion_TPPDataTable tabla;

            /// <summary>
            /// Reachable only within this assembly; in the shown code it is called only by
            /// NewRowFromBuilder, which is why the cast on Table succeeds.
            /// </summary>
            internal SolicitudTrasladoOpcion_TPPRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (SolicitudTrasladoOpcion_TPPDataTable)this.Table;
            }

            public decimal CodTrasladoMasivo
            {
                // A DBNull value in this column makes the decimal cast throw InvalidCastException,
                // and the same holds for every getter of this row.
                get { return (decimal)this[this.tabla.CodTrasladoMasivoColumn]; }
                set { this[this.tabla.CodTrasladoMasivoColumn] = value; }
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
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

            public decimal Opcion
            {
                get { return (decimal)this[this.tabla.OpcionColumn]; }
                set { this[this.tabla.OpcionColumn] = value; }
            }
        }
    }
}

/*
 * Declares a typed DataSet with one table, Filtro, which the constructor creates, adds to Tables
 * and exposes through a cached property. The table defines no columns of its own, and its
 * FiltroRow exposes no typed values, so columns must be added or loaded before rows can carry
 * data.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesTomadasDetFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesTomadasDetFltDs : DataSet
    {
        private FiltroDataTable tablaFiltro;

        public VacacionesTomadasDetFltDs()
        {
            this.DataSetName = "VacacionesTomadasDetFltDs";
            this.tablaFiltro = new FiltroDataTable();
            // The only table, so Tables[0] is Filtro.
            this.Tables.Add(this.tablaFiltro);
        }

        public FiltroDataTable Filtro
        {
            get { return this.tablaFiltro; }
        }

        [Serializable]
        public partial class FiltroDataTable : TypedTableBase<FiltroRow>
        {

            public FiltroDataTable()
            {
                // Zero columns at construction; a FiltroRow made by NewFiltroRow holds no values
                // until columns exist.
                this.TableName = "Filtro";
            }

            protected FiltroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FiltroRow this[int index]
            {
                get { return (FiltroRow)this.Rows[index]; }
            }

            public FiltroRow NewFiltroRow()
            {
                return (FiltroRow)this.NewRow();
            }

            public void AddFiltroRow(FiltroRow row)
            {
                // Attaches a detached row made by NewFiltroRow; a row already in a table throws.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new FiltroDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Makes every row the table creates a FiltroRow, so the casts in the indexer and
                // in NewFiltroRow hold.
                return new FiltroRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(FiltroRow);
            }
        }

        public partial class FiltroRow : DataRow
        {
            private FiltroDataTable tabla;

            internal FiltroRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FiltroDataTable)this.Table;
            }
        }
    }
}

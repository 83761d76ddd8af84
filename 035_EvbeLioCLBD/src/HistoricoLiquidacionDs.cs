/*
 * Defines a typed DataSet whose single table, HistoricosLiquidacion, is created with no columns
 * and whose typed row class has no field accessors. The DataSet constructor creates the table and
 * registers it. Rows come from NewHistoricosLiquidacionRow through the NewRowFromBuilder override
 * and are attached with AddHistoricosLiquidacionRow.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado HistoricoLiquidacionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class HistoricoLiquidacionDs : DataSet
    {
        private HistoricosLiquidacionDataTable tablaHistoricosLiquidacion;

        public HistoricoLiquidacionDs()
        {
            this.DataSetName = "HistoricoLiquidacionDs";
            this.tablaHistoricosLiquidacion = new HistoricosLiquidacionDataTable();
            // Registering the table puts it in Tables under the name HistoricosLiquidacion, the
            // same object the property returns.
            this.Tables.Add(this.tablaHistoricosLiquidacion);
        }

        public HistoricosLiquidacionDataTable HistoricosLiquidacion
        {
            get { return this.tablaHistoricosLiquidacion; }
        }

        [Serializable]
        public partial class HistoricosLiquidacionDataTable : TypedTableBase<HistoricosLiquidacionRow>
        {

            public HistoricosLiquidacionDataTable()
            {
                // No columns are created, so a row can hold values only after columns have been
                // added through Columns, and those values are reached through the plain DataRow
                // indexer.
                this.TableName = "HistoricosLiquidacion";
            }

            protected HistoricosLiquidacionDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes deleted rows that have not been accepted, as Rows.Count does.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public HistoricosLiquidacionRow this[int index]
            {
                get { return (HistoricosLiquidacionRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached until AddHistoricosLiquidacionRow adds it to Rows.
            /// </summary>
            public HistoricosLiquidacionRow NewHistoricosLiquidacionRow()
            {
                return (HistoricosLiquidacionRow)this.NewRow();
            }

            public void AddHistoricosLiquidacionRow(HistoricosLiquidacionRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets Clone and Copy produce a HistoricosLiquidacionDataTable rather than a plain
            /// DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new HistoricosLiquidacionDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HistoricosLiquidacionRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(HistoricosLiquidacionRow);
            }
        }

        public partial class HistoricosLiquidacionRow : DataRow
        {
            private HistoricosLiquidacionDataTable tabla;

            internal HistoricosLiquidacionRow(DataRowBuilder rb) : base(rb)
            {
                // Takes the owning table from the builder and keeps it as its typed class.
                this.tabla = (HistoricosLiquidacionDataTable)this.Table;
            }
        }
    }
}

/*
 * Defines a DataSet whose only table, Filtro, starts with no columns, together with a typed row
 * class for it. The table's overrides make it create FiltroRow instances, so rows added once
 * columns exist are of that type, though the row class exposes no column properties.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EstadoSaludDetFltDs de EstadoSaludDetBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EstadoSaludDetFltDs : DataSet
    {
        public EstadoSaludDetFltDs()
        {
            this.DataSetName = "EstadoSaludDetFltDs";
            this.Tables.Add(new FiltroDataTable());
        }

        [Serializable]
        public partial class FiltroDataTable : TypedTableBase<FiltroRow>
        {

            public FiltroDataTable()
            {
                // Filtro is the key under which the DataSet's Tables collection holds this table.
                this.TableName = "Filtro";
            }

            protected FiltroDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            protected override DataTable CreateInstance()
            {
                return new FiltroDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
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

            /// <summary>
            /// The cast relies on the row being built by a FiltroDataTable, as NewRowFromBuilder
            /// does.
            /// </summary>
            internal FiltroRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (FiltroDataTable)this.Table;
            }
        }
    }
}

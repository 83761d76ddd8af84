/*
 * Declares a one-table typed DataSet: the DatosEmpleado table holds a decimal NumVinculacion and a
 * DateTime RetiroFecha in each row. The DataSet constructor builds the table and registers it in
 * Tables. The table's NewRowFromBuilder override makes every NewRow call return a
 * DatosEmpleadoRow, whose properties read and write the columns by name and cast the stored object
 * to the column type.
 */
using System;
using System.Data;

namespace EvbeLio.BE.BD
{
    /// <summary>
    /// DataSet tipado CierreVigenciaDs en su forma mas simple: la tabla DatosEmpleado (vinculacion y fecha de retiro), columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CierreVigenciaDs : DataSet
    {
        private DatosEmpleadoDataTable tablaDatosEmpleado;

        public CierreVigenciaDs()
        {
            this.DataSetName = "CierreVigenciaDs";
            // The table is created once and added to Tables, and the DatosEmpleado property
            // returns this same instance, so both ways of reaching it work on the same rows.
            this.tablaDatosEmpleado = new DatosEmpleadoDataTable();
            this.Tables.Add(this.tablaDatosEmpleado);
        }

        public DatosEmpleadoDataTable DatosEmpleado
        {
            get { return this.tablaDatosEmpleado; }
        }

        [Serializable]
        public partial class DatosEmpleadoDataTable : TypedTableBase<DatosEmpleadoRow>
        {
            public DatosEmpleadoDataTable()
            {
                this.TableName = "DatosEmpleado";
                this.Columns.Add(new DataColumn("NumVinculacion", typeof(decimal)));
                this.Columns.Add(new DataColumn("RetiroFecha", typeof(DateTime)));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatosEmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DatosEmpleadoRow);
            }
        }

        public partial class DatosEmpleadoRow : DataRow
        {
            internal DatosEmpleadoRow(DataRowBuilder rb) : base(rb)
            {
            }

            public decimal NumVinculacion
            {
                get { return (decimal)this["NumVinculacion"]; }
                set { this["NumVinculacion"] = value; }
            }

            public DateTime RetiroFecha
            {
                // RetiroFecha may hold DBNull, and the cast then throws InvalidCastException, so
                // call IsRetiroFechaNull before reading it.
                get { return (DateTime)this["RetiroFecha"]; }
                set { this["RetiroFecha"] = value; }
            }

            public bool IsRetiroFechaNull()
            {
                return this.IsNull("RetiroFecha");
            }
        }
    }
}

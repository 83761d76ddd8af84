/*
 * Declares a typed DataSet holding one table, CompensatorioEmpleado, with a single decimal Horas
 * column. The DataSet constructor creates that table and adds it to Tables. The table keeps its
 * column in a field and builds CompensatorioEmpleadoRow instances through its row-factory
 * overrides. Each row reads and writes Horas through the cached column, and uses IsHorasNull and
 * SetHorasNull for the DBNull case.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CompensatorioEmpleadoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CompensatorioEmpleadoDs : DataSet
    {
        private CompensatorioEmpleadoDataTable tablaCompensatorioEmpleado;

        public CompensatorioEmpleadoDs()
        {
            this.DataSetName = "CompensatorioEmpleadoDs";
            this.tablaCompensatorioEmpleado = new CompensatorioEmpleadoDataTable();
            this.Tables.Add(this.tablaCompensatorioEmpleado);
        }

        public CompensatorioEmpleadoDataTable CompensatorioEmpleado
        {
            get { return this.tablaCompensatorioEmpleado; }
        }

        [Serializable]
        public partial class CompensatorioEmpleadoDataTable : TypedTableBase<CompensatorioEmpleadoRow>
        {
            private DataColumn columnaHoras;

            public CompensatorioEmpleadoDataTable()
            {
                this.TableName = "CompensatorioEmpleado";
                this.columnaHoras = new DataColumn("Horas", typeof(decimal));
                this.Columns.Add(this.columnaHoras);
            }

            protected CompensatorioEmpleadoDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn HorasColumn
            {
                get { return this.columnaHoras; }
            }

            /// <summary>
            /// Includes rows marked Deleted, since DataRowCollection keeps them until
            /// AcceptChanges.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CompensatorioEmpleadoRow this[int index]
            {
                get { return (CompensatorioEmpleadoRow)this.Rows[index]; }
            }

            public CompensatorioEmpleadoRow NewCompensatorioEmpleadoRow()
            {
                // The returned row is detached and its Horas is DBNull until it is assigned; call
                // AddCompensatorioEmpleadoRow to put it in the table.
                return (CompensatorioEmpleadoRow)this.NewRow();
            }

            public void AddCompensatorioEmpleadoRow(CompensatorioEmpleadoRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// DataTable's Clone and Copy build their result through this override, so the copy
            /// keeps the typed class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new CompensatorioEmpleadoDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CompensatorioEmpleadoRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CompensatorioEmpleadoRow);
            }
        }

        public partial class CompensatorioEmpleadoRow : DataRow
        {
            private CompensatorioEmpleadoDataTable tabla;

            internal CompensatorioEmpleadoRow(DataRowBuilder rb) : base(rb)
            {
                // The cast holds because this table's NewRowFromBuilder is the only place that
                // creates this row type.
                this.tabla = (CompensatorioEmpleadoDataTable)this.Table;
            }

            public decimal Horas
            {
                // Throws InvalidCastException when Horas holds DBNull, so check IsHorasNull first.
                get { return (decimal)this[this.tabla.HorasColumn]; }
                set { this[this.tabla.HorasColumn] = value; }
            }

            public bool IsHorasNull()
            {
                return this.IsNull(this.tabla.HorasColumn);
            }

            public void SetHorasNull()
            {
                this[this.tabla.HorasColumn] = DBNull.Value;
            }
        }
    }
}

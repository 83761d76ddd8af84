/*
 * Declares a typed DataSet with one table, CompensatorioHorasEmpleado_TCL, whose rows pair a
 * decimal NumVinculacion with a MaximoHorasXMes value stored as a string. Constructing the DataSet
 * creates the table and registers it in Tables. The table keeps both DataColumn objects in fields
 * and makes every new row a CompensatorioHorasEmpleado_TCLRow. Each row reads and writes through
 * the cached columns, with an Is...Null and Set...Null pair for each column.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CompensatorioEmpleadoHoraDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CompensatorioEmpleadoHoraDs : DataSet
    {
        private CompensatorioHorasEmpleado_TCLDataTable tablaCompensatorioHorasEmpleado_TCL;

        public CompensatorioEmpleadoHoraDs()
        {
            this.DataSetName = "CompensatorioEmpleadoHoraDs";
            this.tablaCompensatorioHorasEmpleado_TCL = new CompensatorioHorasEmpleado_TCLDataTable();
            this.Tables.Add(this.tablaCompensatorioHorasEmpleado_TCL);
        }

        public CompensatorioHorasEmpleado_TCLDataTable CompensatorioHorasEmpleado_TCL
        {
            get { return this.tablaCompensatorioHorasEmpleado_TCL; }
        }

        [Serializable]
        public partial class CompensatorioHorasEmpleado_TCLDataTable : TypedTableBase<CompensatorioHorasEmpleado_TCLRow>
        {
            private DataColumn columnaNumVinculacion;
            private DataColumn columnaMaximoHorasXMes;

            public CompensatorioHorasEmpleado_TCLDataTable()
            {
                this.TableName = "CompensatorioHorasEmpleado_TCL";
                this.columnaNumVinculacion = new DataColumn("NumVinculacion", typeof(decimal));
                this.Columns.Add(this.columnaNumVinculacion);
                // MaximoHorasXMes is typed string, not decimal, so any text is accepted, such as
                // "8" or an empty string, and a caller that needs a number must parse it.
                this.columnaMaximoHorasXMes = new DataColumn("MaximoHorasXMes", typeof(string));
                this.Columns.Add(this.columnaMaximoHorasXMes);
            }

            /// <summary>
            /// The deserialization path; the DataTable base constructor restores the table from
            /// info.
            /// </summary>
            protected CompensatorioHorasEmpleado_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn NumVinculacionColumn
            {
                get { return this.columnaNumVinculacion; }
            }

            public DataColumn MaximoHorasXMesColumn
            {
                get { return this.columnaMaximoHorasXMes; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position; valid positions run from 0 to Count - 1, and
            /// Count includes deleted rows not yet accepted.
            /// </summary>
            public CompensatorioHorasEmpleado_TCLRow this[int index]
            {
                get { return (CompensatorioHorasEmpleado_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// The new row is detached, with both columns DBNull until assigned.
            /// </summary>
            public CompensatorioHorasEmpleado_TCLRow NewCompensatorioHorasEmpleado_TCLRow()
            {
                return (CompensatorioHorasEmpleado_TCLRow)this.NewRow();
            }

            public void AddCompensatorioHorasEmpleado_TCLRow(CompensatorioHorasEmpleado_TCLRow row)
            {
                // Throws if the row is null or already belongs to a table, this one included, so
                // each row is added once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy create the new table here, so it keeps this class.
                return new CompensatorioHorasEmpleado_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CompensatorioHorasEmpleado_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(CompensatorioHorasEmpleado_TCLRow);
            }
        }

        public partial class CompensatorioHorasEmpleado_TCLRow : DataRow
        {
            private CompensatorioHorasEmpleado_TCLDataTable tabla;

            /// <summary>
            /// Caches the owning table; the cast succeeds because only this table's
            /// NewRowFromBuilder creates these rows.
            /// </summary>
            internal CompensatorioHorasEmpleado_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (CompensatorioHorasEmpleado_TCLDataTable)this.Table;
            }

            public decimal NumVinculacion
            {
                // Unboxing throws InvalidCastException when NumVinculacion is DBNull;
                // IsNumVinculacionNull guards against that.
                get { return (decimal)this[this.tabla.NumVinculacionColumn]; }
                set { this[this.tabla.NumVinculacionColumn] = value; }
            }

            public string MaximoHorasXMes
            {
                // A DBNull value makes this cast throw InvalidCastException; IsMaximoHorasXMesNull
                // tells an absent value apart from an empty string.
                get { return (string)this[this.tabla.MaximoHorasXMesColumn]; }
                set { this[this.tabla.MaximoHorasXMesColumn] = value; }
            }

            public bool IsNumVinculacionNull()
            {
                return this.IsNull(this.tabla.NumVinculacionColumn);
            }

            public void SetNumVinculacionNull()
            {
                this[this.tabla.NumVinculacionColumn] = DBNull.Value;
            }

            public bool IsMaximoHorasXMesNull()
            {
                return this.IsNull(this.tabla.MaximoHorasXMesColumn);
            }

            public void SetMaximoHorasXMesNull()
            {
                // After this call IsMaximoHorasXMesNull returns true, and the getter throws until
                // a string is assigned.
                this[this.tabla.MaximoHorasXMesColumn] = DBNull.Value;
            }
        }
    }
}

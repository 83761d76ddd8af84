/*
 * Keeps rows with six typed columns in memory and gives code typed access to them, in place of
 * column names and casts. The DataSet constructor builds one MovimientoPresupuesto_TCLDataTable,
 * which declares the columns, and registers it in Tables. The table makes
 * MovimientoPresupuesto_TCLRow objects through NewRowFromBuilder, and each row reads and writes
 * its fields through the column objects that the table exposes. Callers make a row with
 * NewMovimientoPresupuesto_TCLRow, fill it, then attach it with AddMovimientoPresupuesto_TCLRow.
 * No column gets a default value, so every field starts as DBNull, and the IsXNull checks are what
 * keep the typed getters from failing.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado MovimientoPresupuestoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class MovimientoPresupuestoDs : DataSet
    {
        /// <summary>
        /// Set once by the constructor to the table this DataSet owns; the
        /// MovimientoPresupuesto_TCL property hands back this same instance on every call.
        /// </summary>
        private MovimientoPresupuesto_TCLDataTable tablaMovimientoPresupuesto_TCL;

        public MovimientoPresupuestoDs()
        {
            // DataSetName is the name the DataSet uses for its root element when it is written to
            // or read from XML.
            this.DataSetName = "MovimientoPresupuestoDs";
            this.tablaMovimientoPresupuesto_TCL = new MovimientoPresupuesto_TCLDataTable();
            // A DataTable can belong to only one DataSet at a time, so the table is created here
            // and not shared. From this point it can also be found in Tables by the name
            // "MovimientoPresupuesto_TCL" that its own constructor sets.
            this.Tables.Add(this.tablaMovimientoPresupuesto_TCL);
        }

        public MovimientoPresupuesto_TCLDataTable MovimientoPresupuesto_TCL
        {
            get { return this.tablaMovimientoPresupuesto_TCL; }
        }

        [Serializable]
        public partial class MovimientoPresupuesto_TCLDataTable : TypedTableBase<MovimientoPresupuesto_TCLRow>
        {
            private DataColumn columnaFechaMovimiento;
            private DataColumn columnaNumeroCDP;
            private DataColumn columnaCodOperacionPresupuestal;
            private DataColumn columnaDescripcion;
            private DataColumn columnaObs;
            private DataColumn columnaConfirmado;

            /// <summary>
            /// Columns are added in this order, so their ordinals run from 0 for FechaMovimiento to
            /// 5 for Confirmado, and any code that reads a row by index depends on that order. Each
            /// column gets only a name and a type, so DBNull is allowed and there is no default
            /// value. This constructor also sets no key or unique constraint, so duplicate rows are
            /// accepted.
            /// </summary>
            public MovimientoPresupuesto_TCLDataTable()
            {
                this.TableName = "MovimientoPresupuesto_TCL";
                this.columnaFechaMovimiento = new DataColumn("FechaMovimiento", typeof(DateTime));
                this.Columns.Add(this.columnaFechaMovimiento);
                this.columnaNumeroCDP = new DataColumn("NumeroCDP", typeof(decimal));
                this.Columns.Add(this.columnaNumeroCDP);
                this.columnaCodOperacionPresupuestal = new DataColumn("CodOperacionPresupuestal", typeof(decimal));
                this.Columns.Add(this.columnaCodOperacionPresupuestal);
                this.columnaDescripcion = new DataColumn("Descripcion", typeof(string));
                this.Columns.Add(this.columnaDescripcion);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
                this.columnaConfirmado = new DataColumn("Confirmado", typeof(bool));
                this.Columns.Add(this.columnaConfirmado);
            }

            /// <summary>
            /// Called when a serialized table is rebuilt. The base constructor restores the table
            /// from info, and this body adds nothing to that.
            /// </summary>
            protected MovimientoPresupuesto_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn FechaMovimientoColumn
            {
                get { return this.columnaFechaMovimiento; }
            }

            public DataColumn NumeroCDPColumn
            {
                get { return this.columnaNumeroCDP; }
            }

            public DataColumn CodOperacionPresupuestalColumn
            {
                get { return this.columnaCodOperacionPresupuestal; }
            }

            public DataColumn DescripcionColumn
            {
                get { return this.columnaDescripcion; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public DataColumn ConfirmadoColumn
            {
                get { return this.columnaConfirmado; }
            }

            /// <summary>
            /// Gives the same number as Rows.Count. A row that has been deleted but not yet
            /// accepted is still in Rows, so it is still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The cast does not fail because NewRowFromBuilder makes every row of this table a
            /// MovimientoPresupuesto_TCLRow. An index outside 0 to Count - 1 throws from Rows.
            /// </summary>
            public MovimientoPresupuesto_TCLRow this[int index]
            {
                get { return (MovimientoPresupuesto_TCLRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the result has this table's columns. It
            /// stays detached, though: it is not in Rows and Count does not change until
            /// AddMovimientoPresupuesto_TCLRow is called.
            /// </summary>
            public MovimientoPresupuesto_TCLRow NewMovimientoPresupuesto_TCLRow()
            {
                return (MovimientoPresupuesto_TCLRow)this.NewRow();
            }

            /// <summary>
            /// The row must come from this table's NewMovimientoPresupuesto_TCLRow and must not be
            /// added yet. A row from another table, or one already in Rows, makes Rows.Add throw.
            /// </summary>
            public void AddMovimientoPresupuesto_TCLRow(MovimientoPresupuesto_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Lets DataTable operations that build a new table of the same kind, such as Clone and
            /// Copy, produce this typed class and not a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new MovimientoPresupuesto_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MovimientoPresupuesto_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MovimientoPresupuesto_TCLRow);
            }
        }

        public partial class MovimientoPresupuesto_TCLRow : DataRow
        {
            private MovimientoPresupuesto_TCLDataTable tabla;

            internal MovimientoPresupuesto_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // Casts Table once and keeps the result, so each property reaches its DataColumn
                // through tabla without casting again.
                this.tabla = (MovimientoPresupuesto_TCLDataTable)this.Table;
            }

            public DateTime FechaMovimiento
            {
                // On a fresh row this value is DBNull, and the unboxing cast throws
                // InvalidCastException. Check IsFechaMovimientoNull first.
                get { return (DateTime)this[this.tabla.FechaMovimientoColumn]; }
                set { this[this.tabla.FechaMovimientoColumn] = value; }
            }

            public decimal NumeroCDP
            {
                // NumeroCDP and CodOperacionPresupuestal below are decimal value types. An unset
                // field therefore cannot read as 0; the cast throws instead.
                get { return (decimal)this[this.tabla.NumeroCDPColumn]; }
                set { this[this.tabla.NumeroCDPColumn] = value; }
            }

            public decimal CodOperacionPresupuestal
            {
                get { return (decimal)this[this.tabla.CodOperacionPresupuestalColumn]; }
                set { this[this.tabla.CodOperacionPresupuestalColumn] = value; }
            }

            public string Descripcion
            {
                // String columns work the same way: a DBNull Descripcion or Obs also fails this
                // cast and does not come back as null.
                get { return (string)this[this.tabla.DescripcionColumn]; }
                set { this[this.tabla.DescripcionColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public bool Confirmado
            {
                // Confirmado has no default, so on a new row reading it throws; it does not read
                // as false.
                get { return (bool)this[this.tabla.ConfirmadoColumn]; }
                set { this[this.tabla.ConfirmadoColumn] = value; }
            }

            public bool IsFechaMovimientoNull()
            {
                return this.IsNull(this.tabla.FechaMovimientoColumn);
            }

            public void SetFechaMovimientoNull()
            {
                this[this.tabla.FechaMovimientoColumn] = DBNull.Value;
            }

            public bool IsNumeroCDPNull()
            {
                return this.IsNull(this.tabla.NumeroCDPColumn);
            }

            public void SetNumeroCDPNull()
            {
                this[this.tabla.NumeroCDPColumn] = DBNull.Value;
            }

            public bool IsCodOperacionPresupuestalNull()
            {
                return this.IsNull(this.tabla.CodOperacionPresupuestalColumn);
            }

            public void SetCodOperacionPresupuestalNull()
            {
                this[this.tabla.CodOperacionPresupuestalColumn] = DBNull.Value;
            }

            public bool IsDescripcionNull()
            {
                return this.IsNull(this.tabla.DescripcionColumn);
            }

            public void SetDescripcionNull()
            {
                this[this.tabla.DescripcionColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }

            /// <summary>
            /// Returns true for a row just made by NewMovimientoPresupuesto_TCLRow, and false once
            /// Confirmado has been assigned.
            /// </summary>
            public bool IsConfirmadoNull()
            {
                return this.IsNull(this.tabla.ConfirmadoColumn);
            }

            /// <summary>
            /// Because the Confirmado setter takes a bool, writing DBNull.Value here is the only
            /// way this class has to empty the field again.
            /// </summary>
            public void SetConfirmadoNull()
            {
                this[this.tabla.ConfirmadoColumn] = DBNull.Value;
            }
        }
    }
}

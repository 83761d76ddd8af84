/*
 * Holds a typed in-memory table, Presupuesto_TCL, with two decimal columns, CodPresupuestoEstado
 * and Presupuesto. The DataSet builds the table once in its constructor and exposes it through a
 * property. The table's overrides make NewRow, Clone and Copy produce Presupuesto_TCLRow rows and
 * Presupuesto_TCLDataTable tables. Each row reads and writes its two cells through the columns of
 * the table it belongs to.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado PresupuestoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PresupuestoDs : DataSet
    {
        private Presupuesto_TCLDataTable tablaPresupuesto_TCL;

        public PresupuestoDs()
        {
            this.DataSetName = "PresupuestoDs";
            this.tablaPresupuesto_TCL = new Presupuesto_TCLDataTable();
            // Registering the table in Tables ties it to this DataSet, so the property and
            // Tables["Presupuesto_TCL"] return the same table.
            this.Tables.Add(this.tablaPresupuesto_TCL);
        }

        public Presupuesto_TCLDataTable Presupuesto_TCL
        {
            get { return this.tablaPresupuesto_TCL; }
        }

        [Serializable]
        public partial class Presupuesto_TCLDataTable : TypedTableBase<Presupuesto_TCLRow>
        {
            private DataColumn columnaCodPresupuestoEstado;
            private DataColumn columnaPresupuesto;

            public Presupuesto_TCLDataTable()
            {
                this.TableName = "Presupuesto_TCL";
                this.columnaCodPresupuestoEstado = new DataColumn("CodPresupuestoEstado", typeof(decimal));
                this.Columns.Add(this.columnaCodPresupuestoEstado);
                this.columnaPresupuesto = new DataColumn("Presupuesto", typeof(decimal));
                this.Columns.Add(this.columnaPresupuesto);
            }

            /// <summary>
            /// Restores the table through the DataTable base; the two column fields are set only by
            /// the parameterless constructor.
            /// </summary>
            protected Presupuesto_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodPresupuestoEstadoColumn
            {
                get { return this.columnaCodPresupuestoEstado; }
            }

            public DataColumn PresupuestoColumn
            {
                get { return this.columnaPresupuesto; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public Presupuesto_TCLRow this[int index]
            {
                get { return (Presupuesto_TCLRow)this.Rows[index]; }
            }

            public Presupuesto_TCLRow NewPresupuesto_TCLRow()
            {
                // The row returned is detached: set its values, then attach it with
                // AddPresupuesto_TCLRow, after which Count includes it.
                return (Presupuesto_TCLRow)this.NewRow();
            }

            public void AddPresupuesto_TCLRow(Presupuesto_TCLRow row)
            {
                // Rows.Add throws ArgumentException for a row that already belongs to this or
                // another table, so each new row is added exactly once.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new Presupuesto_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row this table creates is built here, which keeps the casts in the indexer
                // and in NewPresupuesto_TCLRow valid.
                return new Presupuesto_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Presupuesto_TCLRow);
            }
        }

        public partial class Presupuesto_TCLRow : DataRow
        {
            private Presupuesto_TCLDataTable tabla;

            internal Presupuesto_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (Presupuesto_TCLDataTable)this.Table;
            }

            public decimal CodPresupuestoEstado
            {
                // Unboxing DBNull.Value to decimal throws InvalidCastException, so call
                // IsCodPresupuestoEstadoNull first when the cell may be empty.
                get { return (decimal)this[this.tabla.CodPresupuestoEstadoColumn]; }
                set { this[this.tabla.CodPresupuestoEstadoColumn] = value; }
            }

            public decimal Presupuesto
            {
                // The same rule applies to Presupuesto: check IsPresupuestoNull before reading.
                get { return (decimal)this[this.tabla.PresupuestoColumn]; }
                set { this[this.tabla.PresupuestoColumn] = value; }
            }

            public bool IsCodPresupuestoEstadoNull()
            {
                return this.IsNull(this.tabla.CodPresupuestoEstadoColumn);
            }

            public void SetCodPresupuestoEstadoNull()
            {
                // DBNull.Value marks the cell empty, which the decimal setter cannot do.
                this[this.tabla.CodPresupuestoEstadoColumn] = DBNull.Value;
            }

            public bool IsPresupuestoNull()
            {
                return this.IsNull(this.tabla.PresupuestoColumn);
            }

            public void SetPresupuestoNull()
            {
                this[this.tabla.PresupuestoColumn] = DBNull.Value;
            }
        }
    }
}

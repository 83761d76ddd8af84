/*
 * Defines an in-memory typed table, PresupuestoDet_TCL, with three decimal code columns, a text
 * ApropiacionInicial and a text Obs. The DataSet creates and registers this one table in its
 * constructor. The table class supplies column accessors, a row indexer and row creation, and its
 * overrides make every row it creates a PresupuestoDet_TCLRow. Those rows read and write their
 * cells through the cached table columns. Any column can hold DBNull.Value, which is tested and
 * set with the Is...Null and Set...Null pairs.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado PresupuestoDetDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PresupuestoDetDs : DataSet
    {
        private PresupuestoDet_TCLDataTable tablaPresupuestoDet_TCL;

        public PresupuestoDetDs()
        {
            this.DataSetName = "PresupuestoDetDs";
            this.tablaPresupuestoDet_TCL = new PresupuestoDet_TCLDataTable();
            // Tables holds the same instance as the field, so the PresupuestoDet_TCL property and
            // Tables["PresupuestoDet_TCL"] see the same rows.
            this.Tables.Add(this.tablaPresupuestoDet_TCL);
        }

        public PresupuestoDet_TCLDataTable PresupuestoDet_TCL
        {
            get { return this.tablaPresupuestoDet_TCL; }
        }

        [Serializable]
        public partial class PresupuestoDet_TCLDataTable : TypedTableBase<PresupuestoDet_TCLRow>
        {
            /// <summary>
            /// The column handles are kept so that row properties index by DataColumn instead of
            /// looking up the name on every access.
            /// </summary>
            private DataColumn columnaCodUnidadPresupuestal;
            private DataColumn columnaCodFuentePresupuestal;
            private DataColumn columnaCodCuentaPresupuestal;
            private DataColumn columnaApropiacionInicial;
            private DataColumn columnaObs;

            public PresupuestoDet_TCLDataTable()
            {
                this.TableName = "PresupuestoDet_TCL";
                this.columnaCodUnidadPresupuestal = new DataColumn("CodUnidadPresupuestal", typeof(decimal));
                this.Columns.Add(this.columnaCodUnidadPresupuestal);
                this.columnaCodFuentePresupuestal = new DataColumn("CodFuentePresupuestal", typeof(decimal));
                this.Columns.Add(this.columnaCodFuentePresupuestal);
                this.columnaCodCuentaPresupuestal = new DataColumn("CodCuentaPresupuestal", typeof(decimal));
                this.Columns.Add(this.columnaCodCuentaPresupuestal);
                // ApropiacionInicial is typed string, not decimal, so any numeric use of it needs
                // a conversion by the caller.
                this.columnaApropiacionInicial = new DataColumn("ApropiacionInicial", typeof(string));
                this.Columns.Add(this.columnaApropiacionInicial);
                this.columnaObs = new DataColumn("Obs", typeof(string));
                this.Columns.Add(this.columnaObs);
            }

            /// <summary>
            /// Restores the table through the DataTable base; the five column fields are assigned
            /// only in the parameterless constructor.
            /// </summary>
            protected PresupuestoDet_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodUnidadPresupuestalColumn
            {
                get { return this.columnaCodUnidadPresupuestal; }
            }

            public DataColumn CodFuentePresupuestalColumn
            {
                get { return this.columnaCodFuentePresupuestal; }
            }

            public DataColumn CodCuentaPresupuestalColumn
            {
                get { return this.columnaCodCuentaPresupuestal; }
            }

            public DataColumn ApropiacionInicialColumn
            {
                get { return this.columnaApropiacionInicial; }
            }

            public DataColumn ObsColumn
            {
                get { return this.columnaObs; }
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// The index runs from 0 to Count - 1; the DataRowCollection indexer rejects anything
            /// else.
            /// </summary>
            public PresupuestoDet_TCLRow this[int index]
            {
                get { return (PresupuestoDet_TCLRow)this.Rows[index]; }
            }

            public PresupuestoDet_TCLRow NewPresupuestoDet_TCLRow()
            {
                // NewRow goes through NewRowFromBuilder, which is why this cast succeeds; the row
                // is detached and not counted until AddPresupuestoDet_TCLRow.
                return (PresupuestoDet_TCLRow)this.NewRow();
            }

            public void AddPresupuestoDet_TCLRow(PresupuestoDet_TCLRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Used when the table is cloned or copied, so the copy keeps its typed columns and
            /// rows.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PresupuestoDet_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PresupuestoDet_TCLRow(builder);
            }

            /// <summary>
            /// Tells DataTable which row type to expect, matching what NewRowFromBuilder builds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(PresupuestoDet_TCLRow);
            }
        }

        public partial class PresupuestoDet_TCLRow : DataRow
        {
            private PresupuestoDet_TCLDataTable tabla;

            internal PresupuestoDet_TCLRow(DataRowBuilder rb) : base(rb)
            {
                // The owning table is captured once, and each property below uses its columns.
                this.tabla = (PresupuestoDet_TCLDataTable)this.Table;
            }

            public decimal CodUnidadPresupuestal
            {
                // An empty cell holds DBNull.Value, and unboxing that to decimal throws
                // InvalidCastException, so test IsCodUnidadPresupuestalNull first. The same holds
                // for CodFuentePresupuestal and CodCuentaPresupuestal.
                get { return (decimal)this[this.tabla.CodUnidadPresupuestalColumn]; }
                set { this[this.tabla.CodUnidadPresupuestalColumn] = value; }
            }

            public decimal CodFuentePresupuestal
            {
                get { return (decimal)this[this.tabla.CodFuentePresupuestalColumn]; }
                set { this[this.tabla.CodFuentePresupuestalColumn] = value; }
            }

            public decimal CodCuentaPresupuestal
            {
                get { return (decimal)this[this.tabla.CodCuentaPresupuestalColumn]; }
                set { this[this.tabla.CodCuentaPresupuestalColumn] = value; }
            }

            public string ApropiacionInicial
            {
                // Casting DBNull.Value to string also throws, so ApropiacionInicial and Obs need
                // their Is...Null check too.
                get { return (string)this[this.tabla.ApropiacionInicialColumn]; }
                set { this[this.tabla.ApropiacionInicialColumn] = value; }
            }

            public string Obs
            {
                get { return (string)this[this.tabla.ObsColumn]; }
                set { this[this.tabla.ObsColumn] = value; }
            }

            public bool IsCodUnidadPresupuestalNull()
            {
                return this.IsNull(this.tabla.CodUnidadPresupuestalColumn);
            }

            public void SetCodUnidadPresupuestalNull()
            {
                // Writing DBNull.Value is the only way to empty a decimal column, since the
                // decimal property cannot take null.
                this[this.tabla.CodUnidadPresupuestalColumn] = DBNull.Value;
            }

            public bool IsCodFuentePresupuestalNull()
            {
                return this.IsNull(this.tabla.CodFuentePresupuestalColumn);
            }

            public void SetCodFuentePresupuestalNull()
            {
                this[this.tabla.CodFuentePresupuestalColumn] = DBNull.Value;
            }

            public bool IsCodCuentaPresupuestalNull()
            {
                return this.IsNull(this.tabla.CodCuentaPresupuestalColumn);
            }

            public void SetCodCuentaPresupuestalNull()
            {
                this[this.tabla.CodCuentaPresupuestalColumn] = DBNull.Value;
            }

            public bool IsApropiacionInicialNull()
            {
                return this.IsNull(this.tabla.ApropiacionInicialColumn);
            }

            public void SetApropiacionInicialNull()
            {
                this[this.tabla.ApropiacionInicialColumn] = DBNull.Value;
            }

            public bool IsObsNull()
            {
                return this.IsNull(this.tabla.ObsColumn);
            }

            public void SetObsNull()
            {
                this[this.tabla.ObsColumn] = DBNull.Value;
            }
        }
    }
}

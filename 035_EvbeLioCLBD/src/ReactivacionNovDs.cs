/*
 * Builds a DataSet with a single table, ReactivacionNov, whose rows come out as ReactivacionNovRow
 * through the table's row-builder override. The constructor creates the table once and adds it to
 * Tables, and the ReactivacionNov property returns that same instance, so
 * Tables["ReactivacionNov"] and the property reach the same rows. The table declares no columns of
 * its own.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ReactivacionNovDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ReactivacionNovDs : DataSet
    {
        private ReactivacionNovDataTable tablaReactivacionNov;

        public ReactivacionNovDs()
        {
            this.DataSetName = "ReactivacionNovDs";
            // The table sets its own TableName, so adding it here registers it in Tables under
            // "ReactivacionNov".
            this.tablaReactivacionNov = new ReactivacionNovDataTable();
            this.Tables.Add(this.tablaReactivacionNov);
        }

        public ReactivacionNovDataTable ReactivacionNov
        {
            get { return this.tablaReactivacionNov; }
        }

        [Serializable]
        public partial class ReactivacionNovDataTable : TypedTableBase<ReactivacionNovRow>
        {

            public ReactivacionNovDataTable()
            {
                this.TableName = "ReactivacionNov";
            }

            protected ReactivacionNovDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ReactivacionNovRow this[int index]
            {
                get { return (ReactivacionNovRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow calls NewRowFromBuilder below, which is why this cast succeeds; the row stays
            /// detached until AddReactivacionNovRow adds it.
            /// </summary>
            public ReactivacionNovRow NewReactivacionNovRow()
            {
                return (ReactivacionNovRow)this.NewRow();
            }

            public void AddReactivacionNovRow(ReactivacionNovRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy build the new table through CreateInstance, so copies stay
            /// ReactivacionNovDataTable instead of a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ReactivacionNovDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ReactivacionNovRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ReactivacionNovRow);
            }
        }

        public partial class ReactivacionNovRow : DataRow
        {
            private ReactivacionNovDataTable tabla;

            internal ReactivacionNovRow(DataRowBuilder rb) : base(rb)
            {
                // Rows come only from this table's NewRowFromBuilder, so the owning table always
                // casts to the typed class.
                this.tabla = (ReactivacionNovDataTable)this.Table;
            }
        }
    }
}

/*
 * Defines a DataSet with two tables, Vinculacion_VIPP and Novedades, each with its own typed table
 * and row class built the same way. The constructor creates both and adds them to Tables,
 * Vinculacion_VIPP first, and the two properties return those same instances. Neither table
 * declares columns here, and no relation or constraint links them, so rows in one do not depend on
 * rows in the other.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado TrasladoNovedadesDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class TrasladoNovedadesDs : DataSet
    {
        private Vinculacion_VIPPDataTable tablaVinculacion_VIPP;
        private NovedadesDataTable tablaNovedades;

        public TrasladoNovedadesDs()
        {
            this.DataSetName = "TrasladoNovedadesDs";
            this.tablaVinculacion_VIPP = new Vinculacion_VIPPDataTable();
            // The order of Add fixes positions: Tables[0] is Vinculacion_VIPP and Tables[1] is
            // Novedades. The differing TableName values keep the names in Tables unique, which the
            // DataSet requires.
            this.Tables.Add(this.tablaVinculacion_VIPP);
            this.tablaNovedades = new NovedadesDataTable();
            this.Tables.Add(this.tablaNovedades);
        }

        public Vinculacion_VIPPDataTable Vinculacion_VIPP
        {
            get { return this.tablaVinculacion_VIPP; }
        }

        public NovedadesDataTable Novedades
        {
            get { return this.tablaNovedades; }
        }

        [Serializable]
        public partial class Vinculacion_VIPPDataTable : TypedTableBase<Vinculacion_VIPPRow>
        {

            public Vinculacion_VIPPDataTable()
            {
                this.TableName = "Vinculacion_VIPP";
            }

            protected Vinculacion_VIPPDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public Vinculacion_VIPPRow this[int index]
            {
                get { return (Vinculacion_VIPPRow)this.Rows[index]; }
            }

            /// <summary>
            /// NewRow calls NewRowFromBuilder, so the cast holds; the row stays detached until
            /// AddVinculacion_VIPPRow attaches it.
            /// </summary>
            public Vinculacion_VIPPRow NewVinculacion_VIPPRow()
            {
                return (Vinculacion_VIPPRow)this.NewRow();
            }

            public void AddVinculacion_VIPPRow(Vinculacion_VIPPRow row)
            {
                // Rows.Add throws ArgumentException if the row already belongs to this or another
                // table, so a row made by NovedadesDataTable cannot be added here.
                this.Rows.Add(row);
            }

            /// <summary>
            /// Clone and Copy call CreateInstance, so the copy is again a
            /// Vinculacion_VIPPDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new Vinculacion_VIPPDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Vinculacion_VIPPRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(Vinculacion_VIPPRow);
            }
        }

        public partial class Vinculacion_VIPPRow : DataRow
        {
            private Vinculacion_VIPPDataTable tabla;

            internal Vinculacion_VIPPRow(DataRowBuilder rb) : base(rb)
            {
                // Rows are built only by this table's NewRowFromBuilder, so the cast to the typed
                // table holds.
                this.tabla = (Vinculacion_VIPPDataTable)this.Table;
            }
        }

        [Serializable]
        public partial class NovedadesDataTable : TypedTableBase<NovedadesRow>
        {

            public NovedadesDataTable()
            {
                this.TableName = "Novedades";
            }

            protected NovedadesDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public NovedadesRow this[int index]
            {
                // Throws IndexOutOfRangeException when index is outside 0 to Count - 1.
                get { return (NovedadesRow)this.Rows[index]; }
            }

            public NovedadesRow NewNovedadesRow()
            {
                return (NovedadesRow)this.NewRow();
            }

            public void AddNovedadesRow(NovedadesRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Copies made by Clone or Copy come from here, so they stay NovedadesDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new NovedadesDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NovedadesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(NovedadesRow);
            }
        }

        public partial class NovedadesRow : DataRow
        {
            private NovedadesDataTable tabla;

            internal NovedadesRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (NovedadesDataTable)this.Table;
            }
        }
    }
}

/*
 * Declares a typed DataSet with a single table, VacacionesTomadasDet_TCL, which the constructor
 * creates, adds to Tables and caches for the typed property. The table declares no columns, so its
 * schema comes from whatever fills it. Its factory overrides make every row a
 * VacacionesTomadasDet_TCLRow, which has no typed value accessors.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesTomadasDetDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesTomadasDetDs : DataSet
    {
        private VacacionesTomadasDet_TCLDataTable tablaVacacionesTomadasDet_TCL;

        public VacacionesTomadasDetDs()
        {
            this.DataSetName = "VacacionesTomadasDetDs";
            this.tablaVacacionesTomadasDet_TCL = new VacacionesTomadasDet_TCLDataTable();
            // This is the only table, so Tables[0] is VacacionesTomadasDet_TCL.
            this.Tables.Add(this.tablaVacacionesTomadasDet_TCL);
        }

        public VacacionesTomadasDet_TCLDataTable VacacionesTomadasDet_TCL
        {
            get { return this.tablaVacacionesTomadasDet_TCL; }
        }

        [Serializable]
        public partial class VacacionesTomadasDet_TCLDataTable : TypedTableBase<VacacionesTomadasDet_TCLRow>
        {

            /// <summary>
            /// No columns are added here; until a Fill or Load supplies them, rows from
            /// NewVacacionesTomadasDet_TCLRow carry no values.
            /// </summary>
            public VacacionesTomadasDet_TCLDataTable()
            {
                this.TableName = "VacacionesTomadasDet_TCL";
            }

            protected VacacionesTomadasDet_TCLDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>
            /// Includes rows marked Deleted until AcceptChanges removes them.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public VacacionesTomadasDet_TCLRow this[int index]
            {
                get { return (VacacionesTomadasDet_TCLRow)this.Rows[index]; }
            }

            public VacacionesTomadasDet_TCLRow NewVacacionesTomadasDet_TCLRow()
            {
                return (VacacionesTomadasDet_TCLRow)this.NewRow();
            }

            public void AddVacacionesTomadasDet_TCLRow(VacacionesTomadasDet_TCLRow row)
            {
                // Attaches a detached row made by NewVacacionesTomadasDet_TCLRow; a row already in
                // a table throws.
                this.Rows.Add(row);
            }

            protected override DataTable CreateInstance()
            {
                return new VacacionesTomadasDet_TCLDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row created by the table, including during Fill, becomes the typed row, so
                // the casts in the indexer and in NewVacacionesTomadasDet_TCLRow hold.
                return new VacacionesTomadasDet_TCLRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VacacionesTomadasDet_TCLRow);
            }
        }

        public partial class VacacionesTomadasDet_TCLRow : DataRow
        {
            private VacacionesTomadasDet_TCLDataTable tabla;

            internal VacacionesTomadasDet_TCLRow(DataRowBuilder rb) : base(rb)
            {
                this.tabla = (VacacionesTomadasDet_TCLDataTable)this.Table;
            }
        }
    }
}

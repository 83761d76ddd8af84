/*
 * Builds a DataSet that holds one typed table with two string columns, CodEntidadSalud and
 * LinkAcceso, plus a row class that reads and writes those cells through typed properties. The
 * DataSet constructor adds the table, and the table constructor creates and registers the columns
 * in a fixed order. The table's overrides make every row it creates an
 * EntidadProgramaSalud_TSSRow, which then finds its columns through that table.
 */
using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EntidadProgramaSaludDs de EntidadProgramaSaludBD, en su forma más simple: tablas, columnas y filas tipadas que usan sus llamadores.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EntidadProgramaSaludDs : DataSet
    {
        public EntidadProgramaSaludDs()
        {
            this.DataSetName = "EntidadProgramaSaludDs";
            // No property exposes this table, so callers reach it through Tables by the name set
            // in its constructor, EntidadProgramaSalud_TSS.
            this.Tables.Add(new EntidadProgramaSalud_TSSDataTable());
        }

        [Serializable]
        public partial class EntidadProgramaSalud_TSSDataTable : TypedTableBase<EntidadProgramaSalud_TSSRow>
        {
            private DataColumn columnaCodEntidadSalud;
            private DataColumn columnaLinkAcceso;

            public EntidadProgramaSalud_TSSDataTable()
            {
                this.TableName = "EntidadProgramaSalud_TSS";
                // Adding the columns in this order gives CodEntidadSalud ordinal 0 and LinkAcceso
                // ordinal 1.
                this.columnaCodEntidadSalud = new DataColumn("CodEntidadSalud", typeof(string));
                this.Columns.Add(this.columnaCodEntidadSalud);
                this.columnaLinkAcceso = new DataColumn("LinkAcceso", typeof(string));
                this.Columns.Add(this.columnaLinkAcceso);
            }

            protected EntidadProgramaSalud_TSSDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            public DataColumn CodEntidadSaludColumn
            {
                get { return this.columnaCodEntidadSalud; }
            }

            public DataColumn LinkAccesoColumn
            {
                get { return this.columnaLinkAcceso; }
            }

            protected override DataTable CreateInstance()
            {
                return new EntidadProgramaSalud_TSSDataTable();
            }

            /// <summary>
            /// DataTable calls this whenever it builds a row, so both NewRow and loading produce
            /// the typed row class.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EntidadProgramaSalud_TSSRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(EntidadProgramaSalud_TSSRow);
            }
        }

        public partial class EntidadProgramaSalud_TSSRow : DataRow
        {
            private EntidadProgramaSalud_TSSDataTable tabla;

            internal EntidadProgramaSalud_TSSRow(DataRowBuilder rb) : base(rb)
            {
                // The cast holds because rows are built through this table's NewRowFromBuilder;
                // the cached table supplies the column objects that the properties below pass to
                // the indexer.
                this.tabla = (EntidadProgramaSalud_TSSDataTable)this.Table;
            }

            public string CodEntidadSalud
            {
                // A DBNull cell cannot be cast to string and the read throws, so check
                // IsCodEntidadSaludNull first; LinkAcceso has no such check method.
                get { return (string)this[this.tabla.CodEntidadSaludColumn]; }
                set { this[this.tabla.CodEntidadSaludColumn] = value; }
            }

            public string LinkAcceso
            {
                get { return (string)this[this.tabla.LinkAccesoColumn]; }
                set { this[this.tabla.LinkAccesoColumn] = value; }
            }

            public bool IsCodEntidadSaludNull()
            {
                return this.IsNull(this.tabla.CodEntidadSaludColumn);
            }
        }
    }
}

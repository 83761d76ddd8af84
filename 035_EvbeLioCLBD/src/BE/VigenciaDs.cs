/*
 * Declares a one-table typed DataSet: the Vigencia table stores a decimal CodVigencia and a
 * FechaIni and FechaFin pair in each row. Building the DataSet builds the table and adds it to
 * Tables. The table's row-factory overrides make NewRow results VigenciaRow instances, whose
 * properties access their columns by name.
 */
using System;
using System.Data;

namespace EvbeLio.BE.BD
{
    /// <summary>
    /// DataSet tipado VigenciaDs en su forma mas simple: la tabla Vigencia (vigencias de beneficios), columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VigenciaDs : DataSet
    {
        private VigenciaDataTable tablaVigencia;

        public VigenciaDs()
        {
            this.DataSetName = "VigenciaDs";
            this.tablaVigencia = new VigenciaDataTable();
            this.Tables.Add(this.tablaVigencia);
        }

        public VigenciaDataTable Vigencia
        {
            get { return this.tablaVigencia; }
        }

        [Serializable]
        public partial class VigenciaDataTable : TypedTableBase<VigenciaRow>
        {
            public VigenciaDataTable()
            {
                this.TableName = "Vigencia";
                this.Columns.Add(new DataColumn("CodVigencia", typeof(decimal)));
                this.Columns.Add(new DataColumn("FechaIni", typeof(DateTime)));
                this.Columns.Add(new DataColumn("FechaFin", typeof(DateTime)));
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VigenciaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VigenciaRow);
            }
        }

        public partial class VigenciaRow : DataRow
        {
            internal VigenciaRow(DataRowBuilder rb) : base(rb)
            {
            }

            /// <summary>
            /// VigenciaRow has no IsNull helpers, so before reading a property that may be DBNull a
            /// caller must test with IsNull and the column name, such as IsNull("FechaFin"),
            /// because unboxing DBNull to decimal or DateTime throws InvalidCastException.
            /// </summary>
            public decimal CodVigencia
            {
                get { return (decimal)this["CodVigencia"]; }
                set { this["CodVigencia"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }
        }
    }
}

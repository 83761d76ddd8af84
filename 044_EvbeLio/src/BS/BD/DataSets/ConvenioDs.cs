/*
 * Defines a DataSet with one typed table, Convenio_TBS, of seven columns: two string codes or
 * names, a decimal CodInstitucion, three DateTime dates and the Institucion text. The row class
 * exposes five of them as typed properties. CodConvenio and Institucion have no property and are
 * read through the string indexer. IsFechaFinNull guards FechaFin, the only column with a null
 * check.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ConvenioBD, en su forma más simple: la tabla Convenio_TBS con las columnas que
    /// ConvenioBD.Seleccionar trae y ConvenioUC lee (la última, Institucion, viene de Institucion_TH).
    /// </summary>
    public class ConvenioDs : DataSet
    {
        public ConvenioDs()
        {
            DataSetName = "ConvenioDs";
            Tables.Add(new Convenio_TBSDataTable());
        }

        public class Convenio_TBSDataTable : TypedTableBase<Convenio_TBSRow>
        {
            public Convenio_TBSDataTable() : base()
            {
                TableName = "Convenio_TBS";
                // CodConvenio is typed string in this table, so values assigned to it or loaded
                // into it are kept as text.
                Columns.Add("CodConvenio", typeof(string));
                Columns.Add("Convenio", typeof(string));
                Columns.Add("CodInstitucion", typeof(decimal));
                Columns.Add("FechaConvenio", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("Institucion", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(Convenio_TBSRow);
            }

            /// <summary>
            /// Returning Convenio_TBSRow here is what makes rows from NewRow or from a load
            /// castable to the typed row.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Convenio_TBSRow(builder);
            }
        }

        public class Convenio_TBSRow : DataRow
        {
            internal Convenio_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Convenio
            {
                get { return (string)this["Convenio"]; }
                set { this["Convenio"] = value; }
            }

            public decimal CodInstitucion
            {
                get { return (decimal)this["CodInstitucion"]; }
                set { this["CodInstitucion"] = value; }
            }

            public DateTime FechaConvenio
            {
                get { return (DateTime)this["FechaConvenio"]; }
                set { this["FechaConvenio"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            /// <summary>
            /// The getter throws on DBNull, so call IsFechaFinNull first whenever FechaFin may be
            /// empty.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public bool IsFechaFinNull()
            {
                return IsNull("FechaFin");
            }
        }
    }
}

using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PrepensionBD, en su forma más simple: Prepension_TBS se carga por nombre;
    /// Candidatos es tipada porque PrepensionPrc recorre sus filas (CodEmpleado, Valor del concepto PREPENSION).
    /// </summary>
    public class PrepensionDs : DataSet
    {
        public PrepensionDs()
        {
            DataSetName = "PrepensionDs";
            Tables.Add("Prepension_TBS");
            Tables.Add(new CandidatosDataTable());
        }

        public class CandidatosDataTable : TypedTableBase<CandidatosRow>
        {
            public CandidatosDataTable() : base()
            {
                TableName = "Candidatos";
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("Valor", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(CandidatosRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CandidatosRow(builder);
            }
        }

        public class CandidatosRow : DataRow
        {
            internal CandidatosRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this["Valor"]; }
                set { this["Valor"] = value; }
            }
        }
    }
}

/*
 * Builds a DataSet with one typed table, PrepensionRequisito_TBS, whose rows expose
 * CodPensionRequisito as a decimal property. The constructor adds that table instance. The table's
 * GetRowType and NewRowFromBuilder overrides make it create PrepensionRequisito_TBSRow objects, so
 * its rows can be cast to that type.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PrepensionRequisitoBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen PrepensionUC.
    /// </summary>
    public class PrepensionRequisitoDs : DataSet
    {
        public PrepensionRequisitoDs()
        {
            DataSetName = "PrepensionRequisitoDs";
            Tables.Add(new PrepensionRequisito_TBSDataTable());
        }

        public class PrepensionRequisito_TBSDataTable : TypedTableBase<PrepensionRequisito_TBSRow>
        {
            public PrepensionRequisito_TBSDataTable() : base()
            {
                TableName = "PrepensionRequisito_TBS";
                Columns.Add("CodPensionRequisito", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(PrepensionRequisito_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PrepensionRequisito_TBSRow(builder);
            }
        }

        public class PrepensionRequisito_TBSRow : DataRow
        {
            internal PrepensionRequisito_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodPensionRequisito
            {
                // The getter unboxes straight to decimal, so reading it when the cell holds DBNull
                // throws InvalidCastException instead of returning zero.
                get { return (decimal)this["CodPensionRequisito"]; }
                set { this["CodPensionRequisito"] = value; }
            }
        }
    }
}

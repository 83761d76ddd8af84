/*
 * Defines a DataSet with one typed table, ActividadTipo_TBS, whose two columns hold a decimal
 * group code and a type text. The constructor registers the table, the table declares the columns
 * and makes NewRow hand out ActividadTipo_TBSRow, and the row properties read and write those
 * columns by name.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ActividadTipoBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen ActividadTipoUC.
    /// </summary>
    public class ActividadTipoDs : DataSet
    {
        public ActividadTipoDs()
        {
            DataSetName = "ActividadTipoDs";
            Tables.Add(new ActividadTipo_TBSDataTable());
        }

        /// <summary>
        /// GetRowType and NewRowFromBuilder together make rows from NewRow or from a load instances
        /// of ActividadTipo_TBSRow, so casting the table's rows to that type succeeds.
        /// </summary>
        public class ActividadTipo_TBSDataTable : TypedTableBase<ActividadTipo_TBSRow>
        {
            public ActividadTipo_TBSDataTable() : base()
            {
                TableName = "ActividadTipo_TBS";
                Columns.Add("CodActividadGrupo", typeof(decimal));
                Columns.Add("ActividadTipo", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(ActividadTipo_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ActividadTipo_TBSRow(builder);
            }
        }

        public class ActividadTipo_TBSRow : DataRow
        {
            internal ActividadTipo_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodActividadGrupo
            {
                // The cast throws if the column holds DBNull; this row has no null check for
                // either column.
                get { return (decimal)this["CodActividadGrupo"]; }
                set { this["CodActividadGrupo"] = value; }
            }

            public string ActividadTipo
            {
                get { return (string)this["ActividadTipo"]; }
                set { this["ActividadTipo"] = value; }
            }
        }
    }
}

/*
 * Declares one typed table of plan rows with seven columns and a row class whose properties unbox
 * each cell to its column's type. The columns mix decimal, string, DateTime, int and double, and
 * each getter's cast must match its column's DataType exactly, because it unboxes rather than
 * converts. There are no null-check helpers here, so reading a property whose cell holds DBNull
 * throws InvalidCastException.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PlanBienestarBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen PlanBienestarPrc.
    /// </summary>
    public class PlanBienestarDs : DataSet
    {
        public PlanBienestarDs()
        {
            DataSetName = "PlanBienestarDs";
            // Adding the instance means the table's columns and row type exist before any load
            // fills the DataSet.
            Tables.Add(new PLANBIENESTARG_TBSDataTable());
        }

        public class PLANBIENESTARG_TBSDataTable : TypedTableBase<PLANBIENESTARG_TBSRow>
        {
            public PLANBIENESTARG_TBSDataTable() : base()
            {
                TableName = "PLANBIENESTARG_TBS";
                Columns.Add("CodPlanBienestar", typeof(decimal));
                Columns.Add("Descripcion", typeof(string));
                Columns.Add("FechaInicio", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("Estado", typeof(string));
                // Avance is int and CodNivel is double, unlike the decimal code column. Changing
                // either column's type here means changing the matching property's type and cast
                // too, or the getter throws InvalidCastException.
                Columns.Add("Avance", typeof(int));
                Columns.Add("CodNivel", typeof(double));
            }

            protected override Type GetRowType()
            {
                return typeof(PLANBIENESTARG_TBSRow);
            }

            /// <summary>
            /// Rows made by NewRow or by a load come from this override, so every row in the table
            /// is a PLANBIENESTARG_TBSRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PLANBIENESTARG_TBSRow(builder);
            }
        }

        public class PLANBIENESTARG_TBSRow : DataRow
        {
            internal PLANBIENESTARG_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodPlanBienestar
            {
                get { return (decimal)this["CodPlanBienestar"]; }
                set { this["CodPlanBienestar"] = value; }
            }

            public string Descripcion
            {
                get { return (string)this["Descripcion"]; }
                set { this["Descripcion"] = value; }
            }

            public DateTime FechaInicio
            {
                get { return (DateTime)this["FechaInicio"]; }
                set { this["FechaInicio"] = value; }
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public string Estado
            {
                get { return (string)this["Estado"]; }
                set { this["Estado"] = value; }
            }

            public int Avance
            {
                get { return (int)this["Avance"]; }
                set { this["Avance"] = value; }
            }

            public double CodNivel
            {
                // Reading as double needs the column to stay typed double: a boxed decimal or int
                // cannot be unboxed to double.
                get { return (double)this["CodNivel"]; }
                set { this["CodNivel"] = value; }
            }
        }
    }
}

/*
 * Declares one typed table with six columns and its row class, so rows loaded into or created in
 * the table come out as PlanBienestarPreG_TBSRow objects whose properties unbox each cell to its
 * column's type. RecursosAsignados and Acumulado are held as double, while the two code columns
 * are decimal. No column has a null helper, so a DBNull cell makes its getter throw
 * InvalidCastException.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PresupuestoBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen PlanBienestarPrc.
    /// </summary>
    public class PresupuestoDs : DataSet
    {
        public PresupuestoDs()
        {
            DataSetName = "PresupuestoDs";
            // The table is added as a typed instance, so the name "PlanBienestarPreG_TBS" in this
            // DataSet resolves to a table that already has these columns and this row type.
            Tables.Add(new PlanBienestarPreG_TBSDataTable());
        }

        public class PlanBienestarPreG_TBSDataTable : TypedTableBase<PlanBienestarPreG_TBSRow>
        {
            public PlanBienestarPreG_TBSDataTable() : base()
            {
                TableName = "PlanBienestarPreG_TBS";
                Columns.Add("CodPresupuesto", typeof(decimal));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("NumeroAprobacion", typeof(string));
                Columns.Add("Fecha", typeof(DateTime));
                // Double columns store binary floating-point values, so a sum such as 0.1 + 0.2
                // written here reads back as 0.30000000000000004, not 0.3.
                Columns.Add("RecursosAsignados", typeof(double));
                Columns.Add("Acumulado", typeof(double));
            }

            protected override Type GetRowType()
            {
                return typeof(PlanBienestarPreG_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row the table creates through NewRow or a load comes from this override,
                // so every row is the typed row.
                return new PlanBienestarPreG_TBSRow(builder);
            }
        }

        public class PlanBienestarPreG_TBSRow : DataRow
        {
            internal PlanBienestarPreG_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodPresupuesto
            {
                get { return (decimal)this["CodPresupuesto"]; }
                set { this["CodPresupuesto"] = value; }
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this["CodActoAdministrativo"]; }
                set { this["CodActoAdministrativo"] = value; }
            }

            public string NumeroAprobacion
            {
                get { return (string)this["NumeroAprobacion"]; }
                set { this["NumeroAprobacion"] = value; }
            }

            public DateTime Fecha
            {
                get { return (DateTime)this["Fecha"]; }
                set { this["Fecha"] = value; }
            }

            public double RecursosAsignados
            {
                get { return (double)this["RecursosAsignados"]; }
                set { this["RecursosAsignados"] = value; }
            }

            public double Acumulado
            {
                // The row class derives nothing, so Acumulado holds exactly what was written into
                // the cell.
                get { return (double)this["Acumulado"]; }
                set { this["Acumulado"] = value; }
            }
        }
    }
}

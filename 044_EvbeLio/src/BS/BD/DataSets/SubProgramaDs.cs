/*
 * Declares one typed table of subprogram rows with fourteen columns and a row class whose
 * properties unbox each cell by column name. The table's overrides make every row it builds a
 * SubPrograma_TBSRow, so casting its rows to that class succeeds. Seven columns have IsXNull
 * helpers: CalificacionInstitucion, CodIcfes, CostoEmpleado, Costo, Cupo, Lugar and Obs. The other
 * seven have none, and a DBNull in any column makes its getter throw InvalidCastException.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de SubProgramaBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen SubProgramaUC.
    /// </summary>
    public class SubProgramaDs : DataSet
    {
        public SubProgramaDs()
        {
            DataSetName = "SubProgramaDs";
            // Adding the instance gives "SubPrograma_TBS" its columns and row type before anything
            // is loaded into the DataSet.
            Tables.Add(new SubPrograma_TBSDataTable());
        }

        public class SubPrograma_TBSDataTable : TypedTableBase<SubPrograma_TBSRow>
        {
            public SubPrograma_TBSDataTable() : base()
            {
                TableName = "SubPrograma_TBS";
                // Columns are added in this order, so CalificacionInstitucion has ordinal 0,
                // FechaFin 7, FechaIni 8 and SubPrograma 13.
                Columns.Add("CalificacionInstitucion", typeof(decimal));
                Columns.Add("CodCiudad", typeof(decimal));
                Columns.Add("CodEstado", typeof(decimal));
                Columns.Add("CodIcfes", typeof(decimal));
                // Costo and CostoEmpleado are separate decimal columns. The row class keeps no
                // link between them, so neither is computed from the other.
                Columns.Add("Costo", typeof(decimal));
                Columns.Add("CostoEmpleado", typeof(decimal));
                Columns.Add("Cupo", typeof(decimal));
                // Nothing in the table or row checks that FechaIni comes before FechaFin; any pair
                // of dates is accepted.
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("Lugar", typeof(string));
                Columns.Add("Nivel", typeof(decimal));
                Columns.Add("Obs", typeof(string));
                Columns.Add("Publicar", typeof(string));
                Columns.Add("SubPrograma", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(SubPrograma_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Both NewRow and table loads go through this override, which is what makes every
                // row here a SubPrograma_TBSRow.
                return new SubPrograma_TBSRow(builder);
            }
        }

        public class SubPrograma_TBSRow : DataRow
        {
            internal SubPrograma_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CalificacionInstitucion
            {
                get { return (decimal)this["CalificacionInstitucion"]; }
                set { this["CalificacionInstitucion"] = value; }
            }

            public decimal CodCiudad
            {
                get { return (decimal)this["CodCiudad"]; }
                set { this["CodCiudad"] = value; }
            }

            public decimal CodEstado
            {
                get { return (decimal)this["CodEstado"]; }
                set { this["CodEstado"] = value; }
            }

            public decimal CodIcfes
            {
                get { return (decimal)this["CodIcfes"]; }
                set { this["CodIcfes"] = value; }
            }

            public decimal Costo
            {
                // Unboxes to decimal; on a DBNull cell it throws, so test IsCostoNull before
                // reading.
                get { return (decimal)this["Costo"]; }
                set { this["Costo"] = value; }
            }

            public decimal CostoEmpleado
            {
                get { return (decimal)this["CostoEmpleado"]; }
                set { this["CostoEmpleado"] = value; }
            }

            public decimal Cupo
            {
                get { return (decimal)this["Cupo"]; }
                set { this["Cupo"] = value; }
            }

            public DateTime FechaFin
            {
                // FechaFin and FechaIni have no null helpers, so reading either date on a row
                // where it is missing throws InvalidCastException.
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public string Lugar
            {
                // Even though Lugar is a string column, a DBNull cell still fails the cast and
                // throws; IsLugarNull is the guard.
                get { return (string)this["Lugar"]; }
                set { this["Lugar"] = value; }
            }

            public decimal Nivel
            {
                get { return (decimal)this["Nivel"]; }
                set { this["Nivel"] = value; }
            }

            public string Obs
            {
                get { return (string)this["Obs"]; }
                set { this["Obs"] = value; }
            }

            public string Publicar
            {
                // Publicar is a plain string with no null helper and no check on its value.
                get { return (string)this["Publicar"]; }
                set { this["Publicar"] = value; }
            }

            public string SubPrograma
            {
                get { return (string)this["SubPrograma"]; }
                set { this["SubPrograma"] = value; }
            }

            /// <summary>
            /// Returns true when the cell holds DBNull. For a row loaded with 4.5 it returns false,
            /// and CalificacionInstitucion reads 4.5m.
            /// </summary>
            public bool IsCalificacionInstitucionNull()
            {
                return IsNull("CalificacionInstitucion");
            }

            public bool IsCodIcfesNull()
            {
                return IsNull("CodIcfes");
            }

            public bool IsCostoEmpleadoNull()
            {
                return IsNull("CostoEmpleado");
            }

            public bool IsCostoNull()
            {
                return IsNull("Costo");
            }

            /// <summary>
            /// A DBNull Cupo is different from a Cupo of 0: this returns true only for the first
            /// case, while a cell holding 0 reads back as 0m.
            /// </summary>
            public bool IsCupoNull()
            {
                return IsNull("Cupo");
            }

            public bool IsLugarNull()
            {
                return IsNull("Lugar");
            }

            /// <summary>
            /// Obs is the last of the seven guarded columns; CodCiudad, CodEstado, FechaFin,
            /// FechaIni, Nivel, Publicar and SubPrograma have no such check.
            /// </summary>
            public bool IsObsNull()
            {
                return IsNull("Obs");
            }
        }
    }
}

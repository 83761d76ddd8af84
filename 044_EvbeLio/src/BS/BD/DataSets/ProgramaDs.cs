/*
 * Declares one typed table of program rows with twelve columns, built in the constructor, and the
 * row class through which the table's rows expose each cell as a typed property. Rows are created
 * through the table's NewRowFromBuilder override, which is what lets a cast of any of its rows to
 * Programa_TBSRow succeed. Properties unbox cells by column name without null checks. Only
 * CodIcfes and CodResponsable have helpers that can test for DBNull before reading; a DBNull cell
 * in any other column throws InvalidCastException on read.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ProgramaBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen ProgramaUC y ProgramaFltUC.
    /// </summary>
    public class ProgramaDs : DataSet
    {
        public ProgramaDs()
        {
            DataSetName = "ProgramaDs";
            // Adding the instance rather than a name gives "Programa_TBS" these columns before any
            // load. A DataAdapter Fill matches source columns to them by name, so the names here
            // must agree with the query's.
            Tables.Add(new Programa_TBSDataTable());
        }

        public class Programa_TBSDataTable : TypedTableBase<Programa_TBSRow>
        {
            public Programa_TBSDataTable() : base()
            {
                TableName = "Programa_TBS";
                // The order of the calls below sets each column's ordinal: Acreditado is 0 and
                // Programa is 11. This matters to any code that reads cells by index.
                Columns.Add("Acreditado", typeof(string));
                // Acreditado, ActualizaHojaVida and Estado are plain strings; the row class places
                // no restriction on their values.
                Columns.Add("ActualizaHojaVida", typeof(string));
                Columns.Add("CodAreaConocimiento", typeof(decimal));
                Columns.Add("CodIcfes", typeof(decimal));
                Columns.Add("CodInstitucion", typeof(decimal));
                Columns.Add("CodMedidaTiempo", typeof(decimal));
                Columns.Add("CodModalidadAcademica", typeof(decimal));
                Columns.Add("CodResponsable", typeof(decimal));
                Columns.Add("Estado", typeof(string));
                Columns.Add("Intensidad", typeof(decimal));
                Columns.Add("NumeroNiveles", typeof(decimal));
                Columns.Add("Programa", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(Programa_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // NewRow and table loads create rows through this override, so all of them are
                // Programa_TBSRow instances.
                return new Programa_TBSRow(builder);
            }
        }

        public class Programa_TBSRow : DataRow
        {
            internal Programa_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Acreditado
            {
                get { return (string)this["Acreditado"]; }
                set { this["Acreditado"] = value; }
            }

            public string ActualizaHojaVida
            {
                get { return (string)this["ActualizaHojaVida"]; }
                set { this["ActualizaHojaVida"] = value; }
            }

            public decimal CodAreaConocimiento
            {
                get { return (decimal)this["CodAreaConocimiento"]; }
                set { this["CodAreaConocimiento"] = value; }
            }

            public decimal CodIcfes
            {
                // Throws InvalidCastException when the cell is DBNull; test IsCodIcfesNull first.
                get { return (decimal)this["CodIcfes"]; }
                set { this["CodIcfes"] = value; }
            }

            public decimal CodInstitucion
            {
                get { return (decimal)this["CodInstitucion"]; }
                set { this["CodInstitucion"] = value; }
            }

            public decimal CodMedidaTiempo
            {
                get { return (decimal)this["CodMedidaTiempo"]; }
                set { this["CodMedidaTiempo"] = value; }
            }

            public decimal CodModalidadAcademica
            {
                get { return (decimal)this["CodModalidadAcademica"]; }
                set { this["CodModalidadAcademica"] = value; }
            }

            public decimal CodResponsable
            {
                // Same cast rule: on a row without a responsable code this throws, so check
                // IsCodResponsableNull before reading.
                get { return (decimal)this["CodResponsable"]; }
                set { this["CodResponsable"] = value; }
            }

            public string Estado
            {
                get { return (string)this["Estado"]; }
                set { this["Estado"] = value; }
            }

            public decimal Intensidad
            {
                get { return (decimal)this["Intensidad"]; }
                set { this["Intensidad"] = value; }
            }

            public decimal NumeroNiveles
            {
                get { return (decimal)this["NumeroNiveles"]; }
                set { this["NumeroNiveles"] = value; }
            }

            public string Programa
            {
                get { return (string)this["Programa"]; }
                set { this["Programa"] = value; }
            }

            /// <summary>
            /// Returns true for a row whose CodIcfes cell was never set or was loaded as null; a
            /// row loaded with 1234 returns false and CodIcfes reads 1234m.
            /// </summary>
            public bool IsCodIcfesNull()
            {
                return IsNull("CodIcfes");
            }

            /// <summary>
            /// Apart from IsCodIcfesNull, this is the only null check the row offers; the other ten
            /// columns are read without any guard.
            /// </summary>
            public bool IsCodResponsableNull()
            {
                return IsNull("CodResponsable");
            }
        }
    }
}

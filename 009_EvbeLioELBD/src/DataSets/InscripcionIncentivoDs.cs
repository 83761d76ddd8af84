/*
 * Holds incentive applications in the typed table INSCRIBIRINCENTIVO_TBS. The constructor sets
 * only the table name, so the columns come from whatever fills it. The row's read-only properties
 * use Convert instead of casts, so a column's stored type may differ as long as it converts.
 */
using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de las postulaciones a incentivos, en su forma más simple: la tabla tipada
    /// INSCRIBIRINCENTIVO_TBS (InscripcionEquipoDs la lleva, InscripcionIncentivoBD.Seleccionar la llena).
    /// Las propiedades de la fila leen las columnas de esa consulta.
    /// </summary>
    public class InscripcionIncentivoDs : DataSet
    {
        public InscripcionIncentivoDs()
        {
            DataSetName = "InscripcionIncentivoDs";
            Tables.Add(new InscribirIncentivo_TBSDataTable());
        }

        public class InscribirIncentivo_TBSDataTable : TypedTableBase<InscribirIncentivo_TBSRow>
        {
            public InscribirIncentivo_TBSDataTable()
            {
                // No columns are added here. Reading a property before a column of that name
                // exists throws ArgumentException from the row indexer.
                TableName = "INSCRIBIRINCENTIVO_TBS";
            }

            protected override Type GetRowType()
            {
                return typeof(InscribirIncentivo_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InscribirIncentivo_TBSRow(builder);
            }
        }

        public class InscribirIncentivo_TBSRow : DataRow
        {
            internal InscribirIncentivo_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodIncentivo
            {
                // Convert.ToDecimal throws InvalidCastException on DBNull but accepts any
                // convertible value; for example, a stored int 7 returns 7m.
                get { return Convert.ToDecimal(this["CodIncentivo"]); }
            }

            public decimal CodPrograma
            {
                get { return Convert.ToDecimal(this["CodPrograma"]); }
            }

            public decimal CodDefIncentivo
            {
                // This property name differs from its column, which is CodDefinirIncentivo.
                // CodServPostulado, CargoPostulado and DepPostulado likewise read differently
                // named columns.
                get { return Convert.ToDecimal(this["CodDefinirIncentivo"]); }
            }

            public DateTime FechaPostulacion
            {
                get { return Convert.ToDateTime(this["FechaPostulacion"]); }
            }

            public string Categoria
            {
                // Convert.ToString turns DBNull into an empty string, so a null Categoria reads as
                // "" rather than throwing.
                get { return Convert.ToString(this["Categoria"]); }
            }

            public decimal CodServPostulado
            {
                get { return Convert.ToDecimal(this["CodServidorPostulado"]); }
            }

            /// <summary>
            /// Returns the cargo code column as text, not a cargo description.
            /// </summary>
            public string CargoPostulado
            {
                get { return Convert.ToString(this["CodCargoPostulado"]); }
            }

            public string DepPostulado
            {
                get { return Convert.ToString(this["CodDependenciaPostulado"]); }
            }
        }
    }
}

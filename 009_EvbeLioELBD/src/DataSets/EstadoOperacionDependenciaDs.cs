/*
 * Groups four tables: Boletin and BoletinDet are plain tables with no columns, while
 * BoletinDependencia and Dependencia have typed schemas and row factories. Only DependenciaRow
 * exposes properties. Its CodAlterno may be null and so comes with an IsNull check and a clearer
 * exception.
 */
using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de EstadoOperacionDependenciaBD, en su forma más simple: las tablas Boletin,
    /// BoletinDet, BoletinDependencia y Dependencia, con filas tipadas donde las leen sus llamadores.
    /// </summary>
    public class EstadoOperacionDependenciaDs : DataSet
    {
        public EstadoOperacionDependenciaDs()
        {
            DataSetName = "EstadoOperacionDependenciaDs";
            // These two tables start with no columns, so they have only the schema that whatever
            // fills them provides.
            Tables.Add(new DataTable("Boletin"));
            Tables.Add(new DataTable("BoletinDet"));
            Tables.Add(new BoletinDependenciaDataTable());
            Tables.Add(new DependenciaDataTable());
        }

        /// <summary>
        /// Rows of this table are typed, but BoletinDependenciaRow defines no properties, so its
        /// two columns are read by name.
        /// </summary>
        public class BoletinDependenciaDataTable : TypedTableBase<BoletinDependenciaRow>
        {
            public BoletinDependenciaDataTable()
            {
                TableName = "BoletinDependencia";
                Columns.Add("CodBoletinDependencia", typeof(string));
                Columns.Add("BoletinDependencia", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(BoletinDependenciaRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new BoletinDependenciaRow(builder);
            }
        }

        public class BoletinDependenciaRow : DataRow
        {
            internal BoletinDependenciaRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class DependenciaDataTable : TypedTableBase<DependenciaRow>
        {
            public DependenciaDataTable()
            {
                TableName = "Dependencia";
                Columns.Add("CodDependencia", typeof(string));
                Columns.Add("Dependencia", typeof(string));
                Columns.Add("Opciones", typeof(decimal));
                Columns.Add("CodAlterno", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(DependenciaRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DependenciaRow(builder);
            }
        }

        public class DependenciaRow : DataRow
        {
            internal DependenciaRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// CodDependencia, Dependencia and Opciones cast directly and throw
            /// InvalidCastException if the value is DBNull.
            /// </summary>
            public string CodDependencia
            {
                get { return (string)this["CodDependencia"]; }
                set { this["CodDependencia"] = value; }
            }

            public string Dependencia
            {
                get { return (string)this["Dependencia"]; }
                set { this["Dependencia"] = value; }
            }

            public decimal Opciones
            {
                get { return (decimal)this["Opciones"]; }
                set { this["Opciones"] = value; }
            }

            public string CodAlterno
            {
                get
                {
                    // A DBNull value fails the cast, and the failure is rethrown as
                    // StrongTypingException naming the column and table. Check IsCodAlternoNull
                    // before reading.
                    try { return (string)this["CodAlterno"]; }
                    catch (InvalidCastException e) { throw new StrongTypingException("El valor de la columna 'CodAlterno' de la tabla 'Dependencia' es DBNull.", e); }
                }
                set { this["CodAlterno"] = value; }
            }

            public bool IsCodAlternoNull()
            {
                return IsNull("CodAlterno");
            }
        }
    }
}

/*
 * Holds three tables: the reports in ReporteEL, the reports enabled for the employee in
 * ReporteHabilitado, and query text split into select, from and where parts in Consulta. ReporteEL
 * and Consulta are typed tables with row factories. ReporteHabilitado is a DataTable subclass
 * whose add helper returns plain rows. The two accessors find their table by name and cast it to
 * its type.
 */
using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de SolicitarReporteBD, en su forma más simple: los reportes de EL (ReporteEL),
    /// los habilitados para el empleado (ReporteHabilitado) y la consulta que los habilita (Consulta).
    /// </summary>
    public class SolicitarReporteDs : DataSet
    {
        public SolicitarReporteDs()
        {
            DataSetName = "SolicitarReporteDs";
            Tables.Add(new ReporteELDataTable());
            Tables.Add(new ReporteHabilitadoDataTable());
            Tables.Add(new ConsultaDataTable());
        }

        public ReporteHabilitadoDataTable ReporteHabilitado
        {
            // The cast works because the constructor added this type under this name. If the table
            // is removed the lookup returns null and so does the property. ReporteEL has no
            // accessor, so it is reached through Tables.
            get { return (ReporteHabilitadoDataTable)Tables["ReporteHabilitado"]; }
        }

        public ConsultaDataTable Consulta
        {
            get { return (ConsultaDataTable)Tables["Consulta"]; }
        }

        public class ReporteELDataTable : TypedTableBase<ReporteELRow>
        {
            public ReporteELDataTable()
            {
                TableName = "ReporteEL";
                Columns.Add("CodReporte", typeof(decimal));
                Columns.Add("Reporte", typeof(string));
                // CodConsultaHabilita is text while CodReporte is decimal, so the two codes are
                // compared as different types.
                Columns.Add("CodConsultaHabilita", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(ReporteELRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ReporteELRow(builder);
            }
        }

        public class ReporteELRow : DataRow
        {
            internal ReporteELRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These getters cast directly and throw InvalidCastException on DBNull. There are no
            /// IsNull helpers, so callers check IsNull with the column name first.
            /// </summary>
            public decimal CodReporte
            {
                get { return (decimal)this["CodReporte"]; }
                set { this["CodReporte"] = value; }
            }

            public string Reporte
            {
                get { return (string)this["Reporte"]; }
                set { this["Reporte"] = value; }
            }

            public string CodConsultaHabilita
            {
                get { return (string)this["CodConsultaHabilita"]; }
                set { this["CodConsultaHabilita"] = value; }
            }
        }

        /// <summary>
        /// With no row-factory override, this table's rows are plain DataRow objects read by column
        /// name.
        /// </summary>
        public class ReporteHabilitadoDataTable : DataTable
        {
            public ReporteHabilitadoDataTable() : base("ReporteHabilitado")
            {
                Columns.Add("CodReporte", typeof(decimal));
                Columns.Add("Reporte", typeof(string));
            }

            public DataRow AddReporteHabilitadoRow(decimal CodReporte, string Reporte)
            {
                // Rows.Add fills columns by position and returns the new row, already in the
                // table. For example, AddReporteHabilitadoRow(3, "Nómina") gives CodReporte 3 and
                // Reporte "Nómina".
                return Rows.Add(CodReporte, Reporte);
            }
        }

        public class ConsultaDataTable : TypedTableBase<ConsultaRow>
        {
            public ConsultaDataTable()
            {
                TableName = "Consulta";
                Columns.Add("TextoSelect", typeof(string));
                Columns.Add("TextoFrom", typeof(string));
                Columns.Add("TextoWhere", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(ConsultaRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConsultaRow(builder);
            }
        }

        public class ConsultaRow : DataRow
        {
            internal ConsultaRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// A query part stored as DBNull throws InvalidCastException when read.
            /// </summary>
            public string TextoSelect
            {
                get { return (string)this["TextoSelect"]; }
                set { this["TextoSelect"] = value; }
            }

            public string TextoFrom
            {
                get { return (string)this["TextoFrom"]; }
                set { this["TextoFrom"] = value; }
            }

            public string TextoWhere
            {
                get { return (string)this["TextoWhere"]; }
                set { this["TextoWhere"] = value; }
            }
        }
    }
}

/*
 * Holds an employee's contact details and payroll-loan authorization in the single typed table
 * DatosLibranza. The table's factory overrides make its rows DatosLibranzaRow, and its indexer
 * returns them already cast. The row exposes the three string columns with IsNull checks that
 * callers use before reading.
 */
using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de DatosLibranzaBD, en su forma más simple: la tabla DatosLibranza con las
    /// columnas que lee su consulta de Empleado_TPP, y su fila tipada.
    /// </summary>
    public class DatosLibranzaDs : DataSet
    {
        public DatosLibranzaDs()
        {
            DataSetName = "DatosLibranzaDs";
            Tables.Add(new DatosLibranzaDataTable());
        }

        public class DatosLibranzaDataTable : DataTable
        {
            public DatosLibranzaDataTable() : base("DatosLibranza")
            {
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("Email", typeof(string));
                Columns.Add("Movil", typeof(string));
                Columns.Add("HabilitadoParaLibranza", typeof(string));
                Columns.Add("FechaAutorizacionLibranza", typeof(DateTime));
            }

            /// <summary>
            /// Returns the row at a position as the typed row. An index out of range throws from
            /// the Rows collection.
            /// </summary>
            public DatosLibranzaRow this[int index]
            {
                get { return (DatosLibranzaRow)Rows[index]; }
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DatosLibranzaRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DatosLibranzaRow);
            }
        }

        /// <summary>
        /// Only Email, Movil and HabilitadoParaLibranza have properties. CodEmpleado and
        /// FechaAutorizacionLibranza are read through the row's column-name indexer.
        /// </summary>
        public class DatosLibranzaRow : DataRow
        {
            internal DatosLibranzaRow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// These getters cast directly and throw InvalidCastException on DBNull, so call the
            /// matching IsNull method first.
            /// </summary>
            public string Email
            {
                get { return (string)this["Email"]; }
                set { this["Email"] = value; }
            }

            public string Movil
            {
                get { return (string)this["Movil"]; }
                set { this["Movil"] = value; }
            }

            public string HabilitadoParaLibranza
            {
                get { return (string)this["HabilitadoParaLibranza"]; }
                set { this["HabilitadoParaLibranza"] = value; }
            }

            public bool IsEmailNull() { return IsNull("Email"); }

            public bool IsMovilNull() { return IsNull("Movil"); }

            public bool IsHabilitadoParaLibranzaNull() { return IsNull("HabilitadoParaLibranza"); }
        }
    }
}

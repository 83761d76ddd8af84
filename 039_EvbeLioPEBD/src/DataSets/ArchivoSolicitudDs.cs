/*
 * Typed DataSet with a single table, ArchivoSolicitud_TPE. The table's row-type overrides make
 * each row it creates an ArchivoSolicitud_TPERow, and its public GetEnumerator lets foreach hand
 * back those typed rows directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de ArchivoSolicitudBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class ArchivoSolicitudDs : DataSet
    {
        public ArchivoSolicitudDs()
        {
            DataSetName = "ArchivoSolicitudDs";
            Tables.Add(new ArchivoSolicitud_TPEDataTable());
        }

        public class ArchivoSolicitud_TPEDataTable : DataTable
        {
            /// <summary>
            /// No columns are declared here, so the row properties only work after the loader adds
            /// CodArchivoSolicitud, CodPrestacionEconomica and ArchivoSolicitud; indexing a missing
            /// column by name throws.
            /// </summary>
            public ArchivoSolicitud_TPEDataTable() : base("ArchivoSolicitud_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(ArchivoSolicitud_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ArchivoSolicitud_TPERow(builder);
            }

            public IEnumerator<ArchivoSolicitud_TPERow> GetEnumerator()
            {
                return Rows.Cast<ArchivoSolicitud_TPERow>().GetEnumerator();
            }
        }

        public class ArchivoSolicitud_TPERow : DataRow
        {
            internal ArchivoSolicitud_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The decimal casts throw InvalidCastException on DBNull, while ArchivoSolicitud
            /// returns null through as.
            /// </summary>
            public decimal CodArchivoSolicitud { get { return (decimal)this["CodArchivoSolicitud"]; } }
            public decimal CodPrestacionEconomica { get { return (decimal)this["CodPrestacionEconomica"]; } }
            public string ArchivoSolicitud { get { return this["ArchivoSolicitud"] as string; } }
        }
    }
}

/*
 * Defines a DataSet with four named tables, of which only TiempoServicio_TPE has a fixed schema
 * and typed property access. The constructor creates and registers each table. Each table
 * overrides GetRowType and NewRowFromBuilder, so every row it creates, whether through NewRow or
 * while being loaded, is its own nested row class. Callers find a table by name and cast its rows
 * to that class. The three tables without columns take their schema from whatever fills them.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de TiempoServicioBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class TiempoServicioDs : DataSet
    {
        public TiempoServicioDs()
        {
            DataSetName = "TiempoServicioDs";
            // Each table is added once, under the name passed to its constructor, and callers use
            // that name to find it; adding a second table with a name already present throws
            // DuplicateNameException.
            Tables.Add(new TiempoServicio_TPEDataTable());
            Tables.Add(new FechasVinculacionDetDataTable());
            Tables.Add(new TiempoServicioVinculacion_TPEDataTable());
            Tables.Add(new VinculacionesDataTable());
        }

        public class TiempoServicio_TPEDataTable : DataTable
        {
            public TiempoServicio_TPEDataTable() : base("TiempoServicio_TPE")
            {
                // These columns keep the default AllowDBNull of true, so any of them can hold
                // DBNull after a load. The typed getters cast directly and throw
                // InvalidCastException on DBNull, so call the matching Is...Null helper before
                // reading a column that may be empty.
                Columns.Add("AjusteDias", typeof(decimal));
                Columns.Add("CodPrestacionEconomica", typeof(decimal));
                Columns.Add("FechaCorte", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("FechaIni", typeof(DateTime));
                Columns.Add("Observaciones", typeof(string));
                Columns.Add("TiempoAusencias", typeof(decimal));
                Columns.Add("TiempoServicio", typeof(decimal));
                Columns.Add("TiempoTotal", typeof(decimal));
                Columns.Add("TotalSemanas", typeof(decimal));
            }

            /// <summary>
            /// DataTable builds row arrays with this element type, so row arrays from this table
            /// can be cast to TiempoServicio_TPERow[].
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TiempoServicio_TPERow);
            }

            /// <summary>
            /// NewRow and loading both call this method, and returning the typed row here is what
            /// lets callers cast this table's rows to TiempoServicio_TPERow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TiempoServicio_TPERow(builder);
            }
        }

        public class TiempoServicio_TPERow : DataRow
        {
            /// <summary>
            /// Being internal, a row comes only from its table's builder, which ties it to that
            /// table's columns.
            /// </summary>
            internal TiempoServicio_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal AjusteDias
            {
                // Example: with AjusteDias stored as 3 this returns 3m; with DBNull stored the
                // cast throws, which IsAjusteDiasNull lets callers avoid.
                get { return (decimal)this["AjusteDias"]; }
                set { this["AjusteDias"] = value; }
            }

            public bool IsAjusteDiasNull()
            {
                return IsNull("AjusteDias");
            }

            public decimal CodPrestacionEconomica
            {
                get { return (decimal)this["CodPrestacionEconomica"]; }
                set { this["CodPrestacionEconomica"] = value; }
            }

            public DateTime FechaCorte
            {
                get { return (DateTime)this["FechaCorte"]; }
                set { this["FechaCorte"] = value; }
            }

            public bool IsFechaCorteNull()
            {
                return IsNull("FechaCorte");
            }

            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public DateTime FechaIni
            {
                get { return (DateTime)this["FechaIni"]; }
                set { this["FechaIni"] = value; }
            }

            public string Observaciones
            {
                get { return (string)this["Observaciones"]; }
                set { this["Observaciones"] = value; }
            }

            public bool IsObservacionesNull()
            {
                return IsNull("Observaciones");
            }

            public decimal TiempoAusencias
            {
                get { return (decimal)this["TiempoAusencias"]; }
                set { this["TiempoAusencias"] = value; }
            }

            public decimal TiempoServicio
            {
                get { return (decimal)this["TiempoServicio"]; }
                set { this["TiempoServicio"] = value; }
            }

            public decimal TiempoTotal
            {
                get { return (decimal)this["TiempoTotal"]; }
                set { this["TiempoTotal"] = value; }
            }

            public decimal TotalSemanas
            {
                get { return (decimal)this["TotalSemanas"]; }
                set { this["TotalSemanas"] = value; }
            }
        }

        /// <summary>
        /// This table declares no columns and its row class exposes no properties, so after it is
        /// filled its fields are read by name through the DataRow indexer.
        /// </summary>
        public class FechasVinculacionDetDataTable : DataTable
        {
            public FechasVinculacionDetDataTable() : base("FechasVinculacionDet")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(FechasVinculacionDetRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FechasVinculacionDetRow(builder);
            }
        }

        public class FechasVinculacionDetRow : DataRow
        {
            internal FechasVinculacionDetRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// This table follows the same pattern as FechasVinculacionDetDataTable: only its name and
        /// row class are fixed, and whatever fills it supplies the schema.
        /// </summary>
        public class TiempoServicioVinculacion_TPEDataTable : DataTable
        {
            public TiempoServicioVinculacion_TPEDataTable() : base("TiempoServicioVinculacion_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(TiempoServicioVinculacion_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TiempoServicioVinculacion_TPERow(builder);
            }
        }

        public class TiempoServicioVinculacion_TPERow : DataRow
        {
            internal TiempoServicioVinculacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// Only the table name "Vinculaciones" and the row class bind this table to its callers;
        /// its columns come from the fill.
        /// </summary>
        public class VinculacionesDataTable : DataTable
        {
            public VinculacionesDataTable() : base("Vinculaciones")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(VinculacionesRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VinculacionesRow(builder);
            }
        }

        public class VinculacionesRow : DataRow
        {
            internal VinculacionesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

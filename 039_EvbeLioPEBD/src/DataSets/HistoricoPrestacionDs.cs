/*
 * Stores employment history as one table, HistoricoPrestacion_TPE, with eleven typed columns. They
 * cover employee, company and record codes, entry and exit dates, appointment and possession dates
 * and numbers, and absence and total time. Its row class exposes each column as a read-write
 * property through direct casts and has no null-check methods. Every getter therefore assumes its
 * cell is filled, and callers must use IsNull with the column name for any value that can be
 * absent.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de HistoricoPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class HistoricoPrestacionDs : DataSet
    {
        public HistoricoPrestacionDs()
        {
            DataSetName = "HistoricoPrestacionDs";
            Tables.Add(new HistoricoPrestacion_TPEDataTable());
        }

        public class HistoricoPrestacion_TPEDataTable : DataTable
        {
            public HistoricoPrestacion_TPEDataTable() : base("HistoricoPrestacion_TPE")
            {
                // The column set is fixed here; each property below reads by one of these exact
                // names, so renaming a column means renaming the string in its property too.
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("CodEmpresa", typeof(decimal));
                Columns.Add("CodHistoricoPrestacion", typeof(decimal));
                Columns.Add("FechaIngreso", typeof(DateTime));
                // The typed setter cannot express an empty date, so clearing FechaRetiro means
                // assigning DBNull.Value through the indexer.
                Columns.Add("FechaRetiro", typeof(DateTime));
                Columns.Add("NombramientoFecha", typeof(DateTime));
                Columns.Add("NombramientoNumero", typeof(string));
                Columns.Add("PosesionFecha", typeof(DateTime));
                Columns.Add("PosesionNumero", typeof(string));
                // TiempoAusencias and TiempoTotal are decimal, so fractional amounts survive
                // storage; nothing here computes one from the other.
                Columns.Add("TiempoAusencias", typeof(decimal));
                Columns.Add("TiempoTotal", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                // Tells the DataTable which class its rows are; it must name the same class that
                // NewRowFromBuilder builds.
                return typeof(HistoricoPrestacion_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HistoricoPrestacion_TPERow(builder);
            }
        }

        public class HistoricoPrestacion_TPERow : DataRow
        {
            internal HistoricoPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal CodEmpresa
            {
                get { return (decimal)this["CodEmpresa"]; }
                set { this["CodEmpresa"] = value; }
            }

            public decimal CodHistoricoPrestacion
            {
                get { return (decimal)this["CodHistoricoPrestacion"]; }
                set { this["CodHistoricoPrestacion"] = value; }
            }

            public DateTime FechaIngreso
            {
                // Throws InvalidCastException when the cell holds DBNull, as every getter in this
                // row does.
                get { return (DateTime)this["FechaIngreso"]; }
                set { this["FechaIngreso"] = value; }
            }

            public DateTime FechaRetiro
            {
                get { return (DateTime)this["FechaRetiro"]; }
                set { this["FechaRetiro"] = value; }
            }

            public DateTime NombramientoFecha
            {
                get { return (DateTime)this["NombramientoFecha"]; }
                set { this["NombramientoFecha"] = value; }
            }

            public string NombramientoNumero
            {
                // Stored as string, so a number written as 007 keeps its leading zeros.
                get { return (string)this["NombramientoNumero"]; }
                set { this["NombramientoNumero"] = value; }
            }

            public DateTime PosesionFecha
            {
                get { return (DateTime)this["PosesionFecha"]; }
                set { this["PosesionFecha"] = value; }
            }

            public string PosesionNumero
            {
                get { return (string)this["PosesionNumero"]; }
                set { this["PosesionNumero"] = value; }
            }

            public decimal TiempoAusencias
            {
                get { return (decimal)this["TiempoAusencias"]; }
                set { this["TiempoAusencias"] = value; }
            }

            public decimal TiempoTotal
            {
                get { return (decimal)this["TiempoTotal"]; }
                set { this["TiempoTotal"] = value; }
            }
        }
    }
}

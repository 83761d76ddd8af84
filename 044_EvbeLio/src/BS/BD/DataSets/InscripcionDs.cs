/*
 * Defines a DataSet with one typed table, Inscripcion_TBS, of ten columns: decimal codes and
 * ValorEmpleado, a DateTime FechaInscripcion and several string fields. The constructor adds the
 * table, and the table's overrides make each created row an Inscripcion_TBSRow whose properties
 * read and write columns by name. CodConvenio, Obs and ValorEmpleado have DBNull checks for
 * callers to use before reading.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen los controles de inscripción.
    /// </summary>
    public class InscripcionDs : DataSet
    {
        public InscripcionDs()
        {
            DataSetName = "InscripcionDs";
            Tables.Add(new Inscripcion_TBSDataTable());
        }

        public class Inscripcion_TBSDataTable : TypedTableBase<Inscripcion_TBSRow>
        {
            public Inscripcion_TBSDataTable() : base()
            {
                // The columns are added in alphabetical order. Property access is by name, so this
                // order affects only ordinal access such as ItemArray.
                TableName = "Inscripcion_TBS";
                // CodConvenio is decimal in this table, while ConvenioDs types its CodConvenio as
                // string, so values passed between the two need conversion.
                Columns.Add("CodConvenio", typeof(decimal));
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("CodResultado", typeof(decimal));
                Columns.Add("FechaInscripcion", typeof(DateTime));
                Columns.Add("NombreInscrito", typeof(string));
                Columns.Add("NumDocInscrito", typeof(string));
                Columns.Add("Obs", typeof(string));
                Columns.Add("Relacion", typeof(string));
                Columns.Add("TipoDoc", typeof(string));
                Columns.Add("ValorEmpleado", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(Inscripcion_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new Inscripcion_TBSRow(builder);
            }
        }

        public class Inscripcion_TBSRow : DataRow
        {
            internal Inscripcion_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Every getter unboxes the stored value and throws when the column holds DBNull. Call
            /// IsCodConvenioNull first for rows where this column was left empty.
            /// </summary>
            public decimal CodConvenio
            {
                get { return (decimal)this["CodConvenio"]; }
                set { this["CodConvenio"] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal CodResultado
            {
                get { return (decimal)this["CodResultado"]; }
                set { this["CodResultado"] = value; }
            }

            public DateTime FechaInscripcion
            {
                get { return (DateTime)this["FechaInscripcion"]; }
                set { this["FechaInscripcion"] = value; }
            }

            public string NombreInscrito
            {
                get { return (string)this["NombreInscrito"]; }
                set { this["NombreInscrito"] = value; }
            }

            public string NumDocInscrito
            {
                get { return (string)this["NumDocInscrito"]; }
                set { this["NumDocInscrito"] = value; }
            }

            public string Obs
            {
                get { return (string)this["Obs"]; }
                set { this["Obs"] = value; }
            }

            public string Relacion
            {
                get { return (string)this["Relacion"]; }
                set { this["Relacion"] = value; }
            }

            public string TipoDoc
            {
                get { return (string)this["TipoDoc"]; }
                set { this["TipoDoc"] = value; }
            }

            /// <summary>
            /// ValorEmpleado is decimal and can hold DBNull, so check IsValorEmpleadoNull before
            /// reading it.
            /// </summary>
            public decimal ValorEmpleado
            {
                get { return (decimal)this["ValorEmpleado"]; }
                set { this["ValorEmpleado"] = value; }
            }

            /// <summary>
            /// Each check returns true only for DBNull, so a zero code or an empty Obs string still
            /// counts as present.
            /// </summary>
            public bool IsCodConvenioNull()
            {
                return IsNull("CodConvenio");
            }

            public bool IsObsNull()
            {
                return IsNull("Obs");
            }

            public bool IsValorEmpleadoNull()
            {
                return IsNull("ValorEmpleado");
            }
        }
    }
}

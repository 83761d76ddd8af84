/*
 * Holds two typed tables: Prepension_TBS, with type and state codes, three dates and remarks, and
 * Candidatos, which pairs an employee code with a decimal value. Both tables are created in the
 * constructor, so they exist before anything is loaded, and each table's overrides make the rows
 * it builds its own typed row class. Row properties cast cells directly, so FechaAprobacion and
 * Obs, the only columns with null helpers, must be checked before they are read.
 */
using System;
using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PrepensionBD, en su forma más simple: las tablas que se cargan por nombre;
    /// las tipadas llevan las columnas y filas que leen PrepensionPrc, PrepensionUC y PrepensionFltUC.
    /// </summary>
    public class PrepensionDs : DataSet
    {
        public PrepensionDs()
        {
            DataSetName = "PrepensionDs";
            Tables.Add(new Prepension_TBSDataTable());
            // The order of these Add calls fixes the tables' positions in Tables: Prepension_TBS
            // is at index 0 and Candidatos at index 1, which matters to any code that looks tables
            // up by position.
            Tables.Add(new CandidatosDataTable());
        }

        public class Prepension_TBSDataTable : TypedTableBase<Prepension_TBSRow>
        {
            public Prepension_TBSDataTable() : base()
            {
                TableName = "Prepension_TBS";
                Columns.Add("CodPensionTipo", typeof(decimal));
                Columns.Add("CodPrepensionEstado", typeof(decimal));
                // A new row starts with DBNull in every column, including this one, until a value
                // is assigned; AllowDBNull stays true, which lets the approval date remain empty.
                Columns.Add("FechaAprobacion", typeof(DateTime));
                Columns.Add("FechaEstado", typeof(DateTime));
                Columns.Add("FechaSolicitud", typeof(DateTime));
                Columns.Add("Obs", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(Prepension_TBSRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Every row the table creates comes from this override, which is what makes a cast
                // to Prepension_TBSRow succeed.
                return new Prepension_TBSRow(builder);
            }
        }

        public class Prepension_TBSRow : DataRow
        {
            internal Prepension_TBSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodPensionTipo
            {
                get { return (decimal)this["CodPensionTipo"]; }
                set { this["CodPensionTipo"] = value; }
            }

            public decimal CodPrepensionEstado
            {
                get { return (decimal)this["CodPrepensionEstado"]; }
                set { this["CodPrepensionEstado"] = value; }
            }

            public DateTime FechaAprobacion
            {
                // Throws InvalidCastException on a row whose approval date is DBNull; call
                // IsFechaAprobacionNull first.
                get { return (DateTime)this["FechaAprobacion"]; }
                set { this["FechaAprobacion"] = value; }
            }

            public DateTime FechaEstado
            {
                get { return (DateTime)this["FechaEstado"]; }
                set { this["FechaEstado"] = value; }
            }

            public DateTime FechaSolicitud
            {
                get { return (DateTime)this["FechaSolicitud"]; }
                set { this["FechaSolicitud"] = value; }
            }

            public string Obs
            {
                get { return (string)this["Obs"]; }
                set { this["Obs"] = value; }
            }

            /// <summary>
            /// Returns true for a row with no approval date, for example one with only
            /// FechaSolicitud set, where reading FechaAprobacion would throw.
            /// </summary>
            public bool IsFechaAprobacionNull()
            {
                return IsNull("FechaAprobacion");
            }

            public bool IsObsNull()
            {
                return IsNull("Obs");
            }
        }

        /// <summary>
        /// A separate table with its own row class; no relation or key links its CodEmpleado column
        /// to any other table.
        /// </summary>
        public class CandidatosDataTable : TypedTableBase<CandidatosRow>
        {
            public CandidatosDataTable() : base()
            {
                TableName = "Candidatos";
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("Valor", typeof(decimal));
            }

            protected override Type GetRowType()
            {
                return typeof(CandidatosRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CandidatosRow(builder);
            }
        }

        public class CandidatosRow : DataRow
        {
            internal CandidatosRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Neither Candidatos property has a null helper, so reading either on a row where that
            /// cell is DBNull throws InvalidCastException.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public decimal Valor
            {
                get { return (decimal)this["Valor"]; }
                set { this["Valor"] = value; }
            }
        }
    }
}

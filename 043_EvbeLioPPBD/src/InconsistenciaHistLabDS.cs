/*
 * Defines an in-memory DataSet with two tables. InconsistenciaHistLabFlt is created with only a
 * name and no columns, while InconsistenciaHistLabUc has twelve columns and a typed row class. The
 * class is not partial and exposes no table properties or column fields, so both tables are
 * reached through Tables by name or by position, 0 and 1. The row accessors look each column up by
 * its name string on every access, and each property has an Is…Null check beside it.
 */
using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de InconsistenciaHistLabBD, en su forma más simple: InconsistenciaHistLabFlt (filtro) e InconsistenciaHistLabUc con las columnas que leen sus llamadores.
    /// </summary>
    public class InconsistenciaHistLabDS : DataSet
    {
        public InconsistenciaHistLabDS()
        {
            // Tables are added in this order, so Tables[0] is the Flt table and Tables[1] the Uc
            // table; code that indexes by position depends on it.
            DataSetName = "InconsistenciaHistLabDS";
            Tables.Add(new InconsistenciaHistLabFltDataTable());
            Tables.Add(new InconsistenciaHistLabUcDataTable());
        }

        /// <summary>
        /// Has no columns. A DataAdapter.Fill into it would add the result's columns, because the
        /// default MissingSchemaAction is Add.
        /// </summary>
        public class InconsistenciaHistLabFltDataTable : DataTable
        {
            public InconsistenciaHistLabFltDataTable() : base("InconsistenciaHistLabFlt")
            {
            }
        }

        /// <summary>
        /// Derives from TypedTableBase, so enumerating the table, or using LINQ over it, yields
        /// InconsistenciaHistLabUcRow items.
        /// </summary>
        public class InconsistenciaHistLabUcDataTable : TypedTableBase<InconsistenciaHistLabUcRow>
        {
            public InconsistenciaHistLabUcDataTable() : base()
            {
                // Columns are created by name and type only, with ordinals 0 to 11, and all of
                // them accept DBNull. These names are the strings the row class passes to the
                // indexer, so a name changed in only one place makes access throw
                // ArgumentException.
                TableName = "InconsistenciaHistLabUc";
                Columns.Add("CodTipoInconsistencia", typeof(decimal));
                Columns.Add("Novedad", typeof(string));
                Columns.Add("FechaInicio", typeof(DateTime));
                Columns.Add("FechaFin", typeof(DateTime));
                Columns.Add("CodActoAdmvo", typeof(decimal));
                Columns.Add("FechaActoAdmvo", typeof(DateTime));
                Columns.Add("NumActoAdmvo", typeof(string));
                // CodDependencia is the only Cod… column typed string; the other four are decimal.
                Columns.Add("CodDependencia", typeof(string));
                Columns.Add("CodUbicacionLaboral", typeof(decimal));
                Columns.Add("ObservacionesEmpleado", typeof(string));
                Columns.Add("CodAccionSecretaria", typeof(decimal));
                Columns.Add("ObservacionesSecretaria", typeof(string));
            }

            /// <summary>
            /// Casts the untyped row; an index outside 0..Rows.Count-1 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public InconsistenciaHistLabUcRow this[int index]
            {
                get { return (InconsistenciaHistLabUcRow)Rows[index]; }
            }

            /// <summary>
            /// Names the same row class that NewRowFromBuilder constructs.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(InconsistenciaHistLabUcRow);
            }

            /// <summary>
            /// The base NewRow creates its rows here, which is what keeps the cast in the indexer
            /// valid for rows made by this table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InconsistenciaHistLabUcRow(builder);
            }
        }

        public class InconsistenciaHistLabUcRow : DataRow
        {
            /// <summary>
            /// No table cache: each accessor passes a column name, which DataRow resolves through
            /// Table.Columns on every read or write.
            /// </summary>
            internal InconsistenciaHistLabUcRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The getter throws InvalidCastException when the cell is DBNull, so check
            /// IsCodTipoInconsistenciaNull first. Every property pair below follows this pattern.
            /// </summary>
            public decimal CodTipoInconsistencia
            {
                get { return (decimal)this["CodTipoInconsistencia"]; }
                set { this["CodTipoInconsistencia"] = value; }
            }

            public bool IsCodTipoInconsistenciaNull()
            {
                return IsNull("CodTipoInconsistencia");
            }

            /// <summary>
            /// String getters also throw on DBNull rather than returning null or an empty string.
            /// </summary>
            public string Novedad
            {
                get { return (string)this["Novedad"]; }
                set { this["Novedad"] = value; }
            }

            public bool IsNovedadNull()
            {
                return IsNull("Novedad");
            }

            public DateTime FechaInicio
            {
                get { return (DateTime)this["FechaInicio"]; }
                set { this["FechaInicio"] = value; }
            }

            public bool IsFechaInicioNull()
            {
                return IsNull("FechaInicio");
            }

            /// <summary>
            /// For example, on a row with FechaInicio set and FechaFin never assigned,
            /// IsFechaFinNull returns true and this getter throws.
            /// </summary>
            public DateTime FechaFin
            {
                get { return (DateTime)this["FechaFin"]; }
                set { this["FechaFin"] = value; }
            }

            public bool IsFechaFinNull()
            {
                return IsNull("FechaFin");
            }

            public decimal CodActoAdmvo
            {
                get { return (decimal)this["CodActoAdmvo"]; }
                set { this["CodActoAdmvo"] = value; }
            }

            public bool IsCodActoAdmvoNull()
            {
                return IsNull("CodActoAdmvo");
            }

            public DateTime FechaActoAdmvo
            {
                get { return (DateTime)this["FechaActoAdmvo"]; }
                set { this["FechaActoAdmvo"] = value; }
            }

            public bool IsFechaActoAdmvoNull()
            {
                return IsNull("FechaActoAdmvo");
            }

            public string NumActoAdmvo
            {
                get { return (string)this["NumActoAdmvo"]; }
                set { this["NumActoAdmvo"] = value; }
            }

            public bool IsNumActoAdmvoNull()
            {
                return IsNull("NumActoAdmvo");
            }

            /// <summary>
            /// Returns the text as stored; it is not converted to a number.
            /// </summary>
            public string CodDependencia
            {
                get { return (string)this["CodDependencia"]; }
                set { this["CodDependencia"] = value; }
            }

            public bool IsCodDependenciaNull()
            {
                return IsNull("CodDependencia");
            }

            public decimal CodUbicacionLaboral
            {
                get { return (decimal)this["CodUbicacionLaboral"]; }
                set { this["CodUbicacionLaboral"] = value; }
            }

            public bool IsCodUbicacionLaboralNull()
            {
                return IsNull("CodUbicacionLaboral");
            }

            public string ObservacionesEmpleado
            {
                get { return (string)this["ObservacionesEmpleado"]; }
                set { this["ObservacionesEmpleado"] = value; }
            }

            public bool IsObservacionesEmpleadoNull()
            {
                return IsNull("ObservacionesEmpleado");
            }

            public decimal CodAccionSecretaria
            {
                get { return (decimal)this["CodAccionSecretaria"]; }
                set { this["CodAccionSecretaria"] = value; }
            }

            public bool IsCodAccionSecretariaNull()
            {
                return IsNull("CodAccionSecretaria");
            }

            public string ObservacionesSecretaria
            {
                get { return (string)this["ObservacionesSecretaria"]; }
                set { this["ObservacionesSecretaria"] = value; }
            }

            public bool IsObservacionesSecretariaNull()
            {
                return IsNull("ObservacionesSecretaria");
            }
        }
    }
}

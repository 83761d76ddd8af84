/*
 * Declares a typed DataSet with one table, RespuestaPrestacion_TPE, whose 34 columns are fixed in
 * the table's constructor: 9 decimal, 12 DateTime and 13 string. The table overrides the two
 * DataTable hooks for row creation, so each row it builds is a RespuestaPrestacion_TPERow. That
 * row class reads and writes each column by name through the DataRow indexer, casting to the
 * column's type. Callers reach the table by its name and treat its rows as
 * RespuestaPrestacion_TPERow. Before calling a getter whose column may hold DBNull, they call the
 * matching Is...Null method, because the casts do not accept DBNull.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de RespuestaPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class RespuestaPrestacionDs : DataSet
    {
        /// <summary>
        /// The schema is built at construction, so a new instance already holds the table and its
        /// columns before anything is loaded into it. No primary key or relation is defined, so
        /// Rows.Find cannot be used on this table.
        /// </summary>
        public RespuestaPrestacionDs()
        {
            // DataSetName is the root name the set carries into XML written with WriteXml. It
            // plays no part in looking up tables.
            DataSetName = "RespuestaPrestacionDs";
            // This is the only table in the set, so Tables[0] and
            // Tables["RespuestaPrestacion_TPE"] return the same object.
            Tables.Add(new RespuestaPrestacion_TPEDataTable());
        }

        /// <summary>
        /// The name passed to the base constructor is the key callers use with Tables[...].
        /// Changing that string breaks every lookup by name.
        /// </summary>
        public class RespuestaPrestacion_TPEDataTable : DataTable
        {
            public RespuestaPrestacion_TPEDataTable() : base("RespuestaPrestacion_TPE")
            {
                // These column names are the strings the row properties index by. Renaming one
                // here requires the same change in the matching getter, setter and Is...Null
                // method; otherwise the indexer throws ArgumentException when that member runs. No
                // column sets AllowDBNull to false, so every column accepts DBNull, including
                // those whose property has no null check.
                Columns.Add("ActivarGestionar", typeof(decimal));
                Columns.Add("CodActoAclaratorio", typeof(decimal));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("CodActoRecurso", typeof(decimal));
                Columns.Add("CodActoRevocatoria", typeof(decimal));
                Columns.Add("CodPrestacionEconomica", typeof(decimal));
                Columns.Add("CodResultadoGalbedex", typeof(decimal));
                Columns.Add("CodResultadoSecretaria", typeof(decimal));
                Columns.Add("CodTipoNotificacion", typeof(decimal));
                // Each of the 12 DateTime columns pairs with an Is...Null method on the row. An
                // absent date is therefore detected through that method rather than through a
                // sentinel value.
                Columns.Add("FechaActoAclaratorio", typeof(DateTime));
                Columns.Add("FechaActoAdministrativo", typeof(DateTime));
                Columns.Add("FechaActoRecurso", typeof(DateTime));
                Columns.Add("FechaActoRevocatoria", typeof(DateTime));
                Columns.Add("FechaEfectoFiscal", typeof(DateTime));
                Columns.Add("FechaEnvioOrdenPago", typeof(DateTime));
                Columns.Add("FechaEnvioProyectoActo", typeof(DateTime));
                Columns.Add("FechaNotificacion", typeof(DateTime));
                Columns.Add("FechaOrdenPagoDevuelta", typeof(DateTime));
                Columns.Add("FechaPago", typeof(DateTime));
                Columns.Add("FechaRechazadoSecretaria", typeof(DateTime));
                Columns.Add("FechaRecibidoHojaRevision", typeof(DateTime));
                // The string getters cast to string, which throws on DBNull just as the value-type
                // casts do. An absent text is never returned as null.
                Columns.Add("Motivo", typeof(string));
                Columns.Add("MotivoAclaratoria", typeof(string));
                Columns.Add("MotivoRecurso", typeof(string));
                Columns.Add("MotivoRevocatoria", typeof(string));
                Columns.Add("NumeroActoAclaratorio", typeof(string));
                Columns.Add("NumeroActoAdministrativo", typeof(string));
                Columns.Add("NumeroActoRecurso", typeof(string));
                Columns.Add("NumeroActoRevocatoria", typeof(string));
                Columns.Add("ObservacionActo", typeof(string));
                Columns.Add("ObservacionActoAclaratorio", typeof(string));
                Columns.Add("ObservacionActoRecurso", typeof(string));
                Columns.Add("ObservacionActoRevocatoria", typeof(string));
                Columns.Add("ObservacionGALBEDEX", typeof(string));
            }

            /// <summary>
            /// Tells DataTable which class its rows are. It names the same class that
            /// NewRowFromBuilder returns, so the type the table reports and the objects it holds
            /// agree.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(RespuestaPrestacion_TPERow);
            }

            /// <summary>
            /// The table creates each of its rows through this hook, whether through NewRow or
            /// while loading. That is why a cast from any of its DataRow objects to
            /// RespuestaPrestacion_TPERow succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RespuestaPrestacion_TPERow(builder);
            }
        }

        /// <summary>
        /// Typed view of one row, where each property reads or writes one column by name and casts
        /// the stored object. Reading a column that holds DBNull throws InvalidCastException
        /// instead of returning a default.
        /// </summary>
        public class RespuestaPrestacion_TPERow : DataRow
        {
            /// <summary>
            /// The constructor is internal and needs a DataRowBuilder, which the table supplies.
            /// Rows are therefore obtained from the table's NewRow, not built with new.
            /// </summary>
            internal RespuestaPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// ActivarGestionar has no Is...Null helper. A caller that cannot be sure the column is
            /// set has to test IsNull("ActivarGestionar") itself before reading, or the cast
            /// throws.
            /// </summary>
            public decimal ActivarGestionar
            {
                get { return (decimal)this["ActivarGestionar"]; }
                // Setting a column on a row already in the table changes its RowState to Modified,
                // unless the row is Added. Because this setter takes a decimal, it cannot store
                // DBNull; clearing the column goes through the base indexer.
                set { this["ActivarGestionar"] = value; }
            }

            public decimal CodActoAclaratorio
            {
                get { return (decimal)this["CodActoAclaratorio"]; }
                set { this["CodActoAclaratorio"] = value; }
            }

            /// <summary>
            /// Worked case: for a row loaded with CodActoAclaratorio as DBNull, this returns true,
            /// and reading CodActoAclaratorio on that row throws InvalidCastException.
            /// </summary>
            public bool IsCodActoAclaratorioNull()
            {
                return IsNull("CodActoAclaratorio");
            }

            public decimal CodActoAdministrativo
            {
                get { return (decimal)this["CodActoAdministrativo"]; }
                set { this["CodActoAdministrativo"] = value; }
            }

            public bool IsCodActoAdministrativoNull()
            {
                return IsNull("CodActoAdministrativo");
            }

            public decimal CodActoRecurso
            {
                get { return (decimal)this["CodActoRecurso"]; }
                set { this["CodActoRecurso"] = value; }
            }

            public bool IsCodActoRecursoNull()
            {
                return IsNull("CodActoRecurso");
            }

            public decimal CodActoRevocatoria
            {
                get { return (decimal)this["CodActoRevocatoria"]; }
                set { this["CodActoRevocatoria"] = value; }
            }

            public bool IsCodActoRevocatoriaNull()
            {
                return IsNull("CodActoRevocatoria");
            }

            /// <summary>
            /// CodPrestacionEconomica, like CodResultadoGalbedex and CodResultadoSecretaria after
            /// it, has no null check. Reads of these three expect a value to be present.
            /// </summary>
            public decimal CodPrestacionEconomica
            {
                get { return (decimal)this["CodPrestacionEconomica"]; }
                set { this["CodPrestacionEconomica"] = value; }
            }

            public decimal CodResultadoGalbedex
            {
                get { return (decimal)this["CodResultadoGalbedex"]; }
                set { this["CodResultadoGalbedex"] = value; }
            }

            public decimal CodResultadoSecretaria
            {
                get { return (decimal)this["CodResultadoSecretaria"]; }
                set { this["CodResultadoSecretaria"] = value; }
            }

            public decimal CodTipoNotificacion
            {
                get { return (decimal)this["CodTipoNotificacion"]; }
                set { this["CodTipoNotificacion"] = value; }
            }

            public bool IsCodTipoNotificacionNull()
            {
                return IsNull("CodTipoNotificacion");
            }

            /// <summary>
            /// The DateTime getter returns the stored value as it is, including any time-of-day
            /// part and DateTimeKind that were assigned.
            /// </summary>
            public DateTime FechaActoAclaratorio
            {
                get { return (DateTime)this["FechaActoAclaratorio"]; }
                set { this["FechaActoAclaratorio"] = value; }
            }

            public bool IsFechaActoAclaratorioNull()
            {
                return IsNull("FechaActoAclaratorio");
            }

            public DateTime FechaActoAdministrativo
            {
                get { return (DateTime)this["FechaActoAdministrativo"]; }
                set { this["FechaActoAdministrativo"] = value; }
            }

            public bool IsFechaActoAdministrativoNull()
            {
                return IsNull("FechaActoAdministrativo");
            }

            public DateTime FechaActoRecurso
            {
                get { return (DateTime)this["FechaActoRecurso"]; }
                set { this["FechaActoRecurso"] = value; }
            }

            public bool IsFechaActoRecursoNull()
            {
                return IsNull("FechaActoRecurso");
            }

            public DateTime FechaActoRevocatoria
            {
                get { return (DateTime)this["FechaActoRevocatoria"]; }
                set { this["FechaActoRevocatoria"] = value; }
            }

            public bool IsFechaActoRevocatoriaNull()
            {
                return IsNull("FechaActoRevocatoria");
            }

            public DateTime FechaEfectoFiscal
            {
                get { return (DateTime)this["FechaEfectoFiscal"]; }
                set { this["FechaEfectoFiscal"] = value; }
            }

            public bool IsFechaEfectoFiscalNull()
            {
                return IsNull("FechaEfectoFiscal");
            }

            public DateTime FechaEnvioOrdenPago
            {
                get { return (DateTime)this["FechaEnvioOrdenPago"]; }
                set { this["FechaEnvioOrdenPago"] = value; }
            }

            public bool IsFechaEnvioOrdenPagoNull()
            {
                return IsNull("FechaEnvioOrdenPago");
            }

            public DateTime FechaEnvioProyectoActo
            {
                get { return (DateTime)this["FechaEnvioProyectoActo"]; }
                set { this["FechaEnvioProyectoActo"] = value; }
            }

            public bool IsFechaEnvioProyectoActoNull()
            {
                return IsNull("FechaEnvioProyectoActo");
            }

            public DateTime FechaNotificacion
            {
                get { return (DateTime)this["FechaNotificacion"]; }
                set { this["FechaNotificacion"] = value; }
            }

            public bool IsFechaNotificacionNull()
            {
                return IsNull("FechaNotificacion");
            }

            public DateTime FechaOrdenPagoDevuelta
            {
                get { return (DateTime)this["FechaOrdenPagoDevuelta"]; }
                set { this["FechaOrdenPagoDevuelta"] = value; }
            }

            public bool IsFechaOrdenPagoDevueltaNull()
            {
                return IsNull("FechaOrdenPagoDevuelta");
            }

            /// <summary>
            /// FechaPago follows the same pattern. When IsFechaPagoNull() is true the getter
            /// throws; when it is false the cast returns the stored date.
            /// </summary>
            public DateTime FechaPago
            {
                get { return (DateTime)this["FechaPago"]; }
                set { this["FechaPago"] = value; }
            }

            public bool IsFechaPagoNull()
            {
                return IsNull("FechaPago");
            }

            public DateTime FechaRechazadoSecretaria
            {
                get { return (DateTime)this["FechaRechazadoSecretaria"]; }
                set { this["FechaRechazadoSecretaria"] = value; }
            }

            public bool IsFechaRechazadoSecretariaNull()
            {
                return IsNull("FechaRechazadoSecretaria");
            }

            public DateTime FechaRecibidoHojaRevision
            {
                get { return (DateTime)this["FechaRecibidoHojaRevision"]; }
                set { this["FechaRecibidoHojaRevision"] = value; }
            }

            public bool IsFechaRecibidoHojaRevisionNull()
            {
                return IsNull("FechaRecibidoHojaRevision");
            }

            /// <summary>
            /// An empty string and DBNull are different states here. An empty string passes the
            /// cast, and IsMotivoNull() returns false for it.
            /// </summary>
            public string Motivo
            {
                get { return (string)this["Motivo"]; }
                set { this["Motivo"] = value; }
            }

            public bool IsMotivoNull()
            {
                return IsNull("Motivo");
            }

            public string MotivoAclaratoria
            {
                get { return (string)this["MotivoAclaratoria"]; }
                set { this["MotivoAclaratoria"] = value; }
            }

            public bool IsMotivoAclaratoriaNull()
            {
                return IsNull("MotivoAclaratoria");
            }

            public string MotivoRecurso
            {
                get { return (string)this["MotivoRecurso"]; }
                set { this["MotivoRecurso"] = value; }
            }

            public bool IsMotivoRecursoNull()
            {
                return IsNull("MotivoRecurso");
            }

            public string MotivoRevocatoria
            {
                get { return (string)this["MotivoRevocatoria"]; }
                set { this["MotivoRevocatoria"] = value; }
            }

            public bool IsMotivoRevocatoriaNull()
            {
                return IsNull("MotivoRevocatoria");
            }

            /// <summary>
            /// The four NumeroActo columns are strings, unlike the decimal CodActo columns, so
            /// their values are kept as text and are not converted to numbers when assigned.
            /// </summary>
            public string NumeroActoAclaratorio
            {
                get { return (string)this["NumeroActoAclaratorio"]; }
                set { this["NumeroActoAclaratorio"] = value; }
            }

            public bool IsNumeroActoAclaratorioNull()
            {
                return IsNull("NumeroActoAclaratorio");
            }

            public string NumeroActoAdministrativo
            {
                get { return (string)this["NumeroActoAdministrativo"]; }
                set { this["NumeroActoAdministrativo"] = value; }
            }

            public bool IsNumeroActoAdministrativoNull()
            {
                return IsNull("NumeroActoAdministrativo");
            }

            public string NumeroActoRecurso
            {
                get { return (string)this["NumeroActoRecurso"]; }
                set { this["NumeroActoRecurso"] = value; }
            }

            public bool IsNumeroActoRecursoNull()
            {
                return IsNull("NumeroActoRecurso");
            }

            public string NumeroActoRevocatoria
            {
                get { return (string)this["NumeroActoRevocatoria"]; }
                set { this["NumeroActoRevocatoria"] = value; }
            }

            public bool IsNumeroActoRevocatoriaNull()
            {
                return IsNull("NumeroActoRevocatoria");
            }

            /// <summary>
            /// The ObservacionActo columns, like the Motivo ones, each have their own null helper.
            /// A row can hold any mix of set and absent observations.
            /// </summary>
            public string ObservacionActo
            {
                get { return (string)this["ObservacionActo"]; }
                set { this["ObservacionActo"] = value; }
            }

            public bool IsObservacionActoNull()
            {
                return IsNull("ObservacionActo");
            }

            public string ObservacionActoAclaratorio
            {
                get { return (string)this["ObservacionActoAclaratorio"]; }
                set { this["ObservacionActoAclaratorio"] = value; }
            }

            public bool IsObservacionActoAclaratorioNull()
            {
                return IsNull("ObservacionActoAclaratorio");
            }

            public string ObservacionActoRecurso
            {
                get { return (string)this["ObservacionActoRecurso"]; }
                set { this["ObservacionActoRecurso"] = value; }
            }

            public bool IsObservacionActoRecursoNull()
            {
                return IsNull("ObservacionActoRecurso");
            }

            public string ObservacionActoRevocatoria
            {
                get { return (string)this["ObservacionActoRevocatoria"]; }
                set { this["ObservacionActoRevocatoria"] = value; }
            }

            public bool IsObservacionActoRevocatoriaNull()
            {
                return IsNull("ObservacionActoRevocatoria");
            }

            /// <summary>
            /// ObservacionGALBEDEX keeps its upper-case spelling in the column name, the property
            /// and the null helper, so all three must change together.
            /// </summary>
            public string ObservacionGALBEDEX
            {
                get { return (string)this["ObservacionGALBEDEX"]; }
                set { this["ObservacionGALBEDEX"] = value; }
            }

            /// <summary>
            /// IsNull by name looks the column up on every call, as the getters and setters of this
            /// row also do.
            /// </summary>
            public bool IsObservacionGALBEDEXNull()
            {
                return IsNull("ObservacionGALBEDEX");
            }
        }
    }
}

/*
 * Declares a typed DataSet with five named tables: two have fixed columns and typed rows, and
 * three are created with no columns. PrestacionEconomica_TPE holds 28 columns (13 decimal, 3
 * DateTime, 12 string) and InformacionDocente holds 8 (7 string, 1 decimal). Each table overrides
 * the DataTable row hooks so its rows are instances of its own row class, whose properties read
 * and write columns by name with a cast. The other three tables fix only their names and row
 * classes, whose row classes add no properties, so any columns they carry are added after
 * construction and read through the DataRow indexer. No relation links the tables.
 */
using System;
using System.Data;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DataSet tipado de SolicitarPrestacionBD, en su forma más simple: las tablas que se piden por
    /// nombre, con las columnas y filas tipadas que leen sus llamadores. Motor.CargarDatos las llena.
    /// </summary>
    public class SolicitarPrestacionDs : DataSet
    {
        /// <summary>
        /// Tables are added in this order, so Tables[0] is PrestacionEconomica_TPE and Tables[4] is
        /// SolicitarPrestacionELFiltro. Code that indexes by position depends on this order; lookup
        /// by name does not.
        /// </summary>
        public SolicitarPrestacionDs()
        {
            DataSetName = "SolicitarPrestacionDs";
            // The five table names are distinct. Tables.Add throws DuplicateNameException for a
            // second table with a name already in the set, so a new table needs a name not used
            // here.
            Tables.Add(new PrestacionEconomica_TPEDataTable());
            Tables.Add(new InformacionDocenteDataTable());
            Tables.Add(new AnexoXTipoPrestacion_TPEDataTable());
            Tables.Add(new EvolucionPrestacion_TPEDataTable());
            Tables.Add(new SolicitarPrestacionELFiltroDataTable());
        }

        /// <summary>
        /// The 28 columns are added in the constructor, so every instance starts with the same
        /// schema before any row exists. No primary key is set, so rows are found with Select or by
        /// scanning, not with Rows.Find.
        /// </summary>
        public class PrestacionEconomica_TPEDataTable : DataTable
        {
            public PrestacionEconomica_TPEDataTable() : base("PrestacionEconomica_TPE")
            {
                // Column names are the keys the row properties use. Changing one here without
                // updating the matching getter, setter and Is...Null method makes that member
                // throw ArgumentException.
                Columns.Add("CodCiudad", typeof(decimal));
                Columns.Add("CodClasificacion", typeof(decimal));
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("CodLugarNotificacion", typeof(decimal));
                Columns.Add("CodMotivoSolicitud", typeof(decimal));
                // CodPostal is the only Cod column typed as string. It is read and written as text
                // and never converted to a number.
                Columns.Add("CodPostal", typeof(string));
                Columns.Add("CodPrestacionEconomica", typeof(decimal));
                Columns.Add("CodSolicitante", typeof(decimal));
                Columns.Add("CodTipoFuncionario", typeof(decimal));
                Columns.Add("CodTipoPrestacion", typeof(decimal));
                Columns.Add("CodTipoSolicitante", typeof(decimal));
                Columns.Add("CodTipoTercero", typeof(decimal));
                Columns.Add("Direccion", typeof(string));
                // Edad and MontoSolicitado are decimal columns with null checks on the row, so
                // either may be absent in a given row.
                Columns.Add("Edad", typeof(decimal));
                Columns.Add("Email", typeof(string));
                Columns.Add("FechaNURF", typeof(DateTime));
                Columns.Add("FechaSolicitud", typeof(DateTime));
                Columns.Add("FechaStatus", typeof(DateTime));
                Columns.Add("LugarNotificacionOtro", typeof(string));
                Columns.Add("MontoSolicitado", typeof(decimal));
                Columns.Add("Movil", typeof(string));
                Columns.Add("NumeroNURF", typeof(string));
                Columns.Add("NumeroSolicitud", typeof(string));
                Columns.Add("ObsDatosNotificacion", typeof(string));
                Columns.Add("Observaciones", typeof(string));
                Columns.Add("Solicitante", typeof(string));
                Columns.Add("Telefono", typeof(string));
                Columns.Add("UsuarioAsignado", typeof(string));
            }

            /// <summary>
            /// Names the same row class that NewRowFromBuilder creates, so the type the table
            /// reports for its rows matches the objects it holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(PrestacionEconomica_TPERow);
            }

            /// <summary>
            /// The table creates every row through this hook, whether through NewRow or while
            /// loading, so each row in it can be cast to PrestacionEconomica_TPERow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PrestacionEconomica_TPERow(builder);
            }
        }

        /// <summary>
        /// Each property casts the boxed column value, and on DBNull the cast throws
        /// InvalidCastException. Wherever a column may be empty, call its Is...Null method before
        /// the getter.
        /// </summary>
        public class PrestacionEconomica_TPERow : DataRow
        {
            /// <summary>
            /// The constructor is internal and takes a DataRowBuilder, so rows are obtained from
            /// the table's NewRow rather than constructed directly.
            /// </summary>
            internal PrestacionEconomica_TPERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal CodCiudad
            {
                get { return (decimal)this["CodCiudad"]; }
                set { this["CodCiudad"] = value; }
            }

            public bool IsCodCiudadNull()
            {
                return IsNull("CodCiudad");
            }

            public decimal CodClasificacion
            {
                get { return (decimal)this["CodClasificacion"]; }
                set { this["CodClasificacion"] = value; }
            }

            public bool IsCodClasificacionNull()
            {
                return IsNull("CodClasificacion");
            }

            /// <summary>
            /// CodEmpleado has no null helper, and neither do CodPrestacionEconomica,
            /// CodSolicitante, CodTipoPrestacion, CodTipoSolicitante or Solicitante. Reading any of
            /// them where the column holds DBNull throws, so code that cannot rule that out tests
            /// IsNull with the column name.
            /// </summary>
            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                // On a row already in the table, each setter call moves RowState to Modified
                // unless the row is Added. Setters that take a value type cannot store DBNull.
                set { this["CodEmpleado"] = value; }
            }

            public decimal CodLugarNotificacion
            {
                get { return (decimal)this["CodLugarNotificacion"]; }
                set { this["CodLugarNotificacion"] = value; }
            }

            public bool IsCodLugarNotificacionNull()
            {
                return IsNull("CodLugarNotificacion");
            }

            public decimal CodMotivoSolicitud
            {
                get { return (decimal)this["CodMotivoSolicitud"]; }
                set { this["CodMotivoSolicitud"] = value; }
            }

            public bool IsCodMotivoSolicitudNull()
            {
                return IsNull("CodMotivoSolicitud");
            }

            /// <summary>
            /// A value assigned here is stored as the given string. IsCodPostalNull() returns false
            /// for an empty string and true only for DBNull.
            /// </summary>
            public string CodPostal
            {
                get { return (string)this["CodPostal"]; }
                set { this["CodPostal"] = value; }
            }

            public bool IsCodPostalNull()
            {
                return IsNull("CodPostal");
            }

            public decimal CodPrestacionEconomica
            {
                get { return (decimal)this["CodPrestacionEconomica"]; }
                set { this["CodPrestacionEconomica"] = value; }
            }

            public decimal CodSolicitante
            {
                get { return (decimal)this["CodSolicitante"]; }
                set { this["CodSolicitante"] = value; }
            }

            public decimal CodTipoFuncionario
            {
                get { return (decimal)this["CodTipoFuncionario"]; }
                set { this["CodTipoFuncionario"] = value; }
            }

            public bool IsCodTipoFuncionarioNull()
            {
                return IsNull("CodTipoFuncionario");
            }

            public decimal CodTipoPrestacion
            {
                get { return (decimal)this["CodTipoPrestacion"]; }
                set { this["CodTipoPrestacion"] = value; }
            }

            public decimal CodTipoSolicitante
            {
                get { return (decimal)this["CodTipoSolicitante"]; }
                set { this["CodTipoSolicitante"] = value; }
            }

            public decimal CodTipoTercero
            {
                get { return (decimal)this["CodTipoTercero"]; }
                set { this["CodTipoTercero"] = value; }
            }

            public bool IsCodTipoTerceroNull()
            {
                return IsNull("CodTipoTercero");
            }

            public string Direccion
            {
                get { return (string)this["Direccion"]; }
                set { this["Direccion"] = value; }
            }

            public bool IsDireccionNull()
            {
                return IsNull("Direccion");
            }

            public decimal Edad
            {
                get { return (decimal)this["Edad"]; }
                set { this["Edad"] = value; }
            }

            public bool IsEdadNull()
            {
                return IsNull("Edad");
            }

            public string Email
            {
                get { return (string)this["Email"]; }
                set { this["Email"] = value; }
            }

            public bool IsEmailNull()
            {
                return IsNull("Email");
            }

            /// <summary>
            /// FechaNURF and NumeroNURF each have their own null check, and nothing in this class
            /// ties one being set to the other.
            /// </summary>
            public DateTime FechaNURF
            {
                get { return (DateTime)this["FechaNURF"]; }
                set { this["FechaNURF"] = value; }
            }

            public bool IsFechaNURFNull()
            {
                return IsNull("FechaNURF");
            }

            public DateTime FechaSolicitud
            {
                get { return (DateTime)this["FechaSolicitud"]; }
                set { this["FechaSolicitud"] = value; }
            }

            public bool IsFechaSolicitudNull()
            {
                return IsNull("FechaSolicitud");
            }

            /// <summary>
            /// Worked case: for a row whose FechaStatus is DBNull, IsFechaStatusNull() is true and
            /// this getter throws. Once a date is assigned, the helper returns false and the getter
            /// returns that date.
            /// </summary>
            public DateTime FechaStatus
            {
                get { return (DateTime)this["FechaStatus"]; }
                set { this["FechaStatus"] = value; }
            }

            public bool IsFechaStatusNull()
            {
                return IsNull("FechaStatus");
            }

            public string LugarNotificacionOtro
            {
                get { return (string)this["LugarNotificacionOtro"]; }
                set { this["LugarNotificacionOtro"] = value; }
            }

            public bool IsLugarNotificacionOtroNull()
            {
                return IsNull("LugarNotificacionOtro");
            }

            public decimal MontoSolicitado
            {
                get { return (decimal)this["MontoSolicitado"]; }
                set { this["MontoSolicitado"] = value; }
            }

            public bool IsMontoSolicitadoNull()
            {
                return IsNull("MontoSolicitado");
            }

            public string Movil
            {
                get { return (string)this["Movil"]; }
                set { this["Movil"] = value; }
            }

            public bool IsMovilNull()
            {
                return IsNull("Movil");
            }

            public string NumeroNURF
            {
                get { return (string)this["NumeroNURF"]; }
                set { this["NumeroNURF"] = value; }
            }

            public bool IsNumeroNURFNull()
            {
                return IsNull("NumeroNURF");
            }

            public string NumeroSolicitud
            {
                get { return (string)this["NumeroSolicitud"]; }
                set { this["NumeroSolicitud"] = value; }
            }

            public bool IsNumeroSolicitudNull()
            {
                return IsNull("NumeroSolicitud");
            }

            public string ObsDatosNotificacion
            {
                get { return (string)this["ObsDatosNotificacion"]; }
                set { this["ObsDatosNotificacion"] = value; }
            }

            public bool IsObsDatosNotificacionNull()
            {
                return IsNull("ObsDatosNotificacion");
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

            /// <summary>
            /// Solicitante is the only string column of this table without a null check, so reading
            /// it when the column holds DBNull throws instead of returning null.
            /// </summary>
            public string Solicitante
            {
                get { return (string)this["Solicitante"]; }
                set { this["Solicitante"] = value; }
            }

            public string Telefono
            {
                get { return (string)this["Telefono"]; }
                set { this["Telefono"] = value; }
            }

            public bool IsTelefonoNull()
            {
                return IsNull("Telefono");
            }

            public string UsuarioAsignado
            {
                get { return (string)this["UsuarioAsignado"]; }
                set { this["UsuarioAsignado"] = value; }
            }

            public bool IsUsuarioAsignadoNull()
            {
                return IsNull("UsuarioAsignado");
            }
        }

        /// <summary>
        /// Holds 8 columns and shares the column name CodEmpleado with PrestacionEconomica_TPE. No
        /// DataRelation links the two, so matching rows across them is up to the caller.
        /// </summary>
        public class InformacionDocenteDataTable : DataTable
        {
            public InformacionDocenteDataTable() : base("InformacionDocente")
            {
                Columns.Add("Cargo", typeof(string));
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("ConPasivo", typeof(string));
                Columns.Add("Grado", typeof(string));
                Columns.Add("RegimenCesantias", typeof(string));
                Columns.Add("RegimenPensiones", typeof(string));
                Columns.Add("SituadoFiscal", typeof(string));
                Columns.Add("TipoVinculacion", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(InformacionDocenteRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InformacionDocenteRow(builder);
            }
        }

        /// <summary>
        /// Cargo, CodEmpleado and Grado have no null helpers; the other five columns do, and for
        /// those the helper is checked before the getter when the value may be absent.
        /// </summary>
        public class InformacionDocenteRow : DataRow
        {
            internal InformacionDocenteRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Cargo
            {
                get { return (string)this["Cargo"]; }
                set { this["Cargo"] = value; }
            }

            public decimal CodEmpleado
            {
                get { return (decimal)this["CodEmpleado"]; }
                set { this["CodEmpleado"] = value; }
            }

            public string ConPasivo
            {
                get { return (string)this["ConPasivo"]; }
                set { this["ConPasivo"] = value; }
            }

            /// <summary>
            /// IsConPasivoNull() is true only for DBNull. An empty string is a value and passes the
            /// string cast.
            /// </summary>
            public bool IsConPasivoNull()
            {
                return IsNull("ConPasivo");
            }

            public string Grado
            {
                get { return (string)this["Grado"]; }
                set { this["Grado"] = value; }
            }

            public string RegimenCesantias
            {
                get { return (string)this["RegimenCesantias"]; }
                set { this["RegimenCesantias"] = value; }
            }

            public bool IsRegimenCesantiasNull()
            {
                return IsNull("RegimenCesantias");
            }

            public string RegimenPensiones
            {
                get { return (string)this["RegimenPensiones"]; }
                set { this["RegimenPensiones"] = value; }
            }

            public bool IsRegimenPensionesNull()
            {
                return IsNull("RegimenPensiones");
            }

            public string SituadoFiscal
            {
                get { return (string)this["SituadoFiscal"]; }
                set { this["SituadoFiscal"] = value; }
            }

            public bool IsSituadoFiscalNull()
            {
                return IsNull("SituadoFiscal");
            }

            /// <summary>
            /// TipoVinculacion, the last column of this table, follows the same pattern: a string
            /// cast in the getter and IsTipoVinculacionNull() for the DBNull case.
            /// </summary>
            public string TipoVinculacion
            {
                get { return (string)this["TipoVinculacion"]; }
                set { this["TipoVinculacion"] = value; }
            }

            public bool IsTipoVinculacionNull()
            {
                return IsNull("TipoVinculacion");
            }
        }

        /// <summary>
        /// Created with only its name and no columns, so a new instance has an empty schema.
        /// Columns must be added after construction before its rows can hold data.
        /// </summary>
        public class AnexoXTipoPrestacion_TPEDataTable : DataTable
        {
            public AnexoXTipoPrestacion_TPEDataTable() : base("AnexoXTipoPrestacion_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(AnexoXTipoPrestacion_TPERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AnexoXTipoPrestacion_TPERow(builder);
            }
        }

        /// <summary>
        /// Adds no properties, so values in this table's rows are reached through the DataRow
        /// indexer by column name, with the caller doing the cast and the DBNull check.
        /// </summary>
        public class AnexoXTipoPrestacion_TPERow : DataRow
        {
            internal AnexoXTipoPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// Same shape as AnexoXTipoPrestacion_TPEDataTable: a fixed name and row class, and no
        /// columns at construction.
        /// </summary>
        public class EvolucionPrestacion_TPEDataTable : DataTable
        {
            public EvolucionPrestacion_TPEDataTable() : base("EvolucionPrestacion_TPE")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(EvolucionPrestacion_TPERow);
            }

            /// <summary>
            /// Rows still pass through this hook, so they are EvolucionPrestacion_TPERow instances
            /// even though that class adds nothing to DataRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EvolucionPrestacion_TPERow(builder);
            }
        }

        public class EvolucionPrestacion_TPERow : DataRow
        {
            internal EvolucionPrestacion_TPERow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// The last of the five tables, also created without columns. Its name is the string
        /// callers pass to Tables[...] to reach it.
        /// </summary>
        public class SolicitarPrestacionELFiltroDataTable : DataTable
        {
            public SolicitarPrestacionELFiltroDataTable() : base("SolicitarPrestacionELFiltro")
            {
            }

            protected override Type GetRowType()
            {
                return typeof(SolicitarPrestacionELFiltroRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SolicitarPrestacionELFiltroRow(builder);
            }
        }

        /// <summary>
        /// Like the other two tables created without columns, its row class offers only what
        /// DataRow itself provides.
        /// </summary>
        public class SolicitarPrestacionELFiltroRow : DataRow
        {
            internal SolicitarPrestacionELFiltroRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

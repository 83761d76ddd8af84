/*
 * Defines the DataSet classes that carry query results, each created with a fixed DataSetName and
 * a fixed set of table names. Some tables are typed: a nested DataTable subclass declares its
 * columns and types up front and, through three overrides, makes the table create its own nested
 * row class, whose properties cast each cell to its column type. The other tables are added by
 * name only and start with no columns, so their schema comes entirely from whatever fills them.
 * Any code that looks a table up by name depends on the exact names given here.
 */
using System.Data;

// The designer files of these typed DataSets are not in the first commit. Written in their
// plainest form: the DataSet and the tables that the BD classes of this folder fill and read
// (their columns come from each query when Motor.CargarDatos fills the table).
namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Holds a single typed table, Atributo_TEO, the only table in this file given a primary key.
    /// </summary>
    public class AtributoDs : DataSet
    {
        /// <summary>
        /// DataSetName is the root element name that GetXml and WriteXml produce. The table is
        /// built fresh here, so Tables.Add never meets a table already owned by another DataSet,
        /// which would throw.
        /// </summary>
        public AtributoDs() { DataSetName = "AtributoDs"; Tables.Add(new Atributo_TEODataTable()); }

        public class Atributo_TEODataTable : DataTable
        {
            /// <summary>
            /// Passing the name to the base constructor sets TableName, which is the key for
            /// Tables["Atributo_TEO"].
            /// </summary>
            public Atributo_TEODataTable() : base("Atributo_TEO")
            {
                // Every column is created with AllowDBNull left at its default of true, so empty
                // cells are accepted; only the primary key below changes that for CodAtributo.
                Columns.Add("CodAtributo", typeof(decimal));
                Columns.Add("CodAtributoGrupo", typeof(decimal));
                Columns.Add("CodAtributoTipo", typeof(decimal));
                Columns.Add("Atributo", typeof(string));
                Columns.Add("Definicion", typeof(string));
                Columns.Add("Conducta", typeof(string));
                Columns.Add("CodCargoNivel", typeof(string));
                // Making CodAtributo the key sets it unique and not nullable, so adding a second
                // row with the same code throws a ConstraintException and a row with no code
                // throws a NoNullAllowedException. It also enables Rows.Find: after rows with
                // codes 5 and 7, Rows.Find(7m) returns the second row and Rows.Find(9m) returns
                // null.
                PrimaryKey = new[] { Columns["CodAtributo"] };
            }

            /// <summary>
            /// Clone and Copy call CreateInstance to make the new table, so the copy is again an
            /// Atributo_TEODataTable with the same columns.
            /// </summary>
            protected override DataTable CreateInstance() { return new Atributo_TEODataTable(); }
            /// <summary>
            /// GetRowType gives the base table the element type for the row arrays it builds, such
            /// as the one Select returns, so those arrays hold Atributo_TEORow instances.
            /// </summary>
            protected override System.Type GetRowType() { return typeof(Atributo_TEORow); }
            /// <summary>
            /// NewRow, and row creation while data is loaded, go through NewRowFromBuilder, so
            /// every row in this table is an Atributo_TEORow and casting a DataRow from it to that
            /// type succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new Atributo_TEORow(builder); }
        }

        /// <summary>
        /// Each property reads and writes its cell by column name through the DataRow indexer, so
        /// it relies on a column of that name existing in the table.
        /// </summary>
        public class Atributo_TEORow : DataRow
        {
            /// <summary>
            /// Internal, so code outside this assembly cannot build a row directly and gets one
            /// from the table's NewRow instead.
            /// </summary>
            internal Atributo_TEORow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// The getter unboxes the cell straight to decimal, so a cell holding DBNull throws
            /// InvalidCastException. CodAtributoGrupo and CodAtributoTipo have no null helper, so
            /// an empty value there shows up only as that exception when read.
            /// </summary>
            public decimal CodAtributo { get { return (decimal)this["CodAtributo"]; } set { this["CodAtributo"] = value; } }
            public decimal CodAtributoGrupo { get { return (decimal)this["CodAtributoGrupo"]; } set { this["CodAtributoGrupo"] = value; } }
            public decimal CodAtributoTipo { get { return (decimal)this["CodAtributoTipo"]; } set { this["CodAtributoTipo"] = value; } }
            /// <summary>
            /// String properties cast the same way, so reading an empty Atributo throws rather than
            /// returning null.
            /// </summary>
            public string Atributo { get { return (string)this["Atributo"]; } set { this["Atributo"] = value; } }
            public string Definicion { get { return (string)this["Definicion"]; } set { this["Definicion"] = value; } }
            public string Conducta { get { return (string)this["Conducta"]; } set { this["Conducta"] = value; } }
            public string CodCargoNivel { get { return (string)this["CodCargoNivel"]; } set { this["CodCargoNivel"] = value; } }
            /// <summary>
            /// Definicion, Conducta and CodCargoNivel are the columns with an IsXNull check;
            /// calling it before the property is how a reader avoids the cast exception. No typed
            /// setter stores a null, so that is done through the indexer, e.g. row["Definicion"] =
            /// DBNull.Value.
            /// </summary>
            public bool IsDefinicionNull() { return IsNull("Definicion"); }
            public bool IsConductaNull() { return IsNull("Conducta"); }
            public bool IsCodCargoNivelNull() { return IsNull("CodCargoNivel"); }
        }
    }

    /// <summary>
    /// Holds one untyped table, AtributoCargo_TEO, which starts with no columns.
    /// </summary>
    public class AtributoCargoDS : DataSet
    {
        public AtributoCargoDS() { DataSetName = "AtributoCargoDS"; Tables.Add("AtributoCargo_TEO"); }
    }

    /// <summary>
    /// The table is named AtributoCargoOcurrencia_TEO, not after the DataSet, so a lookup by name
    /// must use that table name.
    /// </summary>
    public class AtributoOcurrenciaDS : DataSet
    {
        public AtributoOcurrenciaDS() { DataSetName = "AtributoOcurrenciaDS"; Tables.Add("AtributoCargoOcurrencia_TEO"); }
    }

    /// <summary>
    /// Created with no tables at all; until one is added, Tables is empty and a lookup such as
    /// Tables["x"] returns null.
    /// </summary>
    public class CargoDS : DataSet
    {
        public CargoDS() { DataSetName = "CargoDS"; }
    }

    /// <summary>
    /// Carries only an untyped, column-less table named Filtro.
    /// </summary>
    public class CargoFltDs : DataSet
    {
        public CargoFltDs() { DataSetName = "CargoFltDs"; Tables.Add("Filtro"); }
    }

    /// <summary>
    /// Combines one typed table with three untyped ones. Table names must differ within one
    /// DataSet, and each DataSet has its own table collection, so the Filtro tables of different
    /// sets do not clash.
    /// </summary>
    public class CargoDepOcurrenciaDs : DataSet
    {
        public CargoDepOcurrenciaDs()
        {
            DataSetName = "CargoDepOcurrenciaDs";
            // Added first, so the typed table sits at Tables[0] and Filtro, Vacante and
            // VinculacionDetActual follow at indexes 1, 2 and 3 in the order added.
            Tables.Add(new CargoDepOcurrencia_TEODataTable());
            Tables.Add("Filtro");
            Tables.Add("Vacante");
            Tables.Add("VinculacionDetActual");
        }

        /// <summary>
        /// Same pattern as Atributo_TEODataTable, but with no primary key.
        /// </summary>
        public class CargoDepOcurrencia_TEODataTable : DataTable
        {
            public CargoDepOcurrencia_TEODataTable() : base("CargoDepOcurrencia_TEO")
            {
                // With no key, rows sharing a CodOcurrencia are all accepted, and Rows.Find throws
                // MissingPrimaryKeyException instead of searching.
                Columns.Add("CodOcurrencia", typeof(decimal));
                Columns.Add("CodDependencia", typeof(string));
                Columns.Add("CodCargoEmpresa", typeof(string));
                Columns.Add("Consecutivo", typeof(decimal));
                Columns.Add("CodPlantaViabilizadaTipo", typeof(decimal));
                Columns.Add("CodTurno", typeof(decimal));
                Columns.Add("CodNivelDicta", typeof(decimal));
                Columns.Add("Perfil", typeof(string));
                Columns.Add("CodProyecto", typeof(decimal));
                Columns.Add("Grado", typeof(string));
                Columns.Add("CodFuncion", typeof(decimal));
                // EsReserva is a string column while EsEliminada at the end is decimal, so the two
                // flags are read through different property types.
                Columns.Add("EsReserva", typeof(string));
                Columns.Add("CodEmpleadoReserva", typeof(decimal));
                // FechaReserva is typed DateTime, so a value stored in it must convert to
                // DateTime.
                Columns.Add("FechaReserva", typeof(System.DateTime));
                Columns.Add("EsEliminada", typeof(decimal));
            }

            /// <summary>
            /// These overrides bind the table to CargoDepOcurrencia_TEORow in the way explained for
            /// Atributo_TEODataTable.
            /// </summary>
            protected override DataTable CreateInstance() { return new CargoDepOcurrencia_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(CargoDepOcurrencia_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CargoDepOcurrencia_TEORow(builder); }
        }

        public class CargoDepOcurrencia_TEORow : DataRow
        {
            internal CargoDepOcurrencia_TEORow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// CodOcurrencia, CodDependencia, CodCargoEmpresa, Consecutivo and EsEliminada have no
            /// IsXNull helper, so readers treat them as always filled; a DBNull in one of them
            /// throws when its property is read.
            /// </summary>
            public decimal CodOcurrencia { get { return (decimal)this["CodOcurrencia"]; } set { this["CodOcurrencia"] = value; } }
            public string CodDependencia { get { return (string)this["CodDependencia"]; } set { this["CodDependencia"] = value; } }
            public string CodCargoEmpresa { get { return (string)this["CodCargoEmpresa"]; } set { this["CodCargoEmpresa"] = value; } }
            public decimal Consecutivo { get { return (decimal)this["Consecutivo"]; } set { this["Consecutivo"] = value; } }
            public decimal CodPlantaViabilizadaTipo { get { return (decimal)this["CodPlantaViabilizadaTipo"]; } set { this["CodPlantaViabilizadaTipo"] = value; } }
            public decimal CodTurno { get { return (decimal)this["CodTurno"]; } set { this["CodTurno"] = value; } }
            public decimal CodNivelDicta { get { return (decimal)this["CodNivelDicta"]; } set { this["CodNivelDicta"] = value; } }
            public string Perfil { get { return (string)this["Perfil"]; } set { this["Perfil"] = value; } }
            public decimal CodProyecto { get { return (decimal)this["CodProyecto"]; } set { this["CodProyecto"] = value; } }
            public string Grado { get { return (string)this["Grado"]; } set { this["Grado"] = value; } }
            public decimal CodFuncion { get { return (decimal)this["CodFuncion"]; } set { this["CodFuncion"] = value; } }
            public string EsReserva { get { return (string)this["EsReserva"]; } set { this["EsReserva"] = value; } }
            public decimal CodEmpleadoReserva { get { return (decimal)this["CodEmpleadoReserva"]; } set { this["CodEmpleadoReserva"] = value; } }
            public System.DateTime FechaReserva { get { return (System.DateTime)this["FechaReserva"]; } set { this["FechaReserva"] = value; } }
            public decimal EsEliminada { get { return (decimal)this["EsEliminada"]; } set { this["EsEliminada"] = value; } }
            /// <summary>
            /// Nine helpers cover the columns that may be empty; test the helper before the
            /// property, for example IsFechaReservaNull() before FechaReserva, because casting
            /// DBNull to DateTime throws rather than giving a default date.
            /// </summary>
            public bool IsCodPlantaViabilizadaTipoNull() { return IsNull("CodPlantaViabilizadaTipo"); }
            public bool IsCodTurnoNull() { return IsNull("CodTurno"); }
            public bool IsCodNivelDictaNull() { return IsNull("CodNivelDicta"); }
            public bool IsPerfilNull() { return IsNull("Perfil"); }
            public bool IsCodProyectoNull() { return IsNull("CodProyecto"); }
            public bool IsGradoNull() { return IsNull("Grado"); }
            public bool IsCodFuncionNull() { return IsNull("CodFuncion"); }
            public bool IsCodEmpleadoReservaNull() { return IsNull("CodEmpleadoReserva"); }
            public bool IsFechaReservaNull() { return IsNull("FechaReserva"); }
        }
    }

    /// <summary>
    /// Holds one typed table, CargoDependencia_TEO, with no key.
    /// </summary>
    public class CargoDependenciaDS : DataSet
    {
        public CargoDependenciaDS() { DataSetName = "CargoDependenciaDS"; Tables.Add(new CargoDependencia_TEODataTable()); }

        public class CargoDependencia_TEODataTable : DataTable
        {
            public CargoDependencia_TEODataTable() : base("CargoDependencia_TEO")
            {
                Columns.Add("CodDependencia", typeof(string));
                Columns.Add("CodCargoEmpresa", typeof(string));
                Columns.Add("Consecutivo", typeof(decimal));
                // OcurrenciaCargo and CodDedicacionLaboral are decimals with no null helper,
                // unlike the act columns that follow Obs.
                Columns.Add("OcurrenciaCargo", typeof(decimal));
                Columns.Add("CodDedicacionLaboral", typeof(decimal));
                // FechaIni has no null helper but FechaFin does, so the row is read as always
                // having a start date while its end date may be absent.
                Columns.Add("FechaIni", typeof(System.DateTime));
                Columns.Add("FechaFin", typeof(System.DateTime));
                Columns.Add("Obs", typeof(string));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("ActoAdministrativoFecha", typeof(System.DateTime));
                Columns.Add("ActoAdministrativoNumero", typeof(string));
            }

            protected override DataTable CreateInstance() { return new CargoDependencia_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(CargoDependencia_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CargoDependencia_TEORow(builder); }
        }

        /// <summary>
        /// Properties cast each cell to its column type; see the helpers at the end for the columns
        /// that may be empty.
        /// </summary>
        public class CargoDependencia_TEORow : DataRow
        {
            internal CargoDependencia_TEORow(DataRowBuilder rb) : base(rb) { }

            public string CodDependencia { get { return (string)this["CodDependencia"]; } set { this["CodDependencia"] = value; } }
            public string CodCargoEmpresa { get { return (string)this["CodCargoEmpresa"]; } set { this["CodCargoEmpresa"] = value; } }
            public decimal Consecutivo { get { return (decimal)this["Consecutivo"]; } set { this["Consecutivo"] = value; } }
            public decimal OcurrenciaCargo { get { return (decimal)this["OcurrenciaCargo"]; } set { this["OcurrenciaCargo"] = value; } }
            public decimal CodDedicacionLaboral { get { return (decimal)this["CodDedicacionLaboral"]; } set { this["CodDedicacionLaboral"] = value; } }
            public System.DateTime FechaIni { get { return (System.DateTime)this["FechaIni"]; } set { this["FechaIni"] = value; } }
            public System.DateTime FechaFin { get { return (System.DateTime)this["FechaFin"]; } set { this["FechaFin"] = value; } }
            public string Obs { get { return (string)this["Obs"]; } set { this["Obs"] = value; } }
            public decimal CodActoAdministrativo { get { return (decimal)this["CodActoAdministrativo"]; } set { this["CodActoAdministrativo"] = value; } }
            public System.DateTime ActoAdministrativoFecha { get { return (System.DateTime)this["ActoAdministrativoFecha"]; } set { this["ActoAdministrativoFecha"] = value; } }
            public string ActoAdministrativoNumero { get { return (string)this["ActoAdministrativoNumero"]; } set { this["ActoAdministrativoNumero"] = value; } }
            /// <summary>
            /// For a row with no end date, IsFechaFinNull() returns true and the FechaFin property
            /// would throw, so check the helper first.
            /// </summary>
            public bool IsFechaFinNull() { return IsNull("FechaFin"); }
            public bool IsObsNull() { return IsNull("Obs"); }
            public bool IsCodActoAdministrativoNull() { return IsNull("CodActoAdministrativo"); }
            public bool IsActoAdministrativoFechaNull() { return IsNull("ActoAdministrativoFecha"); }
            public bool IsActoAdministrativoNumeroNull() { return IsNull("ActoAdministrativoNumero"); }
        }
    }

    public class CargoEmpresaEnfasisDs : DataSet
    {
        /// <summary>
        /// The typed table is Tables[0]; an untyped, column-less Filtro table follows at Tables[1].
        /// </summary>
        public CargoEmpresaEnfasisDs() { DataSetName = "CargoEmpresaEnfasisDs"; Tables.Add(new CargoEmpresaEnfasis_TEODataTable()); Tables.Add("Filtro"); }

        public class CargoEmpresaEnfasis_TEODataTable : DataTable
        {
            public CargoEmpresaEnfasis_TEODataTable() : base("CargoEmpresaEnfasis_TEO")
            {
                // Only a pair of codes is stored, with no key, so the same CodCargoEmpresa and
                // CodEnfasis pair may appear more than once.
                Columns.Add("CodCargoEmpresa", typeof(string));
                Columns.Add("CodEnfasis", typeof(decimal));
            }

            protected override DataTable CreateInstance() { return new CargoEmpresaEnfasis_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(CargoEmpresaEnfasis_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CargoEmpresaEnfasis_TEORow(builder); }
        }

        public class CargoEmpresaEnfasis_TEORow : DataRow
        {
            internal CargoEmpresaEnfasis_TEORow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Neither property has a null helper, so both cells are expected to hold values when
            /// read.
            /// </summary>
            public string CodCargoEmpresa { get { return (string)this["CodCargoEmpresa"]; } set { this["CodCargoEmpresa"] = value; } }
            public decimal CodEnfasis { get { return (decimal)this["CodEnfasis"]; } set { this["CodEnfasis"] = value; } }
        }
    }

    public class DependenciaDS : DataSet
    {
        /// <summary>
        /// Holds one typed table, Dependencia_TEO.
        /// </summary>
        public DependenciaDS() { DataSetName = "DependenciaDS"; Tables.Add(new Dependencia_TEODataTable()); }

        // the columns of DependenciaBD's select, which DependenciaUC reads through the typed row
        public class Dependencia_TEODataTable : DataTable
        {
            public Dependencia_TEODataTable() : base("Dependencia_TEO")
            {
                Columns.Add("CodDependencia", typeof(string));
                Columns.Add("Dependencia", typeof(string));
                // CodPadre is a string code like CodDependencia, but no DataRelation is defined,
                // so nothing here checks that the row it names exists in the table.
                Columns.Add("CodPadre", typeof(string));
                Columns.Add("Nivel", typeof(decimal));
                Columns.Add("EsGrupo", typeof(string));
                Columns.Add("CodEstructura", typeof(string));
                Columns.Add("CodDependenciaTipo", typeof(decimal));
                Columns.Add("Activa", typeof(string));
                Columns.Add("FechaIni", typeof(System.DateTime));
                Columns.Add("FechaFin", typeof(System.DateTime));
                Columns.Add("Obs", typeof(string));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("ActoAdministrativoFecha", typeof(System.DateTime));
                Columns.Add("ActoAdministrativoNumero", typeof(string));
                Columns.Add("CodAlterno", typeof(string));
            }

            protected override DataTable CreateInstance() { return new Dependencia_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(Dependencia_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new Dependencia_TEORow(builder); }
        }

        public class Dependencia_TEORow : DataRow
        {
            internal Dependencia_TEORow(DataRowBuilder rb) : base(rb) { }

            public string CodDependencia { get { return (string)this["CodDependencia"]; } set { this["CodDependencia"] = value; } }
            public string Dependencia { get { return (string)this["Dependencia"]; } set { this["Dependencia"] = value; } }
            /// <summary>
            /// CodPadre, Nivel, EsGrupo, CodEstructura, CodDependenciaTipo and Activa have no null
            /// helper; an empty cell in any of them throws InvalidCastException when its property
            /// is read.
            /// </summary>
            public string CodPadre { get { return (string)this["CodPadre"]; } set { this["CodPadre"] = value; } }
            public decimal Nivel { get { return (decimal)this["Nivel"]; } set { this["Nivel"] = value; } }
            public string EsGrupo { get { return (string)this["EsGrupo"]; } set { this["EsGrupo"] = value; } }
            public string CodEstructura { get { return (string)this["CodEstructura"]; } set { this["CodEstructura"] = value; } }
            public decimal CodDependenciaTipo { get { return (decimal)this["CodDependenciaTipo"]; } set { this["CodDependenciaTipo"] = value; } }
            public string Activa { get { return (string)this["Activa"]; } set { this["Activa"] = value; } }
            public System.DateTime FechaIni { get { return (System.DateTime)this["FechaIni"]; } set { this["FechaIni"] = value; } }
            public System.DateTime FechaFin { get { return (System.DateTime)this["FechaFin"]; } set { this["FechaFin"] = value; } }
            public string Obs { get { return (string)this["Obs"]; } set { this["Obs"] = value; } }
            public decimal CodActoAdministrativo { get { return (decimal)this["CodActoAdministrativo"]; } set { this["CodActoAdministrativo"] = value; } }
            public System.DateTime ActoAdministrativoFecha { get { return (System.DateTime)this["ActoAdministrativoFecha"]; } set { this["ActoAdministrativoFecha"] = value; } }
            public string ActoAdministrativoNumero { get { return (string)this["ActoAdministrativoNumero"]; } set { this["ActoAdministrativoNumero"] = value; } }
            public string CodAlterno { get { return (string)this["CodAlterno"]; } set { this["CodAlterno"] = value; } }
            /// <summary>
            /// Six helpers, from FechaFin to CodAlterno, mark the columns that may be empty.
            /// </summary>
            public bool IsFechaFinNull() { return IsNull("FechaFin"); }
            public bool IsObsNull() { return IsNull("Obs"); }
            public bool IsCodActoAdministrativoNull() { return IsNull("CodActoAdministrativo"); }
            public bool IsActoAdministrativoFechaNull() { return IsNull("ActoAdministrativoFecha"); }
            public bool IsActoAdministrativoNumeroNull() { return IsNull("ActoAdministrativoNumero"); }
            public bool IsCodAlternoNull() { return IsNull("CodAlterno"); }
        }
    }

    public class EnfasisDs : DataSet
    {
        /// <summary>
        /// Typed Enfasis_TEO is Tables[0], then untyped CargoEmpresaEnfasis and Filtro at 1 and 2.
        /// That CargoEmpresaEnfasis is a separate, column-less table, not the typed
        /// CargoEmpresaEnfasis_TEO of CargoEmpresaEnfasisDs.
        /// </summary>
        public EnfasisDs() { DataSetName = "EnfasisDs"; Tables.Add(new Enfasis_TEODataTable()); Tables.Add("CargoEmpresaEnfasis"); Tables.Add("Filtro"); }

        public class Enfasis_TEODataTable : DataTable
        {
            public Enfasis_TEODataTable() : base("Enfasis_TEO")
            {
                // Code and name only, with no key and no null helpers.
                Columns.Add("CodEnfasis", typeof(decimal));
                Columns.Add("Enfasis", typeof(string));
            }

            protected override DataTable CreateInstance() { return new Enfasis_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(Enfasis_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new Enfasis_TEORow(builder); }
        }

        /// <summary>
        /// Both properties cast without a null check, so an empty cell throws when read.
        /// </summary>
        public class Enfasis_TEORow : DataRow
        {
            internal Enfasis_TEORow(DataRowBuilder rb) : base(rb) { }

            public decimal CodEnfasis { get { return (decimal)this["CodEnfasis"]; } set { this["CodEnfasis"] = value; } }
            public string Enfasis { get { return (string)this["Enfasis"]; } set { this["Enfasis"] = value; } }
        }
    }

    public class IntegracionDUEDS : DataSet
    {
        /// <summary>
        /// One untyped table, IntegracionDUE_TEO, with no columns until filled.
        /// </summary>
        public IntegracionDUEDS() { DataSetName = "IntegracionDUEDS"; Tables.Add("IntegracionDUE_TEO"); }
    }

    public class ManualCargoDs : DataSet
    {
        /// <summary>
        /// Typed ManualCargo_TEO at Tables[0] and an untyped Filtro at Tables[1].
        /// </summary>
        public ManualCargoDs() { DataSetName = "ManualCargoDs"; Tables.Add(new ManualCargo_TEODataTable()); Tables.Add("Filtro"); }

        public class ManualCargo_TEODataTable : DataTable
        {
            public ManualCargo_TEODataTable() : base("ManualCargo_TEO")
            {
                // CodManualCargo is a declared decimal column, but the row class below has no
                // property for it; read it as (decimal)row["CodManualCargo"].
                Columns.Add("CodManualCargo", typeof(decimal));
                Columns.Add("ManualCargo", typeof(string));
                Columns.Add("FechaIni", typeof(System.DateTime));
                Columns.Add("FechaFin", typeof(System.DateTime));
                Columns.Add("Estado", typeof(string));
                Columns.Add("CodActoAdministrativo", typeof(decimal));
                Columns.Add("FechaActoAdministrativo", typeof(System.DateTime));
                Columns.Add("NumeroActoAdministrativo", typeof(string));
            }

            protected override DataTable CreateInstance() { return new ManualCargo_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(ManualCargo_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ManualCargo_TEORow(builder); }
        }

        public class ManualCargo_TEORow : DataRow
        {
            internal ManualCargo_TEORow(DataRowBuilder rb) : base(rb) { }

            public string ManualCargo { get { return (string)this["ManualCargo"]; } set { this["ManualCargo"] = value; } }
            /// <summary>
            /// FechaIni, FechaFin and Estado have no null helper, so reading any of them on an
            /// empty cell throws; only the three act columns can be tested for null.
            /// </summary>
            public System.DateTime FechaIni { get { return (System.DateTime)this["FechaIni"]; } set { this["FechaIni"] = value; } }
            public System.DateTime FechaFin { get { return (System.DateTime)this["FechaFin"]; } set { this["FechaFin"] = value; } }
            public string Estado { get { return (string)this["Estado"]; } set { this["Estado"] = value; } }
            public decimal CodActoAdministrativo { get { return (decimal)this["CodActoAdministrativo"]; } set { this["CodActoAdministrativo"] = value; } }
            public System.DateTime FechaActoAdministrativo { get { return (System.DateTime)this["FechaActoAdministrativo"]; } set { this["FechaActoAdministrativo"] = value; } }
            public string NumeroActoAdministrativo { get { return (string)this["NumeroActoAdministrativo"]; } set { this["NumeroActoAdministrativo"] = value; } }
            public bool IsCodActoAdministrativoNull() { return IsNull("CodActoAdministrativo"); }
            public bool IsFechaActoAdministrativoNull() { return IsNull("FechaActoAdministrativo"); }
            public bool IsNumeroActoAdministrativoNull() { return IsNull("NumeroActoAdministrativo"); }
        }
    }

    public class MetaDS : DataSet
    {
        /// <summary>
        /// Two untyped tables, Meta_TEO at index 0 and MetaDependencia_TEO at index 1; no
        /// DataRelation links them, so any pairing of their rows is left to the code that reads
        /// them.
        /// </summary>
        public MetaDS() { DataSetName = "MetaDS"; Tables.Add("Meta_TEO"); Tables.Add("MetaDependencia_TEO"); }
    }

    public class OcurrenciaHistoriaDs : DataSet
    {
        public OcurrenciaHistoriaDs()
        {
            DataSetName = "OcurrenciaHistoriaDs";
            // Three typed tables, added in this order, so OCURRENCIAHISTORIA_TEO is Tables[0],
            // OCURRENCIAHISTORIARESGUARDO_TEO Tables[1] and Reemplazos Tables[2].
            Tables.Add(new OCURRENCIAHISTORIA_TEODataTable());
            Tables.Add(new OCURRENCIAHISTORIARESGUARDO_TEODataTable());
            Tables.Add(new ReemplazosDataTable());
        }

        public class OCURRENCIAHISTORIA_TEODataTable : DataTable
        {
            public OCURRENCIAHISTORIA_TEODataTable() : base("OCURRENCIAHISTORIA_TEO")
            {
                // These nine columns are repeated name for name and type for type in the RESGUARDO
                // table below, so a row of one can be copied into the other column by column
                // without any type conversion.
                Columns.Add("CODOCURRENCIAHISTORIA", typeof(decimal));
                Columns.Add("CODOCURRENCIA", typeof(decimal));
                Columns.Add("CICLO", typeof(decimal));
                Columns.Add("CODESTADOOCURRENCIA", typeof(decimal));
                Columns.Add("FECHAINI", typeof(System.DateTime));
                Columns.Add("FECHAFIN", typeof(System.DateTime));
                Columns.Add("CODORIGENOCURRENCIA", typeof(decimal));
                Columns.Add("NUMVINCULACION", typeof(decimal));
                Columns.Add("LLAVE", typeof(string));
            }

            protected override DataTable CreateInstance() { return new OCURRENCIAHISTORIA_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(OCURRENCIAHISTORIA_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OCURRENCIAHISTORIA_TEORow(builder); }
        }

        public class OCURRENCIAHISTORIA_TEORow : DataRow
        {
            internal OCURRENCIAHISTORIA_TEORow(DataRowBuilder rb) : base(rb) { }

            public decimal CODOCURRENCIAHISTORIA { get { return (decimal)this["CODOCURRENCIAHISTORIA"]; } set { this["CODOCURRENCIAHISTORIA"] = value; } }
            public decimal CODOCURRENCIA { get { return (decimal)this["CODOCURRENCIA"]; } set { this["CODOCURRENCIA"] = value; } }
            public decimal CICLO { get { return (decimal)this["CICLO"]; } set { this["CICLO"] = value; } }
            public decimal CODESTADOOCURRENCIA { get { return (decimal)this["CODESTADOOCURRENCIA"]; } set { this["CODESTADOOCURRENCIA"] = value; } }
            /// <summary>
            /// FECHAINI has no null helper, unlike FECHAFIN on the next line.
            /// </summary>
            public System.DateTime FECHAINI { get { return (System.DateTime)this["FECHAINI"]; } set { this["FECHAINI"] = value; } }
            public System.DateTime FECHAFIN { get { return (System.DateTime)this["FECHAFIN"]; } set { this["FECHAFIN"] = value; } }
            public decimal CODORIGENOCURRENCIA { get { return (decimal)this["CODORIGENOCURRENCIA"]; } set { this["CODORIGENOCURRENCIA"] = value; } }
            public decimal NUMVINCULACION { get { return (decimal)this["NUMVINCULACION"]; } set { this["NUMVINCULACION"] = value; } }
            public string LLAVE { get { return (string)this["LLAVE"]; } set { this["LLAVE"] = value; } }
            /// <summary>
            /// Only FECHAFIN, NUMVINCULACION and LLAVE can be tested for null; the other six
            /// properties throw on an empty cell.
            /// </summary>
            public bool IsFECHAFINNull() { return IsNull("FECHAFIN"); }
            public bool IsNUMVINCULACIONNull() { return IsNull("NUMVINCULACION"); }
            public bool IsLLAVENull() { return IsNull("LLAVE"); }
        }

        /// <summary>
        /// Has exactly the columns of OCURRENCIAHISTORIA_TEO but its own classes, so its rows are
        /// OCURRENCIAHISTORIARESGUARDO_TEORow and cannot be cast to OCURRENCIAHISTORIA_TEORow.
        /// </summary>
        public class OCURRENCIAHISTORIARESGUARDO_TEODataTable : DataTable
        {
            public OCURRENCIAHISTORIARESGUARDO_TEODataTable() : base("OCURRENCIAHISTORIARESGUARDO_TEO")
            {
                Columns.Add("CODOCURRENCIAHISTORIA", typeof(decimal));
                Columns.Add("CODOCURRENCIA", typeof(decimal));
                Columns.Add("CICLO", typeof(decimal));
                Columns.Add("CODESTADOOCURRENCIA", typeof(decimal));
                Columns.Add("FECHAINI", typeof(System.DateTime));
                Columns.Add("FECHAFIN", typeof(System.DateTime));
                Columns.Add("CODORIGENOCURRENCIA", typeof(decimal));
                Columns.Add("NUMVINCULACION", typeof(decimal));
                Columns.Add("LLAVE", typeof(string));
            }

            protected override DataTable CreateInstance() { return new OCURRENCIAHISTORIARESGUARDO_TEODataTable(); }
            protected override System.Type GetRowType() { return typeof(OCURRENCIAHISTORIARESGUARDO_TEORow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OCURRENCIAHISTORIARESGUARDO_TEORow(builder); }
        }

        /// <summary>
        /// Same properties and null helpers as the row class above; a column change in one of the
        /// two tables has to be made in the other to keep them aligned.
        /// </summary>
        public class OCURRENCIAHISTORIARESGUARDO_TEORow : DataRow
        {
            internal OCURRENCIAHISTORIARESGUARDO_TEORow(DataRowBuilder rb) : base(rb) { }

            public decimal CODOCURRENCIAHISTORIA { get { return (decimal)this["CODOCURRENCIAHISTORIA"]; } set { this["CODOCURRENCIAHISTORIA"] = value; } }
            public decimal CODOCURRENCIA { get { return (decimal)this["CODOCURRENCIA"]; } set { this["CODOCURRENCIA"] = value; } }
            public decimal CICLO { get { return (decimal)this["CICLO"]; } set { this["CICLO"] = value; } }
            public decimal CODESTADOOCURRENCIA { get { return (decimal)this["CODESTADOOCURRENCIA"]; } set { this["CODESTADOOCURRENCIA"] = value; } }
            public System.DateTime FECHAINI { get { return (System.DateTime)this["FECHAINI"]; } set { this["FECHAINI"] = value; } }
            public System.DateTime FECHAFIN { get { return (System.DateTime)this["FECHAFIN"]; } set { this["FECHAFIN"] = value; } }
            public decimal CODORIGENOCURRENCIA { get { return (decimal)this["CODORIGENOCURRENCIA"]; } set { this["CODORIGENOCURRENCIA"] = value; } }
            public decimal NUMVINCULACION { get { return (decimal)this["NUMVINCULACION"]; } set { this["NUMVINCULACION"] = value; } }
            public string LLAVE { get { return (string)this["LLAVE"]; } set { this["LLAVE"] = value; } }
            public bool IsFECHAFINNull() { return IsNull("FECHAFIN"); }
            public bool IsNUMVINCULACIONNull() { return IsNull("NUMVINCULACION"); }
            public bool IsLLAVENull() { return IsNull("LLAVE"); }
        }

        /// <summary>
        /// Pairs a history code with an earlier occurrence code; with no key, several rows may
        /// share the same CodOcurrenciaHistoria.
        /// </summary>
        public class ReemplazosDataTable : DataTable
        {
            public ReemplazosDataTable() : base("Reemplazos")
            {
                Columns.Add("CodOcurrenciaHistoria", typeof(decimal));
                Columns.Add("CodOcurrenciaAnterior", typeof(decimal));
            }

            protected override DataTable CreateInstance() { return new ReemplazosDataTable(); }
            protected override System.Type GetRowType() { return typeof(ReemplazosRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ReemplazosRow(builder); }
        }

        public class ReemplazosRow : DataRow
        {
            internal ReemplazosRow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Neither property has a null helper, so both cells must hold values when read.
            /// </summary>
            public decimal CodOcurrenciaHistoria { get { return (decimal)this["CodOcurrenciaHistoria"]; } set { this["CodOcurrenciaHistoria"] = value; } }
            public decimal CodOcurrenciaAnterior { get { return (decimal)this["CodOcurrenciaAnterior"]; } set { this["CodOcurrenciaAnterior"] = value; } }
        }
    }
}

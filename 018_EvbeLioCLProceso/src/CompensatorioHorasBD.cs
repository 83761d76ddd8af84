/*
 * Reads and writes overtime limits under two keys: by cargo and grado in
 * CompensatorioCargoEmpresa_TCL, and by vinculación in CompensatorioVinculacion_TCL. The
 * constructor builds eight parameterized commands on one shared connection, four for each table.
 * Each method then only sets parameter values and executes the matching command. Seleccionar does
 * not return rows; it fills a table of the shared dataset, which the caller reads through
 * TablaCompensatorioCargoEmpresa or TablaCompensatorioVinculacion. The CargarFiltro methods return
 * condition fragments instead of running anything.
 */
namespace EvbeLio.CL.BD
{
    using System;
    using EVROLIN.HG.BD;
    using System.Data;

    /// <summary>
    /// Límite de horas extra para compensatorio, por cargo y grado (CompensatorioCargoEmpresa_TCL) y por vinculación
    /// (CompensatorioVinculacion_TCL), para CompensatorioHorasPrc. Escrita como CompensatorioPrioridadBD, su vecina.
    /// </summary>
    public class CompensatorioHorasBD : BaseBD
    {
        /// <summary>
        /// The eight commands are created once and reused on every call, each receiving fresh
        /// parameter values. The *Cargo commands are keyed by CodCargoEmpresa and Grado, and the
        /// *Vin commands by NumVinculacion.
        /// </summary>
        IDbCommand dcInsCargo;
        IDbCommand dcDelCargo;
        IDbCommand dcSelCargo;
        IDbCommand dcUpdCargo;
        IDbCommand dcInsVin;
        IDbCommand dcDelVin;
        IDbCommand dcSelVin;
        IDbCommand dcUpdVin;
        /// <summary>
        /// This one connection is passed to every CrearCommand call and is released in Dispose.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Holds the two tables that the Seleccionar overloads fill and the Tabla* properties
        /// expose.
        /// </summary>
        CompensatorioHorasDs dsCompensatorioHoras;

        public CompensatorioHorasBD(Motor MotorBD) : base(MotorBD)
        {
            this.dsCompensatorioHoras = new CompensatorioHorasDs();

            // The connection must exist before the commands, because each CrearCommand call takes
            // it.
            this.cnBD = this.Motor.CrearConnection();
            this.dcInsCargo = this.Motor.CrearCommand(this.cnBD);
            this.dcDelCargo = this.Motor.CrearCommand(this.cnBD);
            this.dcSelCargo = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdCargo = this.Motor.CrearCommand(this.cnBD);
            this.dcInsVin = this.Motor.CrearCommand(this.cnBD);
            this.dcDelVin = this.Motor.CrearCommand(this.cnBD);
            this.dcSelVin = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdVin = this.Motor.CrearCommand(this.cnBD);

            // CrearParam both registers a named parameter on the command and returns its
            // placeholder text, which is concatenated into the SQL. ValorParam later sets the
            // value under that same name.
            this.dcInsCargo.CommandText = "Insert into CompensatorioCargoEmpresa_TCL (CodCargoEmpresa, Grado, LimiteHoras) values (" + this.Motor.CrearParam(this.dcInsCargo, "CodCargoEmpresa") + "," + this.Motor.CrearParam(this.dcInsCargo, "Grado") + "," + this.Motor.CrearParam(this.dcInsCargo, "LimiteHoras") + ")";
            this.dcDelCargo.CommandText = "Delete CompensatorioCargoEmpresa_TCL where CodCargoEmpresa = " + this.Motor.CrearParam(this.dcDelCargo, "CodCargoEmpresa") + " and Grado = " + this.Motor.CrearParam(this.dcDelCargo, "Grado");
            this.dcUpdCargo.CommandText = "Update CompensatorioCargoEmpresa_TCL set LimiteHoras = " + this.Motor.CrearParam(this.dcUpdCargo, "LimiteHoras") + " where CodCargoEmpresa = " + this.Motor.CrearParam(this.dcUpdCargo, "CodCargoEmpresa") + " and Grado = " + this.Motor.CrearParam(this.dcUpdCargo, "Grado");
            this.dcSelCargo.CommandText = "Select CodCargoEmpresa, Grado, LimiteHoras from CompensatorioCargoEmpresa_TCL where CodCargoEmpresa = " + this.Motor.CrearParam(this.dcSelCargo, "CodCargoEmpresa") + " and Grado = " + this.Motor.CrearParam(this.dcSelCargo, "Grado");

            this.dcInsVin.CommandText = "Insert into CompensatorioVinculacion_TCL (NumVinculacion, LimiteHoras) values (" + this.Motor.CrearParam(this.dcInsVin, "NumVinculacion") + "," + this.Motor.CrearParam(this.dcInsVin, "LimiteHoras") + ")";
            this.dcDelVin.CommandText = "Delete CompensatorioVinculacion_TCL where NumVinculacion = " + this.Motor.CrearParam(this.dcDelVin, "NumVinculacion");
            this.dcUpdVin.CommandText = "Update CompensatorioVinculacion_TCL set LimiteHoras = " + this.Motor.CrearParam(this.dcUpdVin, "LimiteHoras") + " where NumVinculacion = " + this.Motor.CrearParam(this.dcUpdVin, "NumVinculacion");
            // The inner join with Vinculacion_TPP adds CodEmpleado. A limit row whose
            // NumVinculacion has no match in Vinculacion_TPP is therefore not returned.
            this.dcSelVin.CommandText = "Select C.NumVinculacion, C.LimiteHoras, V.CodEmpleado from CompensatorioVinculacion_TCL C, Vinculacion_TPP V where V.NumVinculacion = C.NumVinculacion and C.NumVinculacion = " + this.Motor.CrearParam(this.dcSelVin, "NumVinculacion");
        }

        public DataTable TablaCompensatorioCargoEmpresa
        {
            get { return this.dsCompensatorioHoras.COMPENSATORIOCARGOEMPRESA_TCL; }
        }

        public DataTable TablaCompensatorioVinculacion
        {
            get { return this.dsCompensatorioHoras.COMPENSATORIOVINCULACION_TCL; }
        }

        /// <summary>
        /// The two Seleccionar overloads differ only in argument count. NumVinculacion is a string
        /// here and in Actualizar, but a decimal in Insertar and Eliminar.
        /// </summary>
        public void Seleccionar(string CodCargoEmpresa, string Grado)
        {
            this.Motor.ValorParam(this.dcSelCargo, "CodCargoEmpresa", CodCargoEmpresa);
            this.Motor.ValorParam(this.dcSelCargo, "Grado", Grado);
            this.Motor.CargarDatos(this.TablaCompensatorioCargoEmpresa, this.dcSelCargo, false);
        }

        public void Seleccionar(string NumVinculacion)
        {
            this.Motor.ValorParam(this.dcSelVin, "NumVinculacion", NumVinculacion);
            this.Motor.CargarDatos(this.TablaCompensatorioVinculacion, this.dcSelVin, false);
        }

        /// <summary>
        /// The value given as LimiteHorasExtra is bound to the LimiteHoras parameter and column.
        /// </summary>
        public void Insertar(string CodCargoEmpresa, string Grado, decimal LimiteHorasExtra)
        {
            this.Motor.ValorParam(this.dcInsCargo, "CodCargoEmpresa", CodCargoEmpresa);
            this.Motor.ValorParam(this.dcInsCargo, "Grado", Grado);
            this.Motor.ValorParam(this.dcInsCargo, "LimiteHoras", LimiteHorasExtra);
            this.Motor.EjecutarNoQuery(this.dcInsCargo);
        }

        public void Insertar(decimal NumVinculacion, decimal LimiteHoras)
        {
            this.Motor.ValorParam(this.dcInsVin, "NumVinculacion", NumVinculacion);
            this.Motor.ValorParam(this.dcInsVin, "LimiteHoras", LimiteHoras);
            this.Motor.EjecutarNoQuery(this.dcInsVin);
        }

        public void Actualizar(string CodCargoEmpresa, string Grado, decimal LimiteHorasExtra)
        {
            // Values are set in the same order in which the constructor created the placeholders:
            // LimiteHoras first, then the two keys.
            this.Motor.ValorParam(this.dcUpdCargo, "LimiteHoras", LimiteHorasExtra);
            this.Motor.ValorParam(this.dcUpdCargo, "CodCargoEmpresa", CodCargoEmpresa);
            this.Motor.ValorParam(this.dcUpdCargo, "Grado", Grado);
            this.Motor.EjecutarNoQuery(this.dcUpdCargo);
        }

        public void Actualizar(string NumVinculacion, decimal LimiteHoras)
        {
            this.Motor.ValorParam(this.dcUpdVin, "LimiteHoras", LimiteHoras);
            this.Motor.ValorParam(this.dcUpdVin, "NumVinculacion", NumVinculacion);
            this.Motor.EjecutarNoQuery(this.dcUpdVin);
        }

        /// <summary>
        /// The row count from EjecutarNoQuery is ignored, so deleting a key with no row ends
        /// without error. The same holds for both Actualizar overloads.
        /// </summary>
        public void Eliminar(string CodCargoEmpresa, string Grado)
        {
            this.Motor.ValorParam(this.dcDelCargo, "CodCargoEmpresa", CodCargoEmpresa);
            this.Motor.ValorParam(this.dcDelCargo, "Grado", Grado);
            this.Motor.EjecutarNoQuery(this.dcDelCargo);
        }

        public void Eliminar(decimal NumVinculacion)
        {
            this.Motor.ValorParam(this.dcDelVin, "NumVinculacion", NumVinculacion);
            this.Motor.EjecutarNoQuery(this.dcDelVin);
        }

        /// <summary>
        /// Condiciones " AND ..." sobre la vista COMPENSATORIOHORASCARGO_VUCL que arma CompensatorioHorasFltUC; un DBNull.Value no agrega condición.
        /// </summary>
        public IDbCommand CargarFiltro(object CodCargoEmpresa, object Grado, object LimiteHoras)
        {
            // The command text starts empty and gains only " AND ..." conditions, so the caller
            // appends it to its own query on the view. For example, CodCargoEmpresa 12, Grado
            // DBNull.Value and LimiteHoras 40 give " AND CODCARGOEMPRESA = p AND LIMITEHORAS = p"
            // with parameter values "12" and "40". A C# null is not DBNull.Value, so it reaches
            // ToString and throws NullReferenceException.
            IDbCommand dcFil;
            using (dcFil = Motor.CrearCommand(cnBD))
            {
                if (CodCargoEmpresa != System.DBNull.Value)
                    dcFil.CommandText += " AND CODCARGOEMPRESA = " + Motor.CrearParam(dcFil, "CODCARGOEMPRESA", CodCargoEmpresa.ToString());
                if (Grado != System.DBNull.Value)
                    dcFil.CommandText += " AND GRADO = " + Motor.CrearParam(dcFil, "GRADO", Grado.ToString());
                if (LimiteHoras != System.DBNull.Value)
                    dcFil.CommandText += " AND LIMITEHORAS = " + Motor.CrearParam(dcFil, "LIMITEHORAS", LimiteHoras.ToString());
            }
            return dcFil;
        }

        /// <summary>
        /// Condiciones " AND ..." sobre la vista COMPENSATORIOHORASVINC_VUCL que arma CompensatorioHorasFltUC; un DBNull.Value no agrega condición.
        /// </summary>
        public IDbCommand CargarFiltroVin(object CodEmpleado, object NumVinculacion, object LimiteHoras)
        {
            // This follows the same rules as CargarFiltro, with CODEMPLEADO and NUMVINCULACION as
            // the keys. Each value is passed as its ToString text.
            IDbCommand dcFil;
            using (dcFil = Motor.CrearCommand(cnBD))
            {
                if (CodEmpleado != System.DBNull.Value)
                    dcFil.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcFil, "CODEMPLEADO", CodEmpleado.ToString());
                if (NumVinculacion != System.DBNull.Value)
                    dcFil.CommandText += " AND NUMVINCULACION = " + Motor.CrearParam(dcFil, "NUMVINCULACION", NumVinculacion.ToString());
                if (LimiteHoras != System.DBNull.Value)
                    dcFil.CommandText += " AND LIMITEHORAS = " + Motor.CrearParam(dcFil, "LIMITEHORAS", LimiteHoras.ToString());
            }
            return dcFil;
        }

        /// <summary>
        /// When disposing is true, the dataset and the shared connection are released before the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dsCompensatorioHoras.Dispose();
                this.cnBD.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

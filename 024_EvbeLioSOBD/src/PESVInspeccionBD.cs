/*
 * Reads and writes vehicle inspection records in table PESVINSPECCION_TSS, and in a separate
 * region inserts survey rows into PESVENCUESTA_TSS. The constructor creates one connection through
 * Motor, builds the commands on it and fixes the SQL of the single-row select and of the delete,
 * while the insert SQL is rebuilt on every call because its parameters carry that call's values.
 * Each public operation first calls Motor.Seguridad.Permiso with a table name and an operation
 * letter (I, S or D), then runs its command through Motor, and the select and delete then write an
 * audit trail. No shown method issues an SQL DELETE: Borrar sets ACTIVO to 0, inserts store 1, and
 * CargarFiltro picks rows by that flag. Dispose releases the shared connection, the dataset and
 * the commands.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Codigo de la Base de Datos para la tabla PESVINSPECCION_TSS.
    /// </summary>
    public class PESVInspeccionBD : BaseBD
    {
        /// <summary>
        /// DataSet principal de las inspecciones.
        /// </summary>
        private PESVInspeccionDs dsPrincipal;
        /// <summary>
        /// Comando SQL para insertar inspecciones.
        /// </summary>
        private IDbCommand dcIns;
        /// <summary>
        /// Comando SQL para insertar los datos detallados de las inspecciones.
        /// </summary>
        private IDbCommand dcInsDatos;
        /// <summary>
        /// Comando SQL para editar inspecciones.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Comando SQL para borrar inspecciones.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Comando SQL para seleccionar inspecciones.
        /// </summary>
        private IDbCommand dcSel;

        /// <summary>
        /// Comando SQL para consultar por Fecha.
        /// </summary>
        private IDbCommand dcSelFechas;

        /// <summary>
        /// Comando SQL para consultar por CC.
        /// </summary>
        private IDbCommand dcSelCC;

        /// <summary>
        /// Comando Consulta General
        /// </summary>
        private IDbCommand dcSelGeneral;

        /// <summary>
        /// Comando Consulta Filtro.
        /// </summary>
        private IDbCommand dcSelFiltro;
        
        /// <summary>
        /// Connection a usar en todo el programa.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Adaptador para presentar inspecciones.
        /// </summary>
        private IDbDataAdapter daDatos;


        /// <summary>
        /// Comando SQL para presentar Fecha.
        /// </summary>
        private IDbDataAdapter daDatosFecha;

        /// <summary>
        /// Comando SQL para presentar CC.
        /// </summary>
        private IDbDataAdapter daDatosCC;

        /// <summary>
        /// Comando SQL para presentar Filtro.
        /// </summary>
        private IDbDataAdapter daFiltro;

        /// <summary>
        /// Comando SQL para presentar Consulta General.
        /// </summary>
        private IDbDataAdapter daSelGeneral;
        /// <summary>
        /// DataSet para los filtros
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Constructor de inspecciones.
        /// </summary>
        public PESVInspeccionBD(Motor MotorBD)
            : base(MotorBD)
		{
            // The typed dataset is created once and kept for the object's lifetime, so DataSource
            // always returns a table from this same instance, filled by Seleccionar.
            dsPrincipal = new PESVInspeccionDs();
            // Every command below is created on this one connection object, so they all share it
            // and Dispose releases it once for all of them.
            cnBD = Motor.CrearConnection();
            // dcIns gets no text here; both InsertarInspeccion and Insertar rebuild its text and
            // parameters on every call, so the same command object serves two different tables.
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);

            // These two select commands and dcSelGeneral receive no SQL text in this constructor;
            // only dcSel gets a statement below.
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);

            dcSelGeneral = Motor.CrearCommand(cnBD);

            // Each adapter wraps one select command, so setting a parameter on that command
            // changes what the adapter loads; of these, Seleccionar only uses daDatos.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // Borrar runs this statement, so a "deleted" inspection stays in the table with ACTIVO
            // = 0; CargarFiltro with Eliminados = "Si" finds such rows again. The parameter is
            // created here without a value and filled in per call by Motor.ValorParam.
            dcDel.CommandText = @"UPDATE PESVINSPECCION_TSS SET ACTIVO = 0  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");

            // The select text is built once because its only input is the CODREGISTRO parameter,
            // whose value Seleccionar sets before each load. It returns the same columns that
            // InsertarInspeccion writes, except ACTIVO, so inactive records can still be loaded by
            // their key.
            dcSel.CommandText = "Select " +
               "codRegistro, " +
                "CodEmpleado, " +
                "Fecha, " +
                "Placa, " +
                "Marca, " +
                "Modelo, " +
                "IdentificacionConductor, " +
                "Conductor, " +
                "Licencia, " +
                "Categoria, " +
                "Dependencia, " +
                "Kilometraje, " +
                "AplicaSeguroTerceros, " +
                "VencimientoSeguroTerceros, " +
                "VencimientoSOAT, " +
                "AplicaTecnicomecanica, " +
                "VencimientoTecnicomecanica, " +
                "TarjetaOperacion, " +
                "EncendidoMotor, " +
                "LlantasRines, " +
                "LucesParqueo, " +
                "LucesDireccionales, " +
                "LucesDelanteras, " +
                "LucesTraseras, " +
                "Limpiabrisas, " +
                "PitoPrincipal, " +
                "Cojineria, " +
                "EspejoRetrovisor, " +
                "TableroInstrumentos, " +
                "Placas, " +
                "SenalCarretera, " +
                "BloquesTacos, " +
                "ChalecosReflectivos, " +
                "Extintor, " +
                "ExtintorCapacidad, " +
                "ExtintorVencimiento, " +
                "Botiquin, " +
                "Linterna, " +
                "Gato, " +
                "Palanca, " +
                "Cruceta, " +
                "JuegoLlaves, " +
                "LlantaRepuesto, " +
                "Alicates, " +
                "FrenoPrincipal, " +
                "FrenoLiquido, " +
                "AceiteMotor, " +
                "NivelRefrigerante, " +
                "Mangueras, " +
                "VentiladorCorreas, " +
                "CablesElectricos, " +
                "Lubricacion, " +
                "Bateria, " +
                "Fugas, " +
                "Observaciones " +
                "from PESVINSPECCION_TSS  " +
                "where " +
                "CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
        }

        /// <summary>
        /// Liberar Recursos de Memoria
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only when called with disposing true; the fields are
            // set to null in both cases so the object cannot reach them afterwards.
            if (disposing)
            {
                // The connection is disposed first; the commands created on it are disposed after
                // it.
                cnBD.Dispose();
                dsPrincipal.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            // Nulling the fields means any later call on this object fails with a
            // NullReferenceException on the first field it uses, rather than reaching a disposed
            // connection or command.
            cnBD = null;
            dsPrincipal = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;
            // The base class is disposed last, after this class has released everything it created
            // on the connection from Motor.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo que inserta inspecciones.
        /// </summary>
        public void InsertarInspeccion(
			object ocodRegistro,
			object oCodEmpleado,
            object oFecha,
            object oPlaca,
            object oMarca,
            object oModelo,
            object oIdentificacionConductor,
            object oConductor,
            object oLicencia,
            object oCategoria,
            object oDependencia,
            object oKilometraje,
            object oAplicaSeguroTerceros,
            object oVencimientoSeguroTerceros,
            object oVencimientoSOAT,
            object oAplicaTecnicomecanica,
            object oVencimientoTecnicomecanica,
            object oTarjetaOperacion,
            object oEncendidoMotor,
            object oLlantasRines,
            object oLucesParqueo,
            object oLucesDireccionales,
            object oLucesDelanteras,
            object oLucesTraseras,
            object oLimpiabrisas,
            object oPitoPrincipal,
            object oCojineria,
            object oEspejoRetrovisor,
            object oTableroInstrumentos,
            object oPlacas,
            object oSenalCarretera,
            object oBloquesTacos,
            object oChalecosReflectivos,
            object oExtintor,
            object oExtintorCapacidad,
            object oExtintorVencimiento,
            object oBotiquin,
            object oLinterna,
            object oGato,
            object oPalanca,
            object oCruceta,
            object oJuegoLlaves,
            object oLlantaRepuesto,
            object oAlicates,
            object oFrenoPrincipal,
            object oFrenoLiquido,
            object oAceiteMotor,
            object oNivelRefrigerante,
            object oMangueras,
            object oVentiladorCorreas,
            object oCablesElectricos,
            object oLubricacion,
            object oBateria,
            object oFugas,
            object oObservaciones)
        {
			// The permission check runs before the command is touched, so a call that Permiso
			// stops leaves dcIns and the table unchanged.
			Motor.Seguridad.Permiso("PESVINSPECCION_TSS", "I");

            // dcIns is shared with Insertar and keeps the parameters of the last call, so they are
            // cleared before new ones are created for this statement.
            dcIns.Parameters.Clear();
            // INSERT matches columns to values by position, so the column list and the CrearParam
            // list below must stay in the same order; adding a column means adding it at the same
            // place in both lists. The last column, Activo, gets the literal 1 rather than a
            // parameter, so every new inspection starts as active. Each CrearParam call is made on
            // dcIns with the caller's value and returns the marker text that is spliced into
            // VALUES.
            dcIns.CommandText = "INSERT INTO PESVINSPECCION_TSS (" +
               "codRegistro, " +
                "CodEmpleado, " +
                "Fecha, " +
                "Placa, " +
                "Marca, " +
                "Modelo, " +
                "IdentificacionConductor, " +
                "Conductor, " +
                "Licencia, " +
                "Categoria, " +
                "Dependencia, " +
                "Kilometraje, " +
                "AplicaSeguroTerceros, " +
                "VencimientoSeguroTerceros, " +
                "VencimientoSOAT, " +
                "AplicaTecnicomecanica, " +
                "VencimientoTecnicomecanica, " +
                "TarjetaOperacion, " +
                "EncendidoMotor, " +
                "LlantasRines, " +
                "LucesParqueo, " +
                "LucesDireccionales, " +
                "LucesDelanteras, " +
                "LucesTraseras, " +
                "Limpiabrisas, " +
                "PitoPrincipal, " +
                "Cojineria, " +
                "EspejoRetrovisor, " +
                "TableroInstrumentos, " +
                "Placas, " +
                "SenalCarretera, " +
                "BloquesTacos, " +
                "ChalecosReflectivos, " +
                "Extintor, " +
                "ExtintorCapacidad, " +
                "ExtintorVencimiento, " +
                "Botiquin, " +
                "Linterna, " +
                "Gato, " +
                "Palanca, " +
                "Cruceta, " +
                "JuegoLlaves, " +
                "LlantaRepuesto, " +
                "Alicates, " +
                "FrenoPrincipal, " +
                "FrenoLiquido, " +
                "AceiteMotor, " +
                "NivelRefrigerante, " +
                "Mangueras, " +
                "VentiladorCorreas, " +
                "CablesElectricos, " +
                "Lubricacion, " +
                "Bateria, " +
                "Fugas, " +
                "Observaciones, " +
                "Activo" +
                ") VALUES (" +
                 Motor.CrearParam(dcIns, "codRegistro", ocodRegistro) + ", " +
                 Motor.CrearParam(dcIns, "CodEmpleado", oCodEmpleado) + ", " +
                 Motor.CrearParam(dcIns, "Fecha", oFecha) + ", " +
                 Motor.CrearParam(dcIns, "Placa", oPlaca) + ", " +
                 Motor.CrearParam(dcIns, "Marca", oMarca) + ", " +
                 Motor.CrearParam(dcIns, "Modelo", oModelo) + ", " +
                 Motor.CrearParam(dcIns, "IdentificacionConductor", oIdentificacionConductor) + ", " +
                 Motor.CrearParam(dcIns, "Conductor", oConductor) + ", " +
                 Motor.CrearParam(dcIns, "Licencia", oLicencia) + ", " +
                 Motor.CrearParam(dcIns, "Categoria", oCategoria) + ", " +
                 Motor.CrearParam(dcIns, "Dependencia", oDependencia) + ", " +
                 Motor.CrearParam(dcIns, "Kilometraje", oKilometraje) + ", " +
                 Motor.CrearParam(dcIns, "AplicaSeguroTerceros", oAplicaSeguroTerceros) + ", " +
                 Motor.CrearParam(dcIns, "VencimientoSeguroTerceros", oVencimientoSeguroTerceros) + ", " +
                 Motor.CrearParam(dcIns, "VencimientoSOAT", oVencimientoSOAT) + ", " +
                 Motor.CrearParam(dcIns, "AplicaTecnicomecanica", oAplicaTecnicomecanica) + ", " +
                 Motor.CrearParam(dcIns, "VencimientoTecnicomecanica", oVencimientoTecnicomecanica) + ", " +
                 Motor.CrearParam(dcIns, "TarjetaOperacion", oTarjetaOperacion) + ", " +
                 Motor.CrearParam(dcIns, "EncendidoMotor", oEncendidoMotor) + ", " +
                 Motor.CrearParam(dcIns, "LlantasRines", oLlantasRines) + ", " +
                 Motor.CrearParam(dcIns, "LucesParqueo", oLucesParqueo) + ", " +
                 Motor.CrearParam(dcIns, "LucesDireccionales", oLucesDireccionales) + ", " +
                 Motor.CrearParam(dcIns, "LucesDelanteras", oLucesDelanteras) + ", " +
                 Motor.CrearParam(dcIns, "LucesTraseras", oLucesTraseras) + ", " +
                 Motor.CrearParam(dcIns, "Limpiabrisas", oLimpiabrisas) + ", " +
                 Motor.CrearParam(dcIns, "PitoPrincipal", oPitoPrincipal) + ", " +
                 Motor.CrearParam(dcIns, "Cojineria", oCojineria) + ", " +
                 Motor.CrearParam(dcIns, "EspejoRetrovisor", oEspejoRetrovisor) + ", " +
                 Motor.CrearParam(dcIns, "TableroInstrumentos", oTableroInstrumentos) + ", " +
                 Motor.CrearParam(dcIns, "Placas", oPlacas) + ", " +
                 Motor.CrearParam(dcIns, "SenalCarretera", oSenalCarretera) + ", " +
                 Motor.CrearParam(dcIns, "BloquesTacos", oBloquesTacos) + ", " +
                 Motor.CrearParam(dcIns, "ChalecosReflectivos", oChalecosReflectivos) + ", " +
                 Motor.CrearParam(dcIns, "Extintor", oExtintor) + ", " +
                 Motor.CrearParam(dcIns, "ExtintorCapacidad", oExtintorCapacidad) + ", " +
                 Motor.CrearParam(dcIns, "ExtintorVencimiento", oExtintorVencimiento) + ", " +
                 Motor.CrearParam(dcIns, "Botiquin", oBotiquin) + ", " +
                 Motor.CrearParam(dcIns, "Linterna", oLinterna) + ", " +
                 Motor.CrearParam(dcIns, "Gato", oGato) + ", " +
                 Motor.CrearParam(dcIns, "Palanca", oPalanca) + ", " +
                 Motor.CrearParam(dcIns, "Cruceta", oCruceta) + ", " +
                 Motor.CrearParam(dcIns, "JuegoLlaves", oJuegoLlaves) + ", " +
                 Motor.CrearParam(dcIns, "LlantaRepuesto", oLlantaRepuesto) + ", " +
                 Motor.CrearParam(dcIns, "Alicates", oAlicates) + ", " +
                 Motor.CrearParam(dcIns, "FrenoPrincipal", oFrenoPrincipal) + ", " +
                 Motor.CrearParam(dcIns, "FrenoLiquido", oFrenoLiquido) + ", " +
                 Motor.CrearParam(dcIns, "AceiteMotor", oAceiteMotor) + ", " +
                 Motor.CrearParam(dcIns, "NivelRefrigerante", oNivelRefrigerante) + ", " +
                 Motor.CrearParam(dcIns, "Mangueras", oMangueras) + ", " +
                 Motor.CrearParam(dcIns, "VentiladorCorreas", oVentiladorCorreas) + ", " +
                 Motor.CrearParam(dcIns, "CablesElectricos", oCablesElectricos) + ", " +
                 Motor.CrearParam(dcIns, "Lubricacion", oLubricacion) + ", " +
                 Motor.CrearParam(dcIns, "Bateria", oBateria) + ", " +
                 Motor.CrearParam(dcIns, "Fugas", oFugas) + ", " +
                 Motor.CrearParam(dcIns, "Observaciones", oObservaciones) + ", " +
                 "1" +
                ")";
          // The statement runs through Motor as a non-query; this method returns nothing and
          // writes no audit trail, unlike Seleccionar and Borrar.
          Motor.EjecutarNoQuery(dcIns);
		}        


        /// <summary>
        /// Metodo que selecciona una inspección.
        /// </summary>
        public void Seleccionar(decimal CodRegistro)
        {
            // The audit text is built from the key before any database work. For CodRegistro 15 it
            // is " CodRegistro=15"; decimal.ToString follows the current culture, so a fractional
            // key may be written with a comma or a dot.
            String Pista = " CodRegistro=" + CodRegistro.ToString();

            // Permission is checked for operation "S" before the parameter is set or data is
            // loaded.
            Motor.Seguridad.Permiso("PESVINSPECCION_TSS", "S");
            // The value goes into the parameter that the constructor put in dcSel's text, and
            // daDatos runs that command, so this single assignment decides which row the load
            // returns.
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            // The rows go into the PESVINSPECCION_TSS table of dsPrincipal, which DataSource then
            // exposes to callers.
            Motor.CargarDatos(dsPrincipal, daDatos, "PESVINSPECCION_TSS");
            // The audit entry is written only after the load returns, so a load that throws leaves
            // no trail for this call.
            Motor.Auditoria.Pista("SO", "PESVINSPECCION_TSS", "S", Pista);
        }

        /// <summary>
        /// Metodo que Borra inspecciones.
        /// </summary>
        public void Borrar(decimal CodRegistro)
		{
            // Built as in Seleccionar; for key 15 the trail reads " CodRegistro=15".
            String Pista = " CodRegistro=" + CodRegistro.ToString();

            // Operation letter "D" is checked for the inspection table even though the statement
            // below is an UPDATE of the ACTIVO flag.
            Motor.Seguridad.Permiso("PESVINSPECCION_TSS", "D");
            // Only the parameter value changes per call; the soft-delete text was fixed in the
            // constructor.
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
            // A key that matches no row updates nothing, and the audit entry below is still
            // written.
            Motor.EjecutarNoQuery(dcDel);
            // The trail is recorded only after the update returns, with the same text that was
            // built from the key.
            Motor.Auditoria.Pista("SO", "PESVINSPECCION_TSS", "D", Pista);
        }

        /// <summary>
        /// Permite construir el filtro de las inspecciones
        /// </summary>
        /// <returns>Comando Sql</returns>
        public IDbCommand CargarFiltro(object Placa, object CodEmpresa, object Eliminados)
        {
            // A fresh command is created on the shared connection for each call, so filters from
            // different calls do not collect on one command; the caller owns the returned command.
            IDbCommand dcCom = Motor.CrearCommand(cnBD);
            {
                // Each condition is appended with a leading " AND ", so the result is a run of
                // conditions and not a complete statement. ToString on a null argument throws a
                // NullReferenceException, while DBNull.Value gives "" and skips the condition. The
                // plate text goes through Motor.Sql.DividirParaLike, which takes the command so it
                // can add the parameters its clause needs.
                if (Placa.ToString() != "")
                    dcCom.CommandText += " AND " + Motor.Sql.DividirParaLike(Placa.ToString(), "Placa", dcCom);
                // A company code is compared by equality through a parameter. Example: Placa "",
                // CodEmpresa 5, Eliminados "No" gives " AND CodEmpresa = <marker> AND ACTIVO = 1".
                if (CodEmpresa.ToString() != "") dcCom.CommandText += " AND CodEmpresa = " + Motor.CrearParam(dcCom, "CodEmpresa", CodEmpresa);

				// Only the exact text "Si" selects inactive (soft-deleted) rows; any other value,
				// including "" or "si", selects active rows, so exactly one ACTIVO condition is
				// always added.
				if (Eliminados.ToString()=="Si") dcCom.CommandText += " AND ACTIVO = 0";
				else dcCom.CommandText += " AND ACTIVO = 1";

				// The command comes back with its text and parameters set but not executed.
				return dcCom;
            }
        }

        /// <summary>
        /// Asigna y consulta la fuente de datos del control
        /// </summary>
        public DataTable DataSourceFiltro
        {
            // Reads the public dsFiltro field, which nothing in this class assigns, so a caller
            // must set it before using this getter; DataSet.Tables returns null when the set has
            // no table named "Filtro".
            get { return dsFiltro.Tables["Filtro"]; }
        }


        /// <summary>
        /// Exposes the table that Seleccionar fills through daDatos and CargarDatos.
        /// </summary>
        public DataTable DataSource
        {
            // The table is looked up by name in dsPrincipal, using the same name that Seleccionar
            // passes to CargarDatos.
            get {return dsPrincipal.Tables["PESVINSPECCION_TSS"];}
        }

        #region "Vehículo Seguro"

        /// <summary>
        /// Inserta un registro
        /// </summary>
        public void Insertar(object oCodRegistro, object oCodEmpleado, object oNombreEmpleado, object oFecha, object oCodSeccional, object oCodCiudad, object oCodEdificio, object oSexo, object oRangoEdad, object oTipoContratacion, object oAreaTrabajo, object oCargo, object oCargoConductor, object oLicenciaConduccion, object oCategoriaLicencia, object oVigenciaLicencia, object oExperienciaConduccion, object oTenidoAccidente, object oCircunstanciaAccidente, object oLugarAccidente, object oIncidenteTransito, object oInfraccionTransito, object oQuienPlanifica, object oConduceVehiculo, object oKilometrosMes, object oConduceMasSeis, object oHorasDiaConduce, object oMediosDesplazamiento, object oKilometrosDiarios, object oTiempoDesplazamiento, object oInspeccionVehiculo, object oFactoresInspeccion, object oRealizaMantenimiento, object oConsideracionSeguridad, object oPausasActivas, object oMantenimientoDescanso, object oHorasDormir, object oTiempoDescansar, object oChequeosMedicos, object oChequeoMedicoDescripcion, object oCapacitacionesSeguridad, object oCapacitacionesSeguridadCual, object oHabladoCelular, object oManosLibres, object oVelocidadSuperior, object oEfectosAlcohol, object oCinturonSeguridad, object oSobrecupo, object oFactoresRiesgo, object oCausasRiesgo, object oPreocupaRama, object oFrecuenciaDesplazar)
        {
            // This survey insert checks permission "I" on PESVENCUESTA_TSS, not on the inspection
            // table, so the two inserts can be allowed separately.
            Motor.Seguridad.Permiso("PESVENCUESTA_TSS", "I");
            // The insert command is shared with InsertarInspeccion, so the parameters left from
            // either method must be cleared before this statement builds its own.
            dcIns.Parameters.Clear();
            // Values again match columns by position, so the column list inside the string and the
            // CrearParam chain must keep the same order. Activo is given the literal 1 at the end,
            // as in the inspection insert.
            dcIns.CommandText = "INSERT INTO PESVENCUESTA_TSS " +
                "(CodRegistro, CodEmpleado, NombreEmpleado, Fecha, CodSeccional, CodCiudad, CodEdificio, Sexo, RangoEdad, TipoContratacion, AreaTrabajo, Cargo, CargoConductor, LicenciaConduccion, CategoriaLicencia, VigenciaLicencia, ExperienciaConduccion, TenidoAccidente, CircunstanciaAccidente, LugarAccidente, IncidenteTransito, InfraccionTransito, QuienPlanifica, ConduceVehiculo, KilometrosMes, ConduceMasSeis, HorasDiaConduce, MediosDesplazamiento, KilometrosDiarios, TiempoDesplazamiento, InspeccionVehiculo, FactoresInspeccion, RealizaMantenimiento, ConsideracionSeguridad, PausasActivas, MantenimientoDescanso, HorasDormir, TiempoDescansar, ChequeosMedicos, ChequeoMedicoDescripcion, CapacitacionesSeguridad, CapacitacionesSeguridadCual, HabladoCelular, ManosLibres, VelocidadSuperior, EfectosAlcohol, CinturonSeguridad, Sobrecupo, FactoresRiesgo, CausasRiesgo, PreocupaRama, FrecuenciaDesplazar, Activo) VALUES " +
                "(" + Motor.CrearParam(dcIns, "CodRegistro", oCodRegistro) +
                ", " + Motor.CrearParam(dcIns, "CodEmpleado", oCodEmpleado) +
                ", " + Motor.CrearParam(dcIns, "NombreEmpleado", oNombreEmpleado) +
                ", " + Motor.CrearParam(dcIns, "Fecha", oFecha) +
                ", " + Motor.CrearParam(dcIns, "CodSeccional", oCodSeccional) +
                ", " + Motor.CrearParam(dcIns, "CodCiudad", oCodCiudad) +
                ", " + Motor.CrearParam(dcIns, "CodEdificio", oCodEdificio) +
                ", " + Motor.CrearParam(dcIns, "Sexo", oSexo) +
                ", " + Motor.CrearParam(dcIns, "RangoEdad", oRangoEdad) +
                ", " + Motor.CrearParam(dcIns, "TipoContratacion", oTipoContratacion) +
                ", " + Motor.CrearParam(dcIns, "AreaTrabajo", oAreaTrabajo) +
                ", " + Motor.CrearParam(dcIns, "Cargo", oCargo) +
                ", " + Motor.CrearParam(dcIns, "CargoConductor", oCargoConductor) +
                ", " + Motor.CrearParam(dcIns, "LicenciaConduccion", oLicenciaConduccion) +
                ", " + Motor.CrearParam(dcIns, "CategoriaLicencia", oCategoriaLicencia) +
                ", " + Motor.CrearParam(dcIns, "VigenciaLicencia", oVigenciaLicencia) +
                ", " + Motor.CrearParam(dcIns, "ExperienciaConduccion", oExperienciaConduccion) +
                ", " + Motor.CrearParam(dcIns, "TenidoAccidente", oTenidoAccidente) +
                ", " + Motor.CrearParam(dcIns, "CircunstanciaAccidente", oCircunstanciaAccidente) +
                ", " + Motor.CrearParam(dcIns, "LugarAccidente", oLugarAccidente) +
                ", " + Motor.CrearParam(dcIns, "IncidenteTransito", oIncidenteTransito) +
                ", " + Motor.CrearParam(dcIns, "InfraccionTransito", oInfraccionTransito) +
                ", " + Motor.CrearParam(dcIns, "QuienPlanifica", oQuienPlanifica) +
                ", " + Motor.CrearParam(dcIns, "ConduceVehiculo", oConduceVehiculo) +
                ", " + Motor.CrearParam(dcIns, "KilometrosMes", oKilometrosMes) +
                ", " + Motor.CrearParam(dcIns, "ConduceMasSeis", oConduceMasSeis) +
                ", " + Motor.CrearParam(dcIns, "HorasDiaConduce", oHorasDiaConduce) +
                ", " + Motor.CrearParam(dcIns, "MediosDesplazamiento", oMediosDesplazamiento) +
                ", " + Motor.CrearParam(dcIns, "KilometrosDiarios", oKilometrosDiarios) +
                ", " + Motor.CrearParam(dcIns, "TiempoDesplazamiento", oTiempoDesplazamiento) +
                ", " + Motor.CrearParam(dcIns, "InspeccionVehiculo", oInspeccionVehiculo) +
                ", " + Motor.CrearParam(dcIns, "FactoresInspeccion", oFactoresInspeccion) +
                ", " + Motor.CrearParam(dcIns, "RealizaMantenimiento", oRealizaMantenimiento) +
                ", " + Motor.CrearParam(dcIns, "ConsideracionSeguridad", oConsideracionSeguridad) +
                ", " + Motor.CrearParam(dcIns, "PausasActivas", oPausasActivas) +
                ", " + Motor.CrearParam(dcIns, "MantenimientoDescanso", oMantenimientoDescanso) +
                ", " + Motor.CrearParam(dcIns, "HorasDormir", oHorasDormir) +
                ", " + Motor.CrearParam(dcIns, "TiempoDescansar", oTiempoDescansar) +
                ", " + Motor.CrearParam(dcIns, "ChequeosMedicos", oChequeosMedicos) +
                ", " + Motor.CrearParam(dcIns, "ChequeoMedicoDescripcion", oChequeoMedicoDescripcion) +
                ", " + Motor.CrearParam(dcIns, "CapacitacionesSeguridad", oCapacitacionesSeguridad) +
                ", " + Motor.CrearParam(dcIns, "CapacitacionesSeguridadCual", oCapacitacionesSeguridadCual) +
                ", " + Motor.CrearParam(dcIns, "HabladoCelular", oHabladoCelular) +
                ", " + Motor.CrearParam(dcIns, "ManosLibres", oManosLibres) +
                ", " + Motor.CrearParam(dcIns, "VelocidadSuperior", oVelocidadSuperior) +
                ", " + Motor.CrearParam(dcIns, "EfectosAlcohol", oEfectosAlcohol) +
                ", " + Motor.CrearParam(dcIns, "CinturonSeguridad", oCinturonSeguridad) +
                ", " + Motor.CrearParam(dcIns, "Sobrecupo", oSobrecupo) +
                ", " + Motor.CrearParam(dcIns, "FactoresRiesgo", oFactoresRiesgo) +
                ", " + Motor.CrearParam(dcIns, "CausasRiesgo", oCausasRiesgo) +
                ", " + Motor.CrearParam(dcIns, "PreocupaRama", oPreocupaRama) +
                ", " + Motor.CrearParam(dcIns, "FrecuenciaDesplazar", oFrecuenciaDesplazar) +
                ", 1)";
            // Runs the survey insert through Motor; as with InsertarInspeccion, no audit trail is
            // written for it.
            Motor.EjecutarNoQuery(dcIns);
        }
        #endregion


    }
}

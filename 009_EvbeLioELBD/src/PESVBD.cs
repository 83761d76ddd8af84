/*
 * Stores employee survey answers about driving and commuting, stores vehicle inspection records,
 * and answers the lookups and duplicate checks around them. Both insert methods build one INSERT
 * on the shared dcIns command, pass every value through Motor.CrearParam and set Activo to the
 * literal 1. The two ValidaRepeticion methods only count rows with ACTIVO = 1, so they see what
 * the inserts write. The employee and company lookups hand plain SQL text to Motor.LeerEscalar.
 * The vehicle, survey-state, name and duplicate-check queries each open a short-lived connection
 * and command inside using blocks. Dispose releases the objects built in the constructor.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD 
{
	public class PESVBD:BaseBD
	{
		private InscripcionActividadDs dsInscripcionActividad;
		/// <summary>
		/// Connection made once per instance; dcSel, dcIns and dcDel are all created against it, so
		/// they share it and Dispose releases it with them.
		/// </summary>
		private IDbConnection cnBD;
		private IDbCommand dcSel;
		/// <summary>
		/// Shared by Insertar and InsertarInspeccion, which each overwrite its CommandText, so the
		/// two inserts use the same command object.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcDel;
		/// <summary>
		/// Adapter built from dcSel in the constructor.
		/// </summary>
		private IDbDataAdapter daDatos;

		/// <summary>
		/// Creation order matters: each command needs cnBD to exist, and the adapter needs dcSel.
		/// </summary>
		public PESVBD(Motor Motor):base(Motor)
		{
			dsInscripcionActividad = new InscripcionActividadDs();
			cnBD = Motor.CrearConnection();
			dcSel = Motor.CrearCommand(cnBD);
			dcIns = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
		}

		#region Metodos InscripcionPESV

        /// <summary>
        /// Writes one survey row to PESVENCUESTA_TSS with one argument per column; each value is
        /// passed to Motor.CrearParam under its column name, and the returned placeholder text goes
        /// into the VALUES list.
        /// </summary>
        public void Insertar(
        object oCodRegistro, 
        object oCodEmpleado, 
        object oNombreEmpleado, 
        object oFecha, 
        object oCodSeccional, 
        object oCodCiudad, 
        object oCodEdificio, 
        object oSexo, 
        object oRangoEdad, 
        object oTipoContratacion, 
        object oAreaTrabajo, 
        object oCargo, 
        object oCargoConductor, 
        object oLicenciaConduccion, 
        object oCategoriaLicencia, 
        object oVigenciaLicencia, 
        object oExperienciaConduccion, 
        object oTenidoAccidente, 
        object oCircunstanciaAccidente, 
        object oLugarAccidente, 
        object oIncidenteTransito,
        object oInfraccionTransito, 
        object oQuienPlanifica, 
        object oConduceVehiculo, 
        object oKilometrosMes, 
        object oConduceMasSeis, 
        object oHorasDiaConduce, 
        object oMediosDesplazamiento, 
        object oKilometrosDiarios, 
        object oTiempoDesplazamiento, 
        object oInspeccionVehiculo, 
        object oFactoresInspeccion, 
        object oRealizaMantenimiento, 
        object oConsideracionSeguridad, 
        object oPausasActivas, 
        object oMantenimientoDescanso, 
        object oHorasDormir, 
        object oTiempoDescansar, 
        object oChequeosMedicos, 
        object oChequeoMedicoDescripcion, 
        object oCapacitacionesSeguridad,
        object oCapacitacionesSeguridadCual,
        object oHabladoCelular, 
        object oManosLibres, 
        object oVelocidadSuperior, 
        object oEfectosAlcohol, 
        object oCinturonSeguridad, 
        object oSobrecupo, 
        object oFactoresRiesgo, 
        object oCausasRiesgo, 
        object oPreocupaRama,
        object oFrecuenciaDesplazar)
        {
            // The column list and the VALUES list must stay in the same order. Adding or moving a
            // column means changing the parameter, the column text and the CrearParam line at the
            // same position. Otherwise values land in the wrong column, or the two counts differ
            // and the statement fails. The trailing "1" fills Activo.
            dcIns.CommandText = 
            "INSERT INTO PESVENCUESTA_TSS (" +
            "CodRegistro, CodEmpleado, NombreEmpleado, Fecha, CodSeccional, CodCiudad, CodEdificio, Sexo, RangoEdad, TipoContratacion, AreaTrabajo, Cargo, CargoConductor, LicenciaConduccion, CategoriaLicencia, VigenciaLicencia, ExperienciaConduccion, TenidoAccidente, CircunstanciaAccidente, LugarAccidente, IncidenteTransito, InfraccionTransito, QuienPlanifica, ConduceVehiculo, KilometrosMes, ConduceMasSeis, HorasDiaConduce, MediosDesplazamiento, KilometrosDiarios, TiempoDesplazamiento, InspeccionVehiculo, FactoresInspeccion, RealizaMantenimiento, ConsideracionSeguridad, PausasActivas, MantenimientoDescanso, HorasDormir, TiempoDescansar, ChequeosMedicos, ChequeoMedicoDescripcion, CapacitacionesSeguridad, CapacitacionesSeguridadCual, HabladoCelular, ManosLibres, VelocidadSuperior, EfectosAlcohol, CinturonSeguridad, Sobrecupo, FactoresRiesgo, CausasRiesgo, PreocupaRama, FrecuenciaDesplazar, Activo" +
            ") VALUES (" +
            Motor.CrearParam(dcIns, "CodRegistro", oCodRegistro) + ", " +
            Motor.CrearParam(dcIns, "CodEmpleado", oCodEmpleado) + ", " +
            Motor.CrearParam(dcIns, "NombreEmpleado", oNombreEmpleado) + ", " +
            Motor.CrearParam(dcIns, "Fecha", oFecha) + ", " +
            Motor.CrearParam(dcIns, "CodSeccional", oCodSeccional) + ", " +
            Motor.CrearParam(dcIns, "CodCiudad", oCodCiudad) + ", " +
            Motor.CrearParam(dcIns, "CodEdificio", oCodEdificio) + ", " +
            Motor.CrearParam(dcIns, "Sexo", oSexo) + ", " +
            Motor.CrearParam(dcIns, "RangoEdad", oRangoEdad) + ", " +
            Motor.CrearParam(dcIns, "TipoContratacion", oTipoContratacion) + ", " +
            Motor.CrearParam(dcIns, "AreaTrabajo", oAreaTrabajo) + ", " +
            Motor.CrearParam(dcIns, "Cargo", oCargo) + ", " +
            Motor.CrearParam(dcIns, "CargoConductor", oCargoConductor) + ", " +
            Motor.CrearParam(dcIns, "LicenciaConduccion", oLicenciaConduccion) + ", " +
            Motor.CrearParam(dcIns, "CategoriaLicencia", oCategoriaLicencia) + ", " +
            Motor.CrearParam(dcIns, "VigenciaLicencia", oVigenciaLicencia) + ", " +
            Motor.CrearParam(dcIns, "ExperienciaConduccion", oExperienciaConduccion) + ", " +
            Motor.CrearParam(dcIns, "TenidoAccidente", oTenidoAccidente) + ", " +
            Motor.CrearParam(dcIns, "CircunstanciaAccidente", oCircunstanciaAccidente) + ", " +
            Motor.CrearParam(dcIns, "LugarAccidente", oLugarAccidente) + ", " +
            Motor.CrearParam(dcIns, "IncidenteTransito", oIncidenteTransito) + ", " +
            Motor.CrearParam(dcIns, "InfraccionTransito", oInfraccionTransito) + ", " +
            Motor.CrearParam(dcIns, "QuienPlanifica", oQuienPlanifica) + ", " +
            Motor.CrearParam(dcIns, "ConduceVehiculo", oConduceVehiculo) + ", " +
            Motor.CrearParam(dcIns, "KilometrosMes", oKilometrosMes) + ", " +
            Motor.CrearParam(dcIns, "ConduceMasSeis", oConduceMasSeis) + ", " +
            Motor.CrearParam(dcIns, "HorasDiaConduce", oHorasDiaConduce) + ", " +
            Motor.CrearParam(dcIns, "MediosDesplazamiento", oMediosDesplazamiento) + ", " +
            Motor.CrearParam(dcIns, "KilometrosDiarios", oKilometrosDiarios) + ", " +
            Motor.CrearParam(dcIns, "TiempoDesplazamiento", oTiempoDesplazamiento) + ", " +
            Motor.CrearParam(dcIns, "InspeccionVehiculo", oInspeccionVehiculo) + ", " +
            Motor.CrearParam(dcIns, "FactoresInspeccion", oFactoresInspeccion) + ", " +
            Motor.CrearParam(dcIns, "RealizaMantenimiento", oRealizaMantenimiento) + ", " +
            Motor.CrearParam(dcIns, "ConsideracionSeguridad", oConsideracionSeguridad) + ", " +
            Motor.CrearParam(dcIns, "PausasActivas", oPausasActivas) + ", " +
            Motor.CrearParam(dcIns, "MantenimientoDescanso", oMantenimientoDescanso) + ", " +
            Motor.CrearParam(dcIns, "HorasDormir", oHorasDormir) + ", " +
            Motor.CrearParam(dcIns, "TiempoDescansar", oTiempoDescansar) + ", " +
            Motor.CrearParam(dcIns, "ChequeosMedicos", oChequeosMedicos) + ", " +
            Motor.CrearParam(dcIns, "ChequeoMedicoDescripcion", oChequeoMedicoDescripcion) + ", " +
            Motor.CrearParam(dcIns, "CapacitacionesSeguridad", oCapacitacionesSeguridad) + ", " +
            Motor.CrearParam(dcIns, "CapacitacionesSeguridadCual", oCapacitacionesSeguridadCual) + ", " +
            Motor.CrearParam(dcIns, "HabladoCelular", oHabladoCelular) + ", " +
            Motor.CrearParam(dcIns, "ManosLibres", oManosLibres) + ", " +
            Motor.CrearParam(dcIns, "VelocidadSuperior", oVelocidadSuperior) + ", " +
            Motor.CrearParam(dcIns, "EfectosAlcohol", oEfectosAlcohol) + ", " +
            Motor.CrearParam(dcIns, "CinturonSeguridad", oCinturonSeguridad) + ", " +
            Motor.CrearParam(dcIns, "Sobrecupo", oSobrecupo) + ", " +
            Motor.CrearParam(dcIns, "FactoresRiesgo", oFactoresRiesgo) + ", " +
            Motor.CrearParam(dcIns, "CausasRiesgo", oCausasRiesgo) + ", " +
            Motor.CrearParam(dcIns, "PreocupaRama", oPreocupaRama) + ", " +
            Motor.CrearParam(dcIns, "FrecuenciaDesplazar", oFrecuenciaDesplazar) + ", " +
            "1" +
            ")";

            // Nothing comes back to the caller: no row count and no generated key.
            Motor.EjecutarNoQuery(dcIns);
        }

        /// <summary>
        /// Writes one vehicle inspection row to PESVINSPECCION_TSS the same way Insertar does, with
        /// one argument per column and Activo set to 1. ValidaRepeticionInspeccionPESV can be
        /// called first to see whether the same employee, plate and day already have an active row.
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
            // The first parameter is named codRegistro with a lower-case c, matching the column
            // text. The ordering rule described for Insertar applies to this list too.
            dcIns.CommandText = 
            "INSERT INTO PESVINSPECCION_TSS (codRegistro, CodEmpleado, Fecha, Placa, Marca, Modelo, IdentificacionConductor, Conductor, Licencia, Categoria, Dependencia, Kilometraje, AplicaSeguroTerceros, VencimientoSeguroTerceros, VencimientoSOAT, AplicaTecnicomecanica, VencimientoTecnicomecanica, TarjetaOperacion, EncendidoMotor, LlantasRines, LucesParqueo, LucesDireccionales, LucesDelanteras, LucesTraseras, Limpiabrisas, PitoPrincipal, Cojineria, EspejoRetrovisor, TableroInstrumentos, Placas, SenalCarretera, BloquesTacos, ChalecosReflectivos, Extintor, ExtintorCapacidad, ExtintorVencimiento, Botiquin, Linterna, Gato, Palanca, Cruceta, JuegoLlaves, LlantaRepuesto, Alicates, FrenoPrincipal, FrenoLiquido, AceiteMotor, NivelRefrigerante, Mangueras, VentiladorCorreas, CablesElectricos, Lubricacion, Bateria, Fugas, Observaciones, Activo) VALUES (" +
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

            Motor.EjecutarNoQuery(dcIns);
        }

        #endregion        

        /// <summary>
        /// When disposing is true it disposes the dataset, the connection and the commands. When it
        /// is false it only drops the references. In both cases BaseBD gets the same flag last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsInscripcionActividad.Dispose();
                cnBD.Dispose();
                dcSel.Dispose();
                dcIns.Dispose();
                dcDel.Dispose();
            }
            dsInscripcionActividad = null;
            cnBD = null;
            dcSel = null;
            dcIns = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        #region Consultas para informacion del empleado

        /// <summary>
        /// Reads one column of the EMPRESA_TPP row for CodEmpresa. Campo goes through NombreColumna
        /// before it is placed in the SELECT text, so a name like Empresa works, but spaces or
        /// punctuation throw ArgumentException before any query runs. The scalar is cast to string,
        /// so Campo must name a text column.
        /// </summary>
        public string ObtenerDatoEmpresa(decimal CodEmpresa, string Campo)
        {
            string sSql = "SELECT " + NombreColumna(Campo) + " FROM EMPRESA_TPP WHERE CODEMPRESA=" + CodEmpresa;
            string Resultado = (string)Motor.LeerEscalar(sSql, "");
            return Resultado;
        }
        /// <summary>
        /// Ciudad and Edificio each return one text column from the row whose key equals the given
        /// decimal. The key is appended to the SQL as its text form.
        /// </summary>
        public string Ciudad(decimal CodCiudad)
        {
            string sSql = "Select CIUDAD From Ciudad_TH where CodCiudad=" + CodCiudad;
            string Resultado = (string)Motor.LeerEscalar(sSql, "");
            return Resultado;
        }

        public string Edificio(decimal CodEdificio)
        {
            string sSql = "Select CENTROTRABAJO From CENTROTRABAJO_TSS where CODCENTROTRABAJO=" + CodEdificio;
            string Resultado = (string)Motor.LeerEscalar(sSql, "");
            return Resultado;
        }

        /// <summary>
        /// Returns cargoempresa for the employee by joining EMPLEADO_TPP to vinculaciondet_tpp rows
        /// with tiporeg = 2, and those rows to cargoempresa_tpp through codcargoempresa.
        /// </summary>
        public string ValidaEmpleadoCargo(decimal CodEmpleado)
        {
            string sSql = "select cargoempresa from cargoempresa_tpp t1, vinculaciondet_tpp t2, empleado_tpp t3 where t1.codcargoempresa = t2.codcargoempresa AND t2.tiporeg = 2 AND t2.codempleado = t3.codempleado AND t3.CodEmpleado=" + CodEmpleado;
            string Resultado = (string)Motor.LeerEscalar(sSql, "");
            return Resultado;
        }

        /// <summary>
        /// Uses the same join as ValidaEmpleadoCargo plus nivelcontratacion_tpp and returns
        /// NIVELCONTRATACION. cargoempresa_tpp is still in the join, so a tiporeg = 2 record with
        /// no matching position yields no row.
        /// </summary>
        public string ValidaEmpleadoTipoContrato(decimal CodEmpleado)
        {
            string sSql = "select t4.NIVELCONTRATACION from cargoempresa_tpp t1, vinculaciondet_tpp t2, empleado_tpp t3, nivelcontratacion_tpp t4 where t4.CODNIVELCONTRATACION = t2.CODNIVELCONTRATACION AND t1.codcargoempresa = t2.codcargoempresa AND t2.tiporeg = 2 AND t2.codempleado = t3.codempleado AND t3.CodEmpleado=" + CodEmpleado;
            string Resultado = (string)Motor.LeerEscalar(sSql, "");
            return Resultado;
        }

        /// <summary>
        /// The scalar read from EMPLEADO_TPP goes through Convert.ToDateTime, so the stored value
        /// must convert to a date. The caller gets a DateTime, not text.
        /// </summary>
        public DateTime ObtenerFechaNacimientoEmpleado(decimal CodEmpleado)
        {
            string sSql = "select FechaNacimiento from EMPLEADO_TPP where CodEmpleado=" + CodEmpleado;
            DateTime Resultado = Convert.ToDateTime(Motor.LeerEscalar(sSql, ""));
            return Resultado;
        }

        public string ObtenerSexoEmpleado(decimal CodEmpleado)
        {
            // The CASE turns the stored code into text: 'M' gives Masculino, 'F' gives Femenino,
            // and any other code gives SQL NULL.
            string sSql = "select CASE Sexo WHEN 'M' THEN 'Masculino' WHEN 'F' THEN 'Femenino' END Sexo from EMPLEADO_TPP where CodEmpleado=" + CodEmpleado;
            string Resultado = (string)Motor.LeerEscalar(sSql, "");
            return Resultado;
        }
        
        #endregion        

        #region Consultas Autocompletar e Implementaciones PESV        

        /// <summary>
        /// Reads one field of the vehicle whose Placa matches, with the plate bound as a parameter.
        /// For Campo values Marca and Clase, the vehicle's MARCA or CLASE is treated as a code: it
        /// is matched to CODREGISTRO in PESVTIPO_TSS, and the VALOR text is returned instead of the
        /// code.
        /// </summary>
        public string ObtenerInfoVehiculo(string Placa, string Campo)
        {
            string Resultado;
            using(IDbConnection cnConexion = Motor.CrearConnection())
            {
                using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    // The plate placeholder is created once and reused by whichever query text is
                    // chosen below. NombreColumna has already run by the time either branch is
                    // chosen, so even Marca and Clase must pass its character check.
                    string sPlaca = Motor.CrearParam(dcComando, "Placa", Placa);
                    string sSql = "select " + NombreColumna(Campo) + " from PESVVEHICULO_TSS where Placa=" + sPlaca;
                    // The comparison is case-sensitive. 'marca' falls through to the plain select
                    // and returns the raw MARCA column instead of the PESVTIPO_TSS text.
                    if (Campo == "Marca")
                    {
                         sSql = "select t2.VALOR from PESVVEHICULO_TSS t1, PESVTIPO_TSS t2 WHERE t1.MARCA = t2.CODREGISTRO AND Placa=" + sPlaca;
                    }
                    if (Campo == "Clase")
                    {
                        sSql = "select t2.VALOR from PESVVEHICULO_TSS t1, PESVTIPO_TSS t2 WHERE t1.CLASE = t2.CODREGISTRO AND Placa=" + sPlaca;
                    }
                    dcComando.CommandText = sSql;
                    // Convert.ToString turns null or DBNull into an empty string, unlike the
                    // direct (string) casts used by the other lookups.
                    Resultado = Convert.ToString(Motor.LeerEscalar(dcComando, ""));
                }
            }
            return Resultado;
        }

        /// <summary>
        /// Accepts Campo only when it is non-empty and every character is a letter, digit or
        /// underscore. For example, 'Cargo_1' is returned unchanged, while 'Placa,Marca' or 'x y'
        /// throws ArgumentException naming parameter Campo. char.IsLetterOrDigit also accepts
        /// non-ASCII letters and digits. ObtenerDatoEmpresa and ObtenerInfoVehiculo place the
        /// returned name directly into SQL text.
        /// </summary>
        private static string NombreColumna(string Campo)
        {
            if (string.IsNullOrEmpty(Campo))
                throw new ArgumentException("Nombre de columna no valido", "Campo");
            foreach (char c in Campo)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    throw new ArgumentException("Nombre de columna no valido", "Campo");
            }
            return Campo;
        }

        /// <summary>
        /// Returns Nombre from PESVVEHICULOCON_TSS where CodVehiculo equals IdPlaca and
        /// Identificacion equals the driver id, both bound as parameters. IdPlaca is therefore
        /// matched against CodVehiculo, not against a plate column.
        /// </summary>
        public string ObtenerInfoVehiculoConductor(string IdPlaca, string IdentificacionConductor)
        {
            string Resultado;
            using(IDbConnection cnConexion = Motor.CrearConnection())
            {
                using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    dcComando.CommandText = "select Nombre from PESVVEHICULOCON_TSS where CodVehiculo=" + Motor.CrearParam(dcComando, "CodVehiculo", IdPlaca) + " AND Identificacion = " + Motor.CrearParam(dcComando, "Identificacion", IdentificacionConductor);
                    Resultado = (string)Motor.LeerEscalar(dcComando, "");
                }
            }
            return Resultado;
        }

        /// <summary>
        /// Reads Estado from PESVENCUESTAHAB_TSS for the seccional code, bound as a string
        /// parameter. Interpreting the Estado text is left to the caller.
        /// </summary>
        public string ObtenerEstadoEncuesta(string CodSeccional)
        {
            string Resultado;
            using(IDbConnection cnConexion = Motor.CrearConnection())
            {
                using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    dcComando.CommandText = "select Estado from PESVENCUESTAHAB_TSS where CodSeccional =" + Motor.CrearParam(dcComando, "CodSeccional", CodSeccional);
                    Resultado = (string)Motor.LeerEscalar(dcComando, "");
                }
            }
            return Resultado;
        }

        /// <summary>
        /// Reads Nombre from EMPLEADO_VIPP. The code arrives as a string and is bound as one,
        /// unlike the decimal keys of the employee lookups above.
        /// </summary>
        public string ObtenernombreEmpleado(string CodEmpleado)
        {
            string Resultado;
            using(IDbConnection cnConexion = Motor.CrearConnection())
            {
                using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    dcComando.CommandText = "select Nombre from EMPLEADO_VIPP where CODEMPLEADO=" + Motor.CrearParam(dcComando, "CodEmpleado", CodEmpleado);
                    Resultado = (string)Motor.LeerEscalar(dcComando, "");
                }
            }
            return Resultado;
        }

        #endregion

        #region validaciones de repetidos inspeccion y matriz

        /// <summary>
        /// Returns 1 when an active inspection already exists for the same plate, employee and
        /// calendar day, and 0 otherwise. The query selects the constant 1, and 0 is the default
        /// handed to LeerEscalar alongside the command.
        /// </summary>
        public int ValidaRepeticionInspeccionPESV(object CodEmpleado, object Placa, object Fecha)
        {
            String sSql;
            int Respuesta = 0;
            using(IDbConnection cnConexion = Motor.CrearConnection())
            {
                using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    // CAST(FECHA AS DATE) drops the stored time. The day is then compared with
                    // text built from Fecha: dd/MM/yy (two-digit day, month and year) under
                    // OracleClient, wrapped in TO_CHAR on the column side, and yyyy-MM-dd for
                    // other providers. Fecha must therefore convert with Convert.ToDateTime. Placa
                    // and CodEmpleado are bound as strings.
                    sSql = "Select 1 From PESVINSPECCION_TSS Where Placa=" + Motor.CrearParam(dcComando, "Placa", Convert.ToString(Placa)) + " AND " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? "TO_CHAR(CAST(FECHA AS DATE))" : "CAST(FECHA AS DATE)") + " = '" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? Convert.ToDateTime(Fecha).ToString("dd/MM/yy") : Convert.ToDateTime(Fecha).ToString("yyyy-MM-dd")) + "' AND CodEmpleado = " + Motor.CrearParam(dcComando, "CodEmpleado", CodEmpleado.ToString()) + " AND ACTIVO = 1";
                    dcComando.CommandText = sSql;
                    Respuesta = Convert.ToInt32(Motor.LeerEscalar(dcComando, 0));
                }
            }
            return Respuesta;
        }

        /// <summary>
        /// Same check as ValidaRepeticionInspeccionPESV without the plate condition: returns 1 if
        /// the employee already has an active survey row on that calendar day, else 0.
        /// </summary>
        public int ValidaRepeticionEncuestaPESV(object CodEmpleado, object Fecha)
        {
            String sSql;
            int Respuesta = 0;
            using(IDbConnection cnConexion = Motor.CrearConnection())
            {
                using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    // Uses the same provider switch for the date text as the inspection check, so
                    // both checks stay in step if the date format changes.
                    sSql = "Select 1 From PESVENCUESTA_TSS Where " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? "TO_CHAR(CAST(FECHA AS DATE))" : "CAST(FECHA AS DATE)") + " = '" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? Convert.ToDateTime(Fecha).ToString("dd/MM/yy") : Convert.ToDateTime(Fecha).ToString("yyyy-MM-dd")) + "' AND CodEmpleado = " + Motor.CrearParam(dcComando, "CodEmpleado", CodEmpleado.ToString()) + " AND ACTIVO = 1";
                    dcComando.CommandText = sSql;
                    Respuesta = Convert.ToInt32(Motor.LeerEscalar(dcComando, 0));
                }
            }
            return Respuesta;
        }

        #endregion        
	}		
	/// <summary>
	/// Configures the inherited LsSel with table EMPRESA_TPP, columns CodEmpresa and Empresa, an
	/// empty fourth argument and the ordering text 'Empresa ASC'.
	/// </summary>
	public class EmpresaTPPLsSel:LsSel
	{
		public EmpresaTPPLsSel(Motor MotorBD, bool AgregarItemTodo):base(MotorBD, "EMPRESA_TPP", "CodEmpresa", "Empresa", "", "Empresa ASC", false)
		{
			// Assigned after the base constructor has run, so the caller's choice replaces
			// whatever LsSel set during construction.
			base.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
